/*
 * Represents one slot of the player's skill loadout and accepts skills dragged from the skill
 * panel. The slot rereads the saved selection list each time and shows an empty look when its
 * Index lies past the list's end. On a drop it swaps in a skill that is already chosen, or else
 * overwrites the slot or appends to the list. It then saves and asks the panel to redraw every
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectedSkill : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
	public int Index;
	public Image SkillSprite;
	public Transform Enable;
	public Transform Disable;
	public Text Level;
	public Transform Click;
	public Transform Drag;

	public void Refresh() {
		List<int> selectedSkills = DataManager.GetSelectedSkills();
		// An Index past the last entry means the slot is empty; for example, Index 2 with two
		// saved skills.
		if (Index > selectedSkills.Count - 1) {
			SkillSprite.enabled = false;
			Enable.gameObject.SetActive(false);
			Disable.gameObject.SetActive(true);
			Level.gameObject.SetActive(false);
			Click.gameObject.SetActive(false);
			Drag.gameObject.SetActive(false);
		} else {
			SkillSprite.enabled = true;
			Enable.gameObject.SetActive(true);
			Disable.gameObject.SetActive(false);
			Level.gameObject.SetActive(true);
			int level = DataManager.GetSkillLevel(selectedSkills[Index]);
			SkillSprite.sprite = SkillManager.GetSprite(selectedSkills[Index]);
			Level.text = level.ToString();
			Click.gameObject.SetActive(SkillIcon.IsClickTrigger(selectedSkills[Index]));
			Drag.gameObject.SetActive(SkillIcon.IsDragTrigger(selectedSkills[Index]));
		}
	}

	public void OnDrop(PointerEventData eventData) {
		// Only reacts while SkillPanel reports a drag, whose DraggingIndex holds the dragged skill
		// id.
		if (SkillPanel.Instance && SkillPanel.Instance.IsDragging) {
			Enable.localScale = Vector3.one;
			Disable.localScale = Vector3.one;
			List<int> selectedSkills = DataManager.GetSelectedSkills();
			if (selectedSkills.Contains(SkillPanel.Instance.DraggingIndex)) {
				SwitchPosition(selectedSkills, SkillPanel.Instance.DraggingIndex);
				return;
			} 
			if (Index > selectedSkills.Count - 1) {
				// Appending puts the skill at the list's end, so with two saved skills a drop on
				// the slot with Index 3 fills the one with Index 2.
				selectedSkills.Add(SkillPanel.Instance.DraggingIndex);
			} else {
				selectedSkills[Index] = SkillPanel.Instance.DraggingIndex;
			}
			DataManager.SetSelectedSkills(selectedSkills);
			SkillPanel.Instance.RefreshSelection();
			SkillPanel.Instance.PlaySwitchSound();
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if (SkillPanel.Instance && SkillPanel.Instance.IsDragging) {
			Enable.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			Disable.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		if (SkillPanel.Instance && SkillPanel.Instance.IsDragging) {
			Enable.localScale = Vector3.one;
			Disable.localScale = Vector3.one;
		}
	}

	private void SwitchPosition(List<int> selectedSkills, int id) {
		// Dropping an already-chosen skill on an empty slot changes nothing.
		if (Index > selectedSkills.Count - 1) {
			return;
		}
		int index = selectedSkills.IndexOf(id);
		int temp = selectedSkills[Index];
		selectedSkills[Index] = id;
		// Swap example: list [2,0,4], Index 0 and id 4 give index 2 and the result [4,0,2].
		selectedSkills[index] = temp;
		DataManager.SetSelectedSkills(selectedSkills);
		SkillPanel.Instance.RefreshSelection();
		SkillPanel.Instance.PlaySwitchSound();
	}
}
