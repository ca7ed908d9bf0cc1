/*
 * Opens the shop dialog when its button is clicked.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour {

	public void OnClickShop() {		
		ShopPanel.Open();
	}
}
