/*
 * Runs the level-selection screen. Level icons are shown in pages of 15, and clicking one opens a
 * detail view with a boss preview and the share of each enemy type. OnStart hands the chosen level
 * to GameManager. At Start, Refresh ties this together: it reads the current level from
 * DataManager, moves to that level's page, opens its detail, and refreshes the turret and skill
 * slots and the coin roller. SelectedIndex is the shared state, since every detail view overwrites
 * it and EnterFight starts whatever it holds. At most one spawned boss model is kept in uiBoss,
 * and it is despawned before another is spawned or the detail view is left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ChapterSelect : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently awoken ChapterSelect is the one other code reaches
	/// through Instance.
	/// </summary>
	private static ChapterSelect instance;
	public static ChapterSelect Instance { get { return instance; } }

	public Transform[] LevelIcons;
	public Button Left;
	public Button Right;
	public Transform Selection;
	public Transform Detail;
	public Text LevelText;
	public Transform BossContainer;
	public Transform PhysicBoss;
	public Transform MagicBoss;
	public Transform RealBoss;
	public Slider PhysicPer;
	public Slider MagicPer;
	public Slider RealPer;
	public Animator MainPanelAnim;
	public Transform MainPanel;
	public Transform FightPanel;
	/// <summary>
	/// Id of the level shown in the detail view. Browsing changes it, and EnterFight starts this
	/// level rather than the player's current one.
	/// </summary>
	public int SelectedIndex = 0;
	public TurretPanel TurretPanel;
	public SkillPanel SkillPanel;
	public Transform Bottom; //Container of skill, turret, level bottom panel.
	public Transform CanUnlock;
	public Text CanUnlockText;
	public SelectedTurret[] SelectedTurrets;
	public SelectedSkill[] SelectedSkills;
	public CoinRoller CoinRoller;
	/// <summary>
	/// Zero-based page; page p holds levels p*15+1 through p*15+15.
	/// </summary>
	private int currentPage = 0;
	public RankPanel RankPanel;

	private Transform uiBoss;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		SelectedIndex = DataManager.GetCurrentLevel();
		SwitchPageByLevel(SelectedIndex);
		ShowDetail(SelectedIndex);
		RefreshSelectedTurrets();
		RefreshSelectedSkills();
		CoinRoller.GetStarted();
	}

	public void SwitchPageByLevel(int level)
	{
		// Levels are 1-based, so level 15 gives 14/15 = 0 (page 0) and level 16 gives 15/15 = 1
		// (page 1).
		currentPage = (level - 1) / 15;
		SwitchPage();
	}

	public void UpdateCoin() {
		CoinRoller.StartRoll();
	}

	private void SwitchPage()
	{
		// end is the first level of the next page, e.g. page 0 gives start 1 and end 16. Icons are
		// numbered start+i, so with 15 icons they cover exactly one page.
		int start = currentPage * 15 + 1;
		int end = (currentPage + 1) * 15 + 1;

		for (int i = 0; i < LevelIcons.Length; i++)
		{
			LevelIcons[i].GetComponent<LevelIcon>().SetIndex(start + i);
		}

		// Right unlocks only once the player's current level has reached the next page, e.g.
		// current level 16 while viewing page 0.
		Right.interactable = DataManager.GetCurrentLevel() >= end;
		Left.interactable = currentPage > 0;
	}

	public void OnLevelClick(LevelIcon icon)
	{
		ShowDetail(icon.Index);
	}

	public void OnBackToDetail()
	{
		// Reopens whichever level was last viewed, not the current one.
		ShowDetail(SelectedIndex);
	}

	public void OnBack()
	{
		Selection.gameObject.SetActive(true);
		Detail.gameObject.SetActive(false);
		if (uiBoss != null) {
			GameManager.DespawnUIBoss(uiBoss);
			uiBoss = null;
		}
	}

	public void OnLeft()
	{
		currentPage--;
		if (currentPage < 0)
		{
			currentPage = 0;
		}

		SwitchPage();

		AudioManager.SpawnClick();
	}

	public void OnRight()
	{
		currentPage++;
		// Pages stop at index 13, so paging reaches at most levels 196 to 210.
		if (currentPage > 13)
		{
			currentPage = 13;
		}

		SwitchPage();

		AudioManager.SpawnClick();
	}

	public void OnStart()
	{
		TutorialManager.OnStartLevel();
		StartCoroutine(EnterFight());
	}

	public void OnShowTurretPanel()
	{
		this.gameObject.SetActive(false);
		Bottom.gameObject.SetActive(false);
		TurretPanel.gameObject.SetActive(true);
		TurretPanel.Refresh();

		TutorialManager.OnTurretPanelShow();
	}

	public void OnShowSkillPanel()
	{
		this.gameObject.SetActive(false);
		Bottom.gameObject.SetActive(false);
		SkillPanel.gameObject.SetActive(true);
		SkillPanel.Refresh();
	}

	public void OnShowRankPanel() {
		global::RankPanel.Open();
	}

	/// <summary>
	/// The preview boss is despawned first so it does not linger. The 0.6 second wait lets the Hide
	/// animation play before the panels swap, and Hide is reset so the panel shows normally when
	/// reactivated.
	/// </summary>
	private IEnumerator EnterFight()
	{
		if (uiBoss != null) {
			GameManager.DespawnUIBoss(uiBoss);
			uiBoss = null;
		}
		MainPanelAnim.SetBool("Hide", true);
		yield return new WaitForSeconds(0.6f);
		MainPanelAnim.SetBool("Hide", false);
		MainPanel.gameObject.SetActive(false);
		FightPanel.gameObject.SetActive(true);

		GameManager.StartLevelById(SelectedIndex);
	}

	private bool IsBigOne(int id)
	{
		return id == 4 || id == 20 || id == 21 || id == 22 || id == 23 || id == 24;
	}

	private void ShowDetail(int index)
	{
		// Every detail view changes what OnStart will play.
		SelectedIndex = index;

		Level l = Level.GetLevelById(index);
		LevelText.text = string.Format("Level {0}", l.LevelId);
		HandleBoss(l);
		HandleEnemies(l);

		Selection.gameObject.SetActive(false);
		Detail.gameObject.SetActive(true);
	}

	private void HandleEnemies(Level level)
	{
		List<string> enemies = new List<string>();
		for (int i = 0; i < level.Waves.Count; i++)
		{
			enemies.AddRange(level.Waves[i].Enemies);
		}

		int physicEnemyCount = 0;
		int magicEnemyCount = 0;
		int realEnemyCount = 0;

		for (int i = 0; i < enemies.Count; i++)
		{
			if (EnemyData.GetDataById(enemies[i]).Type == 1)
			{
				physicEnemyCount++;
			}
			if (EnemyData.GetDataById(enemies[i]).Type == 2)
			{
				magicEnemyCount++;
			}
			if (EnemyData.GetDataById(enemies[i]).Type == 3)
			{
				realEnemyCount++;
			}
		}

		// Each slider is that type's fraction of all wave enemies, counting repeats. For example,
		// 3 type-1 enemies out of 4 gives 0.75. Types other than 1 to 3 add to the total but to no
		// slider.
		PhysicPer.value = physicEnemyCount * 1f / enemies.Count;
		MagicPer.value = magicEnemyCount * 1f / enemies.Count;
		RealPer.value = realEnemyCount * 1f / enemies.Count;
	}

	private void HandleBoss(Level level)
	{
		if (uiBoss != null) {
			GameManager.DespawnUIBoss(uiBoss);
			uiBoss = null;
		}
		PhysicBoss.gameObject.SetActive(false);
		MagicBoss.gameObject.SetActive(false);
		RealBoss.gameObject.SetActive(false);

		// Only the first listed boss is previewed, and its Type picks which of the three icons is
		// shown.
		bool boss = level.Bosses.Count > 0;
		if (boss)
		{
			string bossId = level.Bosses[0];
			var ed = EnemyData.GetDataById(bossId);
			if (ed.Type == 1) {
				PhysicBoss.gameObject.SetActive(true);
			}
			if (ed.Type == 2) {
				MagicBoss.gameObject.SetActive(true);
			}
			if (ed.Type == 3) {
				RealBoss.gameObject.SetActive(true);
			}

			uiBoss = GameManager.SpawnUIBoss(bossId);
			if (uiBoss != null) {
				// The model is moved to the UI layer and parented under BossContainer with its
				// local transform reset, so it sits at the container origin at the container's
				// scale.
				StringHelper.SetLayerRecursive(uiBoss, LayerMask.NameToLayer("UI"));
				uiBoss.parent = BossContainer;
				uiBoss.localPosition = Vector3.zero;
				uiBoss.localRotation = Quaternion.identity;
				uiBoss.localScale = Vector3.one;
			}
		}
	}

	public void RefreshSelectedTurrets()
	{
		for (int i = 0; i < SelectedTurrets.Length; i++)
		{
			SelectedTurrets[i].Refresh();
		}

		string txt;
		// The unlock badge is shown only when TurretPanel reports something to unlock, using the
		// text it returns.
		if (TurretPanel.CanUnlock(out txt))
		{
			CanUnlock.gameObject.SetActive(true);
			CanUnlockText.text = txt;
		}
		else
		{
			CanUnlock.gameObject.SetActive(false);
		}
	}

	public void RefreshSelectedSkills()
	{
		for (int i = 0; i < SelectedSkills.Length; i++)
		{
			SelectedSkills[i].Refresh();
		}
	}

	public void OpenHelp()
	{
		HelpPanel.Open();
	}
}
