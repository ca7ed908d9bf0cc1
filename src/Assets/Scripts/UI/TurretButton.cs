/*
 * Shows one turret in the turret panel and lets the player pick it or drag it. Refresh reads the
 * saved level and selection list from DataManager, then sets which background, lock and label
 * children are visible. Select and Deselect only swap those children and record isSelected, so a
 * later Refresh can apply the selection again. Dragging an unlocked turret moves the shared
 * DragObject on TurretPanel.Instance and writes IsDragging and DraggingIndex there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TurretButton : MonoBehaviour, IPointerClickHandler,IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public int Id;
	public Image Turret;
	public Transform Normal;//正常状态的背景
	public Transform Selected;//选中的背景
	public Transform SelectedLabel;//弹头已经装配的标识
	public Text Level;
	public Transform Lock;//等级为0
	public Transform LockSelect;//等级为0 ,且被选中
	public Transform CanUnlock;
	public bool CanUnlockIndicator;//可解锁提示


	/// <summary>
	/// level is 0 while the turret is locked, and the code treats 3 as the top level, where no
	/// further unlock or upgrade is offered.
	/// </summary>
	public int level;
	int unlockLevel;
	bool isSelected=false;

	public void Refresh()
	{
		level = DataManager.GetTurretLevel (Id);
		RefreshCanUnlock ();

		Lock.gameObject.SetActive (level < 1);
		Level.text=level.ToString ();
		Level.gameObject.SetActive (level > 0);
		Turret.gameObject.SetActive (true);
		Normal.gameObject.SetActive (level > 0);
		Selected.gameObject.SetActive (false);
		LockSelect.gameObject.SetActive (false);
		// A locked turret still shows its level-1 sprite: level 0 becomes GetSprite(Id, 1).
		Turret.sprite = TurretManager.GetSprite (Id, level==0?level+1:level);

		// SelectedLabel marks turrets whose Id is in DataManager's selected-turret list,
		// separately from which button is highlighted in the panel.
		SelectedLabel.gameObject.SetActive (DataManager.GetSelectedTurrets ().Contains (Id));
		// The steps above hide the selected background, so a button that was selected gets it back
		// here.
		if(isSelected)
		{
			Select ();
		}
	}


	void RefreshCanUnlock()
	{
		CanUnlockIndicator = false;
		if (level == 3) 
		{
			CanUnlockIndicator = false;
		} else 
		{
			// unlockLevel is the chapter needed for the next level. For example, level 1 looks up
			// level 2, and the indicator turns on when that chapter is at or below the current
			// level.
			unlockLevel = TurretData.GetUnlockChapter ((TurretType)Id, level + 1);
			if (unlockLevel <= DataManager.GetCurrentLevel ())
			{
				CanUnlockIndicator = true;
			}
		}
		CanUnlock.gameObject.SetActive (CanUnlockIndicator);
		CanUnlock.Find ("Text").GetComponent<Text> ().text = level > 0 ? "Upgrade" : "Unlock";
	}


	public void OnPointerClick (PointerEventData eventData)
	{
		TurretPanel.Instance.Select (Id);
	}
		
	public void Deselect()
	{
		Selected.gameObject.SetActive (false);
		LockSelect.gameObject.SetActive (false);
		Turret.gameObject.SetActive (true);
		Normal.gameObject.SetActive (level > 0);
		Lock.gameObject.SetActive (level < 1);
		isSelected = false;
	}

	public void Select()
	{
		Lock.gameObject.SetActive (level < 1);
		Turret.gameObject.SetActive (true);
		Normal.gameObject.SetActive (false);
		Selected.gameObject.SetActive (level > 0);
		LockSelect.gameObject.SetActive (level < 1);
		isSelected = true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Locked turrets can't be dragged, and each drag handler returns early so the shared drag
		// state on TurretPanel is left unchanged.
		if (level < 1) {
			return;
		}
		TurretPanel.Instance.DragObject.sprite = TurretManager.GetSprite (Id, level);
		TurretPanel.Instance.DragObject.gameObject.SetActive(true);
		TurretPanel.Instance.IsDragging = true;
		TurretPanel.Instance.DraggingIndex = Id;
		SetDraggedPosition(eventData);
	}

	public void OnDrag(PointerEventData data) {
		if (level < 1) {
			return;
		}
		SetDraggedPosition(data);
	}
	public void OnEndDrag(PointerEventData eventData) {
		if (level < 1) {
			return;
		}
		TurretPanel.Instance.DragObject.gameObject.SetActive (false);
		TurretPanel.Instance.IsDragging = false;
		TurretPanel.Instance.DraggingIndex = -1;
	}

	void SetDraggedPosition(PointerEventData data) {
		var rt = TurretPanel.Instance.DragObject.GetComponent<RectTransform> ();
		Vector3 globalMousePos;
		// Turns the pointer's screen position into a world point on the DragObject's plane using
		// the press camera. If the conversion fails, the object keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(TurretPanel.Instance.DragObject.rectTransform, data.position, data.pressEventCamera, out globalMousePos)) {
			rt.position = globalMousePos;
		}
	}
}
