/*
 * Sets up one level-select button: levels up to the saved current level appear unlocked, with
 * their earned stars, and accept clicks; later levels appear locked, show no stars and are
 * disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelIcon : MonoBehaviour
{
    public int Index;
    public Transform Unlock;
    public Transform Lock;
    public Transform[] Stars;
    public Text Level;

    private Button btn;

    public void SetIndex(int index)
    {
        // The Button is looked up on the first call and reused afterwards.
        if (btn == null)
            btn = GetComponent<Button>();
        Index = index;

        if (index <= DataManager.GetCurrentLevel())
        {
            Unlock.gameObject.SetActive(true);
            Lock.gameObject.SetActive(false);
            Level.gameObject.SetActive(true);
            var star = DataManager.GetLevelStar(index);
            for (int i = 0; i < Stars.Length; i++)
            {
                // Star slot i lights when the saved star count is above i, so 2 stars lights slots
                // 0 and 1 only.
                Stars[i].gameObject.SetActive( star > i );
            }
            btn.interactable = true;
        }
        else
        {
            Unlock.gameObject.SetActive(false);
            Lock.gameObject.SetActive(true);
            Level.gameObject.SetActive(false);
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].gameObject.SetActive(false);
            }
            btn.interactable = false;
        }

        Level.text = index.ToString();
    }
}
