/*
 * Runs the skill management screen: catalogue buttons, one preview object per skill, the selected
 * skill's title, description and upgrade cost, and the loadout slots. Skill ids serve as indexes
 * into SkillButtons and SkillTransforms, so both lists must follow id order. Upgrades spend coins
 * through DataManager and then redraw the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillPanel : MonoBehaviour {
	public ChapterSelect SelectionPanel;
	public Transform Bottom;
	public List<Transform> SkillTransforms;
	public List<SkillButton> SkillButtons;
	public AudioSource SwitchSound;
	public Text Title;
	public Text Desc;
	public Transform CostTr;
	public Text Cost;
	public Button UpgradeBtn;
	public SelectedSkill[] SelectedSkills;
	public Image DragObject;

	public int SelectedSkill = -1;
	public bool IsDragging = false;
	/// <summary>
	/// Id of the skill being dragged, set by SkillButton and read by loadout slots on drop; it is
	/// -1 after a drag ends.
	/// </summary>
	public int DraggingIndex;

	private static SkillPanel instance;
	public static SkillPanel Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	public void Refresh() {
		for (int i = 0; i < SkillButtons.Count; i++) {
			SkillButtons[i].Refresh();
		}
		// With nothing selected yet, the first saved loadout skill is chosen, so the saved list
		// must not be empty here.
		if (SelectedSkill == -1) {
			List<int> selectedSkills= DataManager.GetSelectedSkills();
			Select(selectedSkills[0]);
		}
		// Select returns at once when the id is unchanged, so after the line above this call
		// redraws nothing.
		Select(SelectedSkill);
		RefreshSelection();
	}

	public void RefreshSelection() {
		for (int i = 0; i < SelectedSkills.Length; i++) {
			SelectedSkills[i].Refresh();
		}
	}

	public void Select(int id) {
		if (id == SelectedSkill) {
			return;
		}
		for (int i = 0; i < SkillButtons.Count; i++) {
			SkillButtons[i].Deselect();
		}
		SkillButtons[id].Select();
		SelectedSkill = id;
		RefreshDetail();
	}

	private void RefreshDetail() {
		int level = DataManager.GetSkillLevel(SelectedSkill);
		RefreshModel();
		RefreshTitleAndDesc(level);
		RefreshCost(level);
	}

	private void RefreshCost(int level) {
		// Level 3 is the cap, so the cost and upgrade button are hidden.
		if (level == 3) {
			CostTr.gameObject.SetActive(false);
			UpgradeBtn.gameObject.SetActive(false);
            return;
		}
        CostTr.gameObject.SetActive(true);
        UpgradeBtn.gameObject.SetActive(true);
        Cost.text = SkillData.GetUpgradeCostById(SelectedSkill, level + 1).ToString();
	}
		
	private void RefreshTitleAndDesc(int level) {
		// A locked skill (level 0) shows level 1 text; levels 1 and 2 also get the next level's
		// description.
		Title.text = SkillData.GetName(SelectedSkill, level == 0 ? level + 1 : level).Trim();
		string desc = SkillData.GetDesc(SelectedSkill, level == 0 ? level + 1 : level).Trim();
		if (level > 0 && level < 3) {
			desc = string.Format("{0}\nNext Level，{1}", desc, SkillData.GetDesc(SelectedSkill, level + 1).Trim());
		}
		Desc.text = desc;
	}

	private void RefreshModel() {
		for (int i = 0; i < SkillTransforms.Count; i++) {
			SkillTransforms[i].gameObject.SetActive(false);
		}
		SkillTransforms[SelectedSkill].gameObject.SetActive(true);
		// The switch sound plays on every detail redraw, including after an upgrade.
		AudioManager.SpawnFx(SwitchSound);
	}

	public void Close() {
		gameObject.SetActive(false);
		SelectionPanel.gameObject.SetActive(true);
		Bottom.gameObject.SetActive(true);
        SelectionPanel.RefreshSelectedSkills();
	}

	public void OnUpgrade() {
		int level = DataManager.GetSkillLevel(SelectedSkill);
		if (level == 3) {
			return;
		}
		int cost = SkillData.GetUpgradeCostById(SelectedSkill, level + 1);
		if (cost > DataManager.GetCoin()) {
			Dialog.Instance.OpenConfirm("Insufficient coin, do you want to top up now?", (b, o) => {
                if (b == true) {
                    ShopPanel.Open();
                } 
			}, null);
			return;
		}

		DataManager.SkillLevelUp(SelectedSkill);
		DataManager.AddCoin(-cost);
		Refresh();
		// Needed because Refresh keeps the same selection, so Select skips RefreshDetail and would
		// leave the old cost and text.
		RefreshDetail();
	}

	public void PlaySwitchSound() {
		AudioManager.SpawnFx(SwitchSound);
	}
}
