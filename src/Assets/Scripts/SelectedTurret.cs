/*
 * Represents one slot of the turret loadout, following the same slot logic as the skill slots but
 * using TurretPanel and the saved turret list. The icon depends on the turret's level. Every drop
 * made during a turret drag notifies TutorialManager before the list changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectedTurret : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
	public int Index;
	public Image TurretIcon;
	public Transform Enable;
	public Transform Disable;
	public Text Level;

	public void Refresh() {
		List<int> selectedTurrets = DataManager.GetSelectedTurrets();
		// An Index beyond the list's last entry draws the slot as empty, with no icon or level.
		if (Index > selectedTurrets.Count - 1) {
			TurretIcon.enabled = false;
			Enable.gameObject.SetActive(false);
			Disable.gameObject.SetActive(true);
			Level.gameObject.SetActive(false);
		} else {
			TurretIcon.enabled = true;
			Enable.gameObject.SetActive(true);
			Disable.gameObject.SetActive(false);
			Level.gameObject.SetActive(true);
			int level = DataManager.GetTurretLevel(selectedTurrets[Index]);
			TurretIcon.sprite = TurretManager.GetSprite(selectedTurrets[Index], level);
			Level.text = level.ToString();
		}
	}

	public void OnDrop(PointerEventData eventData) {
		if (TurretPanel.Instance && TurretPanel.Instance.IsDragging) {
			Enable.localScale = Vector3.one;
			Disable.localScale = Vector3.one;
			List<int> selectedTurrets = DataManager.GetSelectedTurrets();
			// This call comes before the swap or add, so it runs even when the drop ends up
			// changing nothing.
			TutorialManager.OnTurretSelected();
			if (selectedTurrets.Contains(TurretPanel.Instance.DraggingIndex)) {
				SwitchPosition(selectedTurrets, TurretPanel.Instance.DraggingIndex);
				return;
			} 
			if (Index > selectedTurrets.Count - 1) {
				// The new turret goes to the end of the list, which may be an earlier slot than
				// the one dropped on.
				selectedTurrets.Add(TurretPanel.Instance.DraggingIndex);
			} else {
				selectedTurrets[Index] = TurretPanel.Instance.DraggingIndex;
			}
			DataManager.SetSelectedTurrets(selectedTurrets);
			TurretPanel.Instance.RefreshSelection();
			TurretPanel.Instance.PlaySwitchSound();
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if (TurretPanel.Instance && TurretPanel.Instance.IsDragging) {
			Enable.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			Disable.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		if (TurretPanel.Instance && TurretPanel.Instance.IsDragging) {
			Enable.localScale = Vector3.one;
			Disable.localScale = Vector3.one;
		}
	}

	private void SwitchPosition(List<int> selectedTurrets, int id) {
		// An empty target slot leaves the list as it was; otherwise the two positions trade ids,
		// e.g. [1,3] with Index 1 and id 1 becomes [3,1].
		if (Index > selectedTurrets.Count - 1) {
			return;
		}
		int index = selectedTurrets.IndexOf(id);
		int temp = selectedTurrets[Index];
		selectedTurrets[Index] = id;
		selectedTurrets[index] = temp;
		DataManager.SetSelectedTurrets(selectedTurrets);
		TurretPanel.Instance.RefreshSelection();
		TurretPanel.Instance.PlaySwitchSound();
	}
}
