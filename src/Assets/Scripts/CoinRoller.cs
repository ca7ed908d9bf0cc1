/*
 * Shows the coin total and animates it counting from the last shown value to the stored balance.
 * GetStarted sets that baseline without animation, and StartRoll plays a collect effect and steps
 * the text over twenty 0.04-second waits.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class CoinRoller : MonoBehaviour
{
    public Text CoinText;
    public Transform CollectFx;

    private ObscuredInt startNumber;

    public void GetStarted()
    {
        startNumber =  DataManager.GetCoin();
        CoinText.text = StringHelper.FormatMoney( startNumber.ToString() );
    }

    public void StartRoll()
    {
        if (!gameObject.activeInHierarchy)
            return;
        // Stopping by name ends a roll already running, so only one coroutine writes the text; the
        // new roll starts from the target the stopped one had already saved.
        StopCoroutine("RollNumber");
        StartCoroutine("RollNumber");
    }

    IEnumerator RollNumber()
    {
        FxManager.SpawnUIFx(CollectFx, transform, 1f);

        var endNumber = (ObscuredInt)DataManager.GetCoin();
        ObscuredFloat startNumberTemp = startNumber * 1f;
        ObscuredFloat delta = ( endNumber - startNumberTemp ) / 20f;

        startNumber = endNumber; //先存储，避免动画过程中赋值导致startNumber不正确

        for (int i = 0; i < 20; i++)
        {
            startNumberTemp += delta;
            // Flooring while rising and ceiling while falling keeps each shown step short of the
            // target; e.g. 100 to 150 moves by 2.5 and shows 102, 105, 107 and so on.
            CoinText.text =  delta > 0 ? StringHelper.FormatMoney( Mathf.FloorToInt( startNumberTemp ).ToString() ) : StringHelper.FormatMoney( Mathf.CeilToInt( startNumberTemp ).ToString() );
            yield return new WaitForSeconds(0.04f);
        }
            
        CoinText.text = StringHelper.FormatMoney(startNumber.ToString());
    }
      
}
