/*
 * Runs the turret upgrade screen as a singleton that is set in Awake. Select(id) highlights one
 * TurretButton. RefreshDetail then shows that turret's model, name, description, cost and unlock
 * button, using TurretData and DataManager. OnUpgrade spends coin to raise the selected turret's
 * level, then Refresh reloads every button and every SelectedTurrets slot. While a turret is
 * dragged, TurretButton writes DragObject, IsDragging and DraggingIndex here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TurretPanel : MonoBehaviour
{
	static TurretPanel instance;
	public static TurretPanel Instance{ get { return instance; } }

	/// <summary>
	/// -1 means no turret is selected yet, in which case Refresh selects the first saved selected
	/// turret.
	/// </summary>
	public int SelectedTurret=-1;
	public ChapterSelect SelectionPanel;
	public Transform Bottom;
	public List<Transform> TurretTransforms;
	public List<TurretButton> TurretButtons;
	public AudioSource SwitchSound;

	public Transform SwitchEffect;

	[Header("Detail")]
	public Text Title;
	public Text Desc;
	public Transform CostTr;
	public Text Cost;
	public Button UnlockBtn;
	public Text UnlockBtnText;

	public SelectedTurret[] SelectedTurrets;
	public Image DragObject;
	public bool IsDragging;
	public int DraggingIndex;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Refreshes every button first so CanUnlockIndicator is current. It then reports the first
	/// turret that can be unlocked or upgraded, with the matching label. text is empty when no
	/// turret qualifies.
	/// </summary>
	public bool CanUnlock(out string text)
	{
		Refresh ();
		for (int i = 0; i < TurretButtons.Count; i++) {
			if (TurretButtons[i].CanUnlockIndicator)
			{
				text = TurretButtons [i].level > 0 ? "Upgrade" : "Unlock";
				return true;
			}
		}
		text = string.Empty;
		return false;
	}

	public void Refresh()
	{
		for (int i = 0; i < TurretButtons.Count; i++) {

			TurretButtons [i].Refresh ();
		}
		if (SelectedTurret == -1) {
			var list=DataManager.GetSelectedTurrets();
			Select (list[0]);
		}
		RefreshDetail ();
		RefreshSelection ();
	}

	public void RefreshSelection()
	{
		for (int i = 0; i < SelectedTurrets.Length; i++) {

			SelectedTurrets [i].Refresh ();
		}
		for (int i = 0; i < TurretButtons.Count; i++) {
			TurretButtons [i].Refresh ();
		}
	}


	public void Select(int id)
	{
		// Selecting the current turret again returns early, so the model, sound and effect don't
		// replay.
		if (id == SelectedTurret) {
			return;
		}
		for (int i = 0; i < TurretButtons.Count; i++) {

			TurretButtons[i].Deselect ();
		}
		// TurretButtons is indexed by turret id, so the list order must match the ids.
		TurretButtons[id].Select ();
		SelectedTurret = id;

		RefreshDetail ();
	}

	void RefreshDetail()
	{
		var level=DataManager.GetTurretLevel (SelectedTurret);
		// The model is shown when the turret is unlocked or can be unlocked now.
		var show = level > 0 || TurretButtons [SelectedTurret].CanUnlockIndicator;
		RefreshModel (level, show);

		RefreshTitleAndDesc (level);

		RefreshCost (level);
	}

	void RefreshCost(int level)
	{
		// At level 3 there is no next level, so the cost and the button are hidden.
		if (level == 3) {
			CostTr.gameObject.SetActive (false);
			UnlockBtn.gameObject.SetActive (false);
		} else {
			CostTr.gameObject.SetActive (true);
			UnlockBtn.gameObject.SetActive (true);
			var cost = TurretData.GetCost ((TurretType)SelectedTurret, level + 1);
			Cost.text = cost.ToString ();
			var unlockLevel = TurretData.GetUnlockChapter ((TurretType)SelectedTurret, level + 1);
			if (unlockLevel <= DataManager.GetCurrentLevel ()) {
				UnlockBtn.interactable = true;
				UnlockBtnText.text = level > 0 ? "Upgrade" : "Unlock";
			} else {
				UnlockBtn.interactable = false;
				UnlockBtnText.text = level > 0 ? string.Format ("Upgrade at Level {0}",unlockLevel) : string.Format ("Unlock at Level {0}",unlockLevel);
			}
		}
	}

	void RefreshTitleAndDesc(int level)
	{
		// Level 0 shows the level-1 name with no level suffix, while level 2, for example, gives
		// "name Lv 2".
		Title.text = string.Format (level == 0 ? "{0}" : "{0} Lv {1}", TurretData.GetName ((TurretType)SelectedTurret, level==0?level+1:level).Trim (), level);
		var desc = TurretData.GetDesc ((TurretType)SelectedTurret, level==0?level+1:level).Trim ();
		// Levels 1 and 2 also append the next level's description.
		if (level > 0&&level<3) {
			desc = string.Format ("{0}\nNext Level, {1}", desc, TurretData.GetDesc ((TurretType)SelectedTurret, level+1).Trim ());
		}
		Desc.text = desc;
	}

	void RefreshModel(int level,bool show)
	{
		for (int i = 0; i < TurretTransforms.Count; i++) {

			TurretTransforms [i].gameObject.SetActive (false);
		}
		//lv 0-3
		int index = SelectedTurret * 3 + (level==0?0:level-1);
		// Each turret has three models in TurretTransforms. For example, turret 2 at level 3 uses
		// index 2*3+2 = 8, and levels 0 and 1 share the first model.
		TurretTransforms [index].gameObject.SetActive (true);

		AudioManager.SpawnFx (SwitchSound);
		// Turning the effect off and then on restarts it on every refresh.
		SwitchEffect.gameObject.SetActive (false);
		SwitchEffect.gameObject.SetActive (true);
	}

	public void Close()
	{
		this.gameObject.SetActive (false) ;
		SelectionPanel.gameObject.SetActive (true);
		Bottom.gameObject.SetActive (true);
		SelectionPanel.RefreshSelectedTurrets ();

		TutorialManager.OnTurretPanelClose ();
	}

	public void OnUpgrade()
	{
		var level = DataManager.GetTurretLevel (SelectedTurret);
		if (level == 3) 
		{
			return;
		}
		var cost = TurretData.GetCost ((TurretType)SelectedTurret, level + 1);
		// When coin is short, a confirm dialog offers the shop and nothing is spent.
		if (cost > DataManager.GetCoin ()) {
			Dialog.Instance.OpenConfirm ("Insufficient coin, do you want to top up now?", delegate(bool confirm, object v) {
				if(confirm)
				{
					ShopPanel.Open();
				}
			}, null);
			return;
		}
		// The level is raised before the coin is deducted. Refresh then redraws the buttons, the
		// detail and the slots.
		DataManager.TurretLevelUp (SelectedTurret);
		DataManager.AddCoin (-cost);
		Refresh ();
	}
	public void PlaySwitchSound()
	{
		AudioManager.SpawnFx (SwitchSound);

	}
}
