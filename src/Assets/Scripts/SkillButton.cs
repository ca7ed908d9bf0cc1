/*
 * Shows one skill in the panel's catalogue with its level, lock state and trigger type, and
 * reports clicks to SkillPanel for selection. Unlocked skills can also be dragged. A drag borrows
 * the panel's shared DragObject image and publishes the skill id in DraggingIndex, which loadout
 * slots read on drop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillButton : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public int Id;
	public Image Skill;
	public Transform Normal;
	public Transform Selected;
	public Text Level;
	public Transform Lock;
	public Transform LockSelect;
	public Transform Click;
	public Transform Drag;

	/// <summary>
	/// Skill level from DataManager; below 1 means the skill is still locked.
	/// </summary>
	public int level;
	private bool isSelected = false;

	public void Refresh() {
		level = DataManager.GetSkillLevel(Id);
		Lock.gameObject.SetActive(level < 1);
		Level.text = level.ToString();
		Level.gameObject.SetActive(level > 0);
		Skill.gameObject.SetActive(true);
		Normal.gameObject.SetActive(level > 0);
		Selected.gameObject.SetActive(false);
		LockSelect.gameObject.SetActive(false);

		Skill.sprite = SkillManager.GetSprite(Id);
		Click.gameObject.SetActive(SkillIcon.IsClickTrigger(Id));
		Drag.gameObject.SetActive(SkillIcon.IsDragTrigger(Id));

		// Refresh resets the selection visuals, so a selected button has to reapply them.
		if (isSelected) {
			Select();
		}
	}

	public void Deselect() {
		Selected.gameObject.SetActive(false);
		LockSelect.gameObject.SetActive(false);
		Skill.gameObject.SetActive(true);
		Normal.gameObject.SetActive(level > 0);
		Lock.gameObject.SetActive(level < 1);
		isSelected = false;
	}

	public void Select() {
		Lock.gameObject.SetActive(level < 1);
		Skill.gameObject.SetActive(true);
		Normal.gameObject.SetActive(false);
		Selected.gameObject.SetActive(level > 0);
		// A locked skill shows LockSelect as its highlight instead of Selected.
		LockSelect.gameObject.SetActive(level < 1);
		isSelected = true;

	}

	public void OnPointerClick(PointerEventData eventData) {
		SkillPanel.Instance.Select(Id);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		// Locked skills cannot be dragged; every drag handler repeats this check, so a locked drag
		// never touches the shared state.
		if (level < 1) {
			return;
		}
		SkillPanel.Instance.DragObject.sprite = SkillManager.GetSprite(Id);
		SkillPanel.Instance.DragObject.gameObject.SetActive(true);
		SkillPanel.Instance.IsDragging = true;
		SkillPanel.Instance.DraggingIndex = Id;
		SetDraggedPosition(eventData);
	}

	public void OnDrag(PointerEventData eventData) {
		if (level < 1) {
			return;
		}
		SetDraggedPosition(eventData);
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (level < 1) {
			return;
		}
		SkillPanel.Instance.DragObject.gameObject.SetActive(false);
		SkillPanel.Instance.IsDragging = false;
		SkillPanel.Instance.DraggingIndex = -1;
	}

	private void SetDraggedPosition(PointerEventData data) {
		var rt = SkillPanel.Instance.DragObject.GetComponent<RectTransform>();
		Vector3 worldPos;
		// Converts the screen point to a world point on the DragObject's plane using the press
		// camera; if that fails, the image stays where it was.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(SkillPanel.Instance.DragObject.rectTransform, data.position, data.pressEventCamera, out worldPos)) {
			rt.position = worldPos;
		}
	}
}
