/*
 * Plays the shared click sound on each pointer click, except when an attached Button is
 * non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickSound : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        var btn = GetComponent<Button>();
        if (btn != null && !btn.interactable)
            return;
        AudioManager.SpawnClick();
    }

}
