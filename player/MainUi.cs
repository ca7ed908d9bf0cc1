// Stand-in for the Unity scene "Main", its UI half: EventSystem, UI camera, Canvas with every panel, its fields wired and its buttons bound, the HUD pools and prefabs, built in code as the scene file holds them.
/* ---- UI roots of Main (world half: MainWorld.cs). Buttons end in "Btn"; indexes are the code's (0-based). ----------------
   EventSystem                        EventSystem
   UICamera                           Camera of the canvas (HudManager.UICamera)
   Canvas                             HudManager (GameCamera = "Main Camera"), UISkillManager, TutorialManager, EscManager
   Canvas/HudPool                     SpawnPool "Hud": EnemyHud(Clone) (Hp slider, SpeedDown/Stun/Poison/BossIcon/DefDown),
                                      DamageNumber(Clone)/Text, WallHp(Clone)/Hp
   Canvas/UISkillPool                 SpawnPool "UISkill": DoubleCoinEffect(Clone)
   Canvas/MainPanel                   the menu (Animator Hide); Coin/Text, ShopBtn, SettingBtn, RankBtn
   Canvas/MainPanel/Chapter           ChapterSelect
     .../Chapter/Selection            the level map: Icon0..Icon14 (LevelIcon: Level, Lock, Unlock, Star1..3), LeftBtn, RightBtn,
                                      BackBtn (back to the detail)
     .../Chapter/Detail               Level, Boss (the boss model), PhysicBoss/MagicBoss/RealBoss, Physic/Magic/Real (sliders: shares),
                                      StartBtn, LevelsBtn (to the map), HelpBtn
   Canvas/MainPanel/Bottom            TurretsBtn (+ CanUnlock/Text), SkillsBtn, Turret0..2 (SelectedTurret), Skill0..2 (SelectedSkill)
   Canvas/MainPanel/Turrets           TurretPanel: List/T0..T13 (TurretButton: Turret, Level, Lock, CanUnlock/Text, Equipped, Selected...),
                                      Models/<TurretType>_<level>, Title, Desc, Cost/Text, UnlockBtn, Slot0..2 (drop), DragIcon, CloseBtn
   Canvas/MainPanel/Skills            SkillPanel: List/S0..S5 (SkillButton), Models/S0..S5, Title, Desc, Cost/Text, UpgradeBtn,
                                      Slot0..2 (drop), DragIcon, CloseBtn
   Canvas/FightPanel                  FightPanel (Animator Hide): Level, PlayerHp, EnemyLeft (sliders), Wave, Ready, Fight, BossApear,
                                      Coin/Text, PauseBtn, ShopBtn, UpgradeBtn, Turret0..3 (TurretIcon), Skill0..3 (SkillIcon: Icon, Frame,
                                      CdMask, Cost/Text, Level, Click, Drag), DoubleCoin, SkillText0..5, Hint, UnderAttack,
                                      Win (Star1..3, Text, Time, NextBtn, ReplayBtn, BackBtn, RankBtn), Lose (Boss, Text, ReplayBtn, BackBtn),
                                      Pause (ContinueBtn, ReplayBtn, HomeBtn), Tb (Sprite, Desc, Price, BuyBtn, CloseBtn)
   Canvas/Tutorial                    TutorialPanel: Main, Top, Bottom, Container, Dialog/Hint, Arrow, Hand, SkipBtn
                                      (during the tutorial the pointed-at icon/button is moved into Canvas/Tutorial/Container)
   Canvas/Help                        HelpPanel: Content/Text, Content/CloseBtn
   Canvas/Shop                        ShopPanel: Content/Desc (first recharge), Content/Pay1Btn..Pay4Btn, Content/VideoBtn, Content/CloseBtn
   Canvas/Settings                    SettingPanel: Content/OpenAudio, Content/OpenBgAudio (toggles), Content/CloseBtn
   Canvas/Rank                        RankPanel: Content/CloseBtn, Content/NoNetwork(/RetryBtn), Content/FirstTime (Name input, Error, OkBtn),
                                      Content/Loading, Content/List (Item0..Item9, Mine: Rank/Name/Level/Duration/Star/Star1..3;
                                      LeftBtn, RightBtn, RefreshBtn)
   Canvas/FPS                         FPSDisplay
   From Init (kept): Dialog/Alert/Container/OkBtn, Dialog/Confirm/Container/OkBtn|CancelBtn|CloseBtn, Loading.
   ------------------------------------------------------------------------------------------------------------------------------------ */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the UI half of the scene "Main" in code and wires every panel to the components that use
/// it. Build runs the steps in a fixed order, because later builders read objects that earlier ones
/// leave in the static fields. collectFx must exist before any coin counter is made. chapter must
/// exist before the fight panel links back to it. fight and turretPanel must exist before the
/// tutorial points at their icons and buttons. Bindings to panels made later (ranking, shop) are
/// added at the end, once those panels exist. Nothing is returned; the result is the object tree
/// plus the components' fields.
/// </summary>
public static class MainUi
{
	/// <summary>
	/// canvas is the parent of every panel and pool, and collectFx is the shared coin collect
	/// prefab. Both are set at the start of Build, before any builder that reads them.
	/// </summary>
	static Transform canvas, collectFx;
	/// <summary>
	/// These references are filled as each panel is built so later steps can reach them. Each call
	/// to Build overwrites them, so they always point at the newest tree.
	/// </summary>
	static ChapterSelect chapter;
	static FightPanel fight;
	static TurretPanel turretPanel;
	static ShopPanel shop;
	static RankPanel rank;
	static TutorialPanel tutorial;

	public static void Build()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		// The UI camera is orthographic and has depth 1. Unity draws a higher depth later, so the
		// UI is drawn over the game camera at the default depth 0. It is moved to z -100 so that
		// it sits in front of the canvas.
		Camera uiCam = new GameObject("UICamera").AddComponent<Camera>();
		uiCam.orthographic = true;
		uiCam.depth = 1;
		uiCam.transform.position = new Vector3(0f, 0f, -100f);

		canvas = Ui.Node("Canvas", null).transform;
		Ui.Node("HudPool", canvas).AddComponent<SpawnPool>().poolName = PoolConst.HUD;
		Ui.Node("UISkillPool", canvas).AddComponent<SpawnPool>().poolName = PoolConst.UISKILLMANAGER;

		HudManager hud = canvas.gameObject.AddComponent<HudManager>();
		// GameObject.Find only returns an active object with that name. If the world half has not
		// been built yet, it returns null and HudManager.GameCamera stays null.
		GameObject gameCam = GameObject.Find("Main Camera");
		hud.GameCamera = gameCam != null ? gameCam.GetComponent<Camera>() : null;
		hud.UICamera = uiCam;
		// Each HUD template is created with no parent and marked as a prefab, so the "Hud" pool
		// spawns copies of it rather than using a live scene object.
		hud.BossHudTemplate = EnemyHudPrefab();
		hud.DamageEffect = DamageNumberPrefab();
		hud.WallHp = WallHpPrefab();
		canvas.gameObject.AddComponent<UISkillManager>().DoubleCoinEffect = Prefab(Ui.Mark("DoubleCoinEffect", null, "x2 coins"));
		// This must run before BuildMainPanel and BuildFightPanel, because Coin copies collectFx
		// into each CoinRoller. If Coin ran first, every CoinRoller would hold null.
		collectFx = Prefab(Ui.Node("CoinCollectFx", null).transform);

		// BuildMainPanel returns the menu's transform and also sets chapter and turretPanel.
		// BuildFightPanel then reads chapter, and BuildTutorial reads fight and turretPanel.
		// Reordering these three calls would leave null references.
		Transform mainPanel = BuildMainPanel();
		BuildFightPanel(mainPanel);
		BuildTutorial(mainPanel);
		BuildHelp();
		BuildShop();
		BuildSettings();
		BuildRank();
		Ui.Label("FPS", canvas, "").gameObject.AddComponent<FPSDisplay>();

		// The TutorialManager is added only after the tutorial and fight panels exist, because it
		// is handed both of them together with the menu.
		TutorialManager tm = canvas.gameObject.AddComponent<TutorialManager>();
		tm.Panel = tutorial;
		tm.MainPanel = mainPanel;
		tm.Fight = fight.transform;
		canvas.gameObject.AddComponent<EscManager>();

		// buttons bound to panels made after them
		chapter.RankPanel = rank;
		// The menu's ShopBtn was made with no target in BuildMainPanel. It gets two listeners
		// here: its own ShopButton.OnClickShop, and the shop's UpdateFirstRecharge, which needs
		// the shop panel that was built after it.
		Button shopBtn = mainPanel.Find("ShopBtn").GetComponent<Button>();
		Ui.Bind(shopBtn, shopBtn.GetComponent<ShopButton>(), "OnClickShop");
		Ui.Bind(shopBtn, shop, "UpdateFirstRecharge");
		// Find searches only direct children, and FightPanel has a single child named ShopBtn.
		// That is the one made without a target in BuildFightPanel; it gets the same shop refresh
		// as the menu button.
		Button fightShop = fight.transform.Find("ShopBtn").GetComponent<Button>();
		Ui.Bind(fightShop, fight, "OnOpenShop");
		Ui.Bind(fightShop, shop, "UpdateFirstRecharge");
	}

	/// <summary>
	/// Marks the object as a prefab and hands back the same transform, so a call can be wrapped
	/// around a freshly built object and assigned in one expression.
	/// </summary>
	static Transform Prefab(Transform t)
	{
		Engine.MarkPrefab(t.gameObject);
		return t;
	}

	// ---- HUD prefabs (pool "Hud") ----

	static Transform EnemyHudPrefab()
	{
		// Template for an enemy's HUD. UIFollowTarget keeps it over its target. The Hp slider is
		// made with value 1, and the status markers and boss icon are built with false.
		GameObject go = Ui.Node("EnemyHud", null);
		go.AddComponent<UIFollowTarget>();
		EnemyHud h = go.AddComponent<EnemyHud>();
		h.Hp = Ui.Slider("Hp", go.transform, 1f);
		h.SpeedDown = Ui.Mark("SpeedDown", go.transform, "slowed", false);
		h.Stun = Ui.Mark("Stun", go.transform, "stunned", false);
		h.Poison = Ui.Mark("Poison", go.transform, "poisoned", false);
		h.BossIcon = Ui.Mark("BossIcon", go.transform, "BOSS", false);
		h.DefDown = Ui.Mark("DefDown", go.transform, "defence down", false);
		return Prefab(go.transform);
	}

	/// <summary>
	/// A floating damage number whose single Text label starts at "0". Users reach the label
	/// through the child name "Text".
	/// </summary>
	static Transform DamageNumberPrefab()
	{
		GameObject go = Ui.Node("DamageNumber", null);
		go.AddComponent<UIFollowTarget>();
		Ui.Label("Text", go.transform, "0");
		return Prefab(go.transform);
	}

	/// <summary>
	/// The wall's HP bar: a follower with one Hp slider built with value 1.
	/// </summary>
	static Transform WallHpPrefab()
	{
		GameObject go = Ui.Node("WallHp", null);
		go.AddComponent<UIFollowTarget>();
		Ui.Slider("Hp", go.transform, 1f);
		return Prefab(go.transform);
	}

	/// <summary>
	/// Used twice, once for the menu and once for the fight panel. Each call makes its own
	/// CoinRoller with a Text label, but both share the single collectFx prefab.
	/// </summary>
	static CoinRoller Coin(Transform parent)
	{
		GameObject go = Ui.Node("Coin", parent);
		CoinRoller c = go.AddComponent<CoinRoller>();
		c.CoinText = Ui.Label("Text", go.transform, "0");
		c.CollectFx = collectFx;
		return c;
	}

	// ---- the menu: level map and detail, bottom bar, turret and skill panels ----

	static Transform BuildMainPanel()
	{
		GameObject main = Ui.Node("MainPanel", canvas);
		// The menu gets an Animator with a "Hide" state. ChapterSelect receives it, so it can hide
		// the menu when a fight starts.
		Animator anim = Ui.Anim(main, "Hide");
		Transform m = main.transform;
		CoinRoller coin = Coin(m);
		// ShopBtn is made with no target, and its ShopButton is added here. Its click handlers are
		// bound at the end of Build.
		Ui.Button("ShopBtn", m, "Shop", null, null).gameObject.AddComponent<ShopButton>();
		Button setting = Ui.Button("SettingBtn", m, "Settings", null, null);
		// The Settings component lives on the button itself, and the button's click calls its
		// OnOpenSetting.
		Ui.Bind(setting, setting.gameObject.AddComponent<Settings>(), "OnOpenSetting");

		GameObject chap = Ui.Node("Chapter", m);
		// Storing cs in the static chapter field lets BuildFightPanel cross-link the fight panel
		// and the chapter selector.
		ChapterSelect cs = chapter = chap.AddComponent<ChapterSelect>();
		// RankBtn is a child of the menu, not of Chapter, but its click goes to
		// ChapterSelect.OnShowRankPanel.
		Ui.Button("RankBtn", m, "Ranking", cs, "OnShowRankPanel");
		cs.MainPanelAnim = anim;
		cs.MainPanel = m;
		cs.CoinRoller = coin;

		Transform sel = cs.Selection = Ui.Node("Selection", chap.transform).transform;
		// Makes exactly 15 level icons, Icon0 to Icon14. The array index equals the number in the
		// name.
		cs.LevelIcons = new Transform[15];
		for (int i = 0; i < 15; i++)
			cs.LevelIcons[i] = LevelIconObject("Icon" + i, sel, cs);
		// Left and Right are kept on ChapterSelect so it can reach the buttons later. BackBtn only
		// needs its click binding.
		cs.Left = Ui.Button("LeftBtn", sel, "<", cs, "OnLeft");
		cs.Right = Ui.Button("RightBtn", sel, ">", cs, "OnRight");
		Ui.Button("BackBtn", sel, "Back", cs, "OnBackToDetail");

		Transform det = cs.Detail = Ui.Node("Detail", chap.transform).transform;
		cs.LevelText = Ui.Label("Level", det, "");
		cs.BossContainer = Ui.Node("Boss", det).transform;
		cs.PhysicBoss = Ui.Mark("PhysicBoss", det, "Boss: physical resist", false);
		cs.MagicBoss = Ui.Mark("MagicBoss", det, "Boss: magic resist", false);
		cs.RealBoss = Ui.Mark("RealBoss", det, "Boss: double resist", false);
		cs.PhysicPer = Ui.Slider("Physic", det, 0f);
		cs.MagicPer = Ui.Slider("Magic", det, 0f);
		cs.RealPer = Ui.Slider("Real", det, 0f);
		Ui.Button("StartBtn", det, "Start", cs, "OnStart");
		Ui.Button("LevelsBtn", det, "Levels", cs, "OnBack");
		Ui.Button("HelpBtn", det, "Help", cs, "OpenHelp");

		Transform bottom = cs.Bottom = Ui.Node("Bottom", m).transform;
		Button turretsBtn = Ui.Button("TurretsBtn", bottom, "Turrets", cs, "OnShowTurretPanel");
		// The "Unlock" badge is a child of TurretsBtn, so it moves with that button. ChapterSelect
		// holds both the badge and its Text label.
		cs.CanUnlock = Ui.Image("CanUnlock", turretsBtn.transform, false).transform;
		cs.CanUnlockText = Ui.Label("Text", cs.CanUnlock, "Unlock");
		Ui.Button("SkillsBtn", bottom, "Skills", cs, "OnShowSkillPanel");
		// The bottom bar has three turret slots and three skill slots. Each slot's Index is its
		// position, 0 to 2.
		cs.SelectedTurrets = new SelectedTurret[3];
		cs.SelectedSkills = new SelectedSkill[3];
		for (int i = 0; i < 3; i++)
			cs.SelectedTurrets[i] = TurretSlot("Turret" + i, bottom, i);
		for (int i = 0; i < 3; i++)
			cs.SelectedSkills[i] = SkillSlot("Skill" + i, bottom, i);

		// Both panels become children of the menu and get the selector and bottom bar, so they can
		// reach the slots in it.
		cs.TurretPanel = BuildTurretPanel(m, cs, bottom);
		cs.SkillPanel = BuildSkillPanel(m, cs, bottom);
		return m;
	}

	/// <summary>
	/// Builds a level button with no caption. The binding passes the button's own LevelIcon to
	/// OnLevelClick, which tells ChapterSelect which of the 15 icons was tapped.
	/// </summary>
	static Transform LevelIconObject(string name, Transform parent, ChapterSelect cs)
	{
		Button b = Ui.Button(name, parent, null, null, null);
		LevelIcon icon = b.gameObject.AddComponent<LevelIcon>();
		Ui.Bind(b, cs, "OnLevelClick", icon);
		icon.Unlock = Ui.Image("Unlock", b.transform).transform;
		icon.Lock = Ui.Mark("Lock", b.transform, "locked", false);
		icon.Stars = new Transform[3];
		for (int i = 0; i < 3; i++)
			icon.Stars[i] = Ui.Mark("Star" + (i + 1), b.transform, "*", false);
		icon.Level = Ui.Label("Level", b.transform, "");
		return b.transform;
	}

	/// <summary>
	/// Shared layout for a turret slot, used by both the bottom bar (Turret0 to Turret2) and the
	/// turret panel's drop slots (Slot0 to Slot2).
	/// </summary>
	static SelectedTurret TurretSlot(string name, Transform parent, int index)
	{
		GameObject go = Ui.Node(name, parent);
		SelectedTurret s = go.AddComponent<SelectedTurret>();
		s.Index = index;
		s.TurretIcon = Ui.Image("Icon", go.transform);
		s.Enable = Ui.Image("Enable", go.transform).transform;
		s.Disable = Ui.Mark("Disable", go.transform, "empty", false);
		s.Level = Ui.Label("Level", go.transform, "");
		return s;
	}

	/// <summary>
	/// Same pattern for a skill slot, with extra tap and drag markers.
	/// </summary>
	static SelectedSkill SkillSlot(string name, Transform parent, int index)
	{
		GameObject go = Ui.Node(name, parent);
		SelectedSkill s = go.AddComponent<SelectedSkill>();
		s.Index = index;
		s.SkillSprite = Ui.Image("Icon", go.transform);
		s.Enable = Ui.Image("Enable", go.transform).transform;
		s.Disable = Ui.Mark("Disable", go.transform, "empty", false);
		s.Level = Ui.Label("Level", go.transform, "");
		s.Click = Ui.Mark("Click", go.transform, "tap", false);
		s.Drag = Ui.Mark("Drag", go.transform, "drag", false);
		return s;
	}

	static TurretPanel BuildTurretPanel(Transform main, ChapterSelect cs, Transform bottom)
	{
		GameObject go = Ui.Node("Turrets", main, false);
		// turretPanel is kept in a static field because BuildTutorial points at its buttons, its
		// drop slot, its close button and its drag icon.
		TurretPanel p = turretPanel = go.AddComponent<TurretPanel>();
		Transform t = go.transform;
		p.SelectionPanel = cs;
		p.Bottom = bottom;
		p.SwitchSound = Ui.Sound("TurretSwitch");

		Transform list = Ui.Node("List", t).transform;
		p.TurretButtons = new List<TurretButton>();
		// Makes 14 buttons, T0 to T13, added in id order. So TurretButtons[k] is the button whose
		// Id is k, and BuildTutorial relies on that when it indexes by (int)TurretType.Crystal.
		for (int id = 0; id < 14; id++)
		{
			GameObject b = Ui.Image("T" + id, list).gameObject;
			TurretButton tb = b.AddComponent<TurretButton>();
			tb.Id = id;
			tb.Turret = Ui.Image("Turret", b.transform);
			tb.Normal = Ui.Image("Normal", b.transform).transform;
			tb.Selected = Ui.Mark("Selected", b.transform, "selected", false);
			tb.SelectedLabel = Ui.Mark("Equipped", b.transform, "equipped", false);
			tb.Level = Ui.Label("Level", b.transform, "");
			tb.Lock = Ui.Mark("Lock", b.transform, "locked", false);
			tb.LockSelect = Ui.Mark("LockSelect", b.transform, "selected (locked)", false);
			tb.CanUnlock = Ui.Image("CanUnlock", b.transform, false).transform;
			Ui.Label("Text", tb.CanUnlock, "Unlock");
			p.TurretButtons.Add(tb);
		}

		Transform models = Ui.Node("Models", t).transform;
		p.TurretTransforms = new List<Transform>();
		// Makes 42 model markers in id-major order, so the index is id*3 + level - 1. For example,
		// id 2 at level 3 is index 8. Each name is the TurretType name, an underscore and the
		// level.
		for (int id = 0; id < 14; id++)
			for (int level = 1; level <= 3; level++)
				p.TurretTransforms.Add(Ui.Mark((TurretType)id + "_" + level, models, "model " + (TurretType)id + " Lv" + level, false));
		p.SwitchEffect = Ui.Node("SwitchEffect", t, false).transform;

		p.Title = Ui.Label("Title", t, "");
		p.Desc = Ui.Label("Desc", t, "");
		p.CostTr = Ui.Image("Cost", t).transform;
		p.Cost = Ui.Label("Text", p.CostTr, "");
		p.UnlockBtn = Ui.Button("UnlockBtn", t, "Unlock", p, "OnUpgrade");
		// This relies on Ui.Button having made a child named "Text" for the caption. TurretPanel
		// keeps that Text so it can change the "Unlock" caption.
		p.UnlockBtnText = p.UnlockBtn.transform.Find("Text").GetComponent<Text>();
		p.SelectedTurrets = new SelectedTurret[3];
		for (int i = 0; i < 3; i++)
			p.SelectedTurrets[i] = TurretSlot("Slot" + i, t, i);
		p.DragObject = Ui.Image("DragIcon", t, false);
		Ui.Button("CloseBtn", t, "Close", p, "Close");
		return p;
	}

	static SkillPanel BuildSkillPanel(Transform main, ChapterSelect cs, Transform bottom)
	{
		GameObject go = Ui.Node("Skills", main, false);
		SkillPanel p = go.AddComponent<SkillPanel>();
		Transform t = go.transform;
		p.SelectionPanel = cs;
		p.Bottom = bottom;
		p.SwitchSound = Ui.Sound("SkillSwitch");

		Transform list = Ui.Node("List", t).transform;
		p.SkillButtons = new List<SkillButton>();
		// Makes six skill buttons, S0 to S5, added in id order, so SkillButtons[k] has Id k. Its
		// model markers below follow the same index.
		for (int id = 0; id < 6; id++)
		{
			GameObject b = Ui.Image("S" + id, list).gameObject;
			SkillButton sb = b.AddComponent<SkillButton>();
			sb.Id = id;
			sb.Skill = Ui.Image("Skill", b.transform);
			sb.Normal = Ui.Image("Normal", b.transform).transform;
			sb.Selected = Ui.Mark("Selected", b.transform, "selected", false);
			sb.Level = Ui.Label("Level", b.transform, "");
			sb.Lock = Ui.Mark("Lock", b.transform, "locked", false);
			sb.LockSelect = Ui.Mark("LockSelect", b.transform, "selected (locked)", false);
			sb.Click = Ui.Mark("Click", b.transform, "tap", false);
			sb.Drag = Ui.Mark("Drag", b.transform, "drag", false);
			p.SkillButtons.Add(sb);
		}

		Transform models = Ui.Node("Models", t).transform;
		p.SkillTransforms = new List<Transform>();
		for (int id = 0; id < 6; id++)
			p.SkillTransforms.Add(Ui.Mark("S" + id, models, "model skill " + id, false));

		p.Title = Ui.Label("Title", t, "");
		p.Desc = Ui.Label("Desc", t, "");
		p.CostTr = Ui.Image("Cost", t).transform;
		p.Cost = Ui.Label("Text", p.CostTr, "");
		p.UpgradeBtn = Ui.Button("UpgradeBtn", t, "Upgrade", p, "OnUpgrade");
		p.SelectedSkills = new SelectedSkill[3];
		for (int i = 0; i < 3; i++)
			p.SelectedSkills[i] = SkillSlot("Slot" + i, t, i);
		p.DragObject = Ui.Image("DragIcon", t, false);
		Ui.Button("CloseBtn", t, "Close", p, "Close");
		return p;
	}

	// ---- the fight ----

	static void BuildFightPanel(Transform mainPanel)
	{
		GameObject go = Ui.Node("FightPanel", canvas, false);
		// fight is stored for BuildTutorial and for the shop binding in Build. The next lines link
		// the fight panel and ChapterSelect in both directions.
		FightPanel f = fight = go.AddComponent<FightPanel>();
		Transform t = go.transform;
		f.FightPanelTr = t;
		f.FightPanelAnim = Ui.Anim(go, "Hide");
		f.MainPanel = mainPanel;
		f.SelectionPanel = chapter;
		chapter.FightPanel = t;

		f.LevelText = Ui.Label("Level", t, "");
		f.PlayerProgress = Ui.Slider("PlayerHp", t, 1f);
		f.EnemyProgress = Ui.Slider("EnemyLeft", t, 1f);
		f.WaveText = Ui.Label("Wave", t, "", false);
		f.Ready = Ui.Mark("Ready", t, "Ready", false);
		f.Fight = Ui.Mark("Fight", t, "Fight!", false);
		f.BossApear = Ui.Mark("BossApear", t, "The boss is coming!", false);
		f.ReadySound = Ui.Sound("Ready");
		f.FightSound = Ui.Sound("Fight");
		f.CoinRoller = Coin(t);
		Ui.Button("PauseBtn", t, "Pause", f, "OnPauseBtnClick");
		// No target here; Build binds this button once the shop panel exists.
		Ui.Button("ShopBtn", t, "Shop", null, null);
		f.UpgradeBtn = Ui.Button("UpgradeBtn", t, "Upgrade", f, "OnUpgradeTurret", null, false).transform;

		// The fight bar has four turret icons and four skill icons, Index 0 to 3, while the menu
		// only offers three slots of each.
		f.Turrets = new TurretIcon[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject ti = Ui.Image("Turret" + i, t).gameObject;
			TurretIcon icon = f.Turrets[i] = ti.AddComponent<TurretIcon>();
			icon.Index = i;
			icon.Icon = Ui.Image("Icon", ti.transform);
			icon.Frame = Ui.Image("Frame", ti.transform);
			icon.CdMask = Ui.Image("CdMask", ti.transform);
			// A fill amount of 0 leaves the cooldown mask empty at the start, so no icon looks
			// like it is cooling down.
			icon.CdMask.fillAmount = 0f;
			icon.Level = Ui.Label("Level", ti.transform, "");
		}
		f.Skills = new SkillIcon[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject si = Ui.Image("Skill" + i, t).gameObject;
			SkillIcon icon = f.Skills[i] = si.AddComponent<SkillIcon>();
			icon.Index = i;
			icon.Icon = Ui.Image("Icon", si.transform);
			icon.Frame = Ui.Image("Frame", si.transform);
			icon.CdMask = Ui.Image("CdMask", si.transform);
			icon.CdMask.fillAmount = 0f;
			icon.CostTr = Ui.Image("Cost", si.transform).transform;
			icon.Cost = Ui.Label("Text", icon.CostTr, "");
			icon.Level = Ui.Label("Level", si.transform, "");
			icon.Click = Ui.Mark("Click", si.transform, "tap", false);
			icon.Drag = Ui.Mark("Drag", si.transform, "drag", false);
		}

		f.DoubleCoinEffect = Ui.Mark("DoubleCoin", t, "Double coins!", false);
		// One text per skill id, SkillText0 to SkillText5, kept as transforms.
		f.SkillText = new Transform[6];
		for (int i = 0; i < 6; i++)
			f.SkillText[i] = Ui.Label("SkillText" + i, t, "skill " + i, false).transform;
		f.Hint = Ui.Label("Hint", t, "", false);
		// HintTr is the transform of the same Hint label, kept so it can be handled directly.
		f.HintTr = f.Hint.transform;
		f.UnderAttack = Ui.Mark("UnderAttack", t, "Under attack!", false);

		// The win panel holds three star markers, each with its own sound, the result and time
		// labels, and four buttons. Its RankBtn calls FightPanel rather than ChapterSelect.
		Transform win = f.WinPanel = Ui.Image("Win", t, false).transform;
		f.Star1Light = Ui.Mark("Star1", win, "*", false);
		f.Star2Light = Ui.Mark("Star2", win, "*", false);
		f.Star3Light = Ui.Mark("Star3", win, "*", false);
		f.WinText = Ui.Label("Text", win, "");
		f.CostTime = Ui.Label("Time", win, "");
		f.Star1Sound = Ui.Sound("Star1");
		f.Star2Sound = Ui.Sound("Star2");
		f.Star3Sound = Ui.Sound("Star3");
		f.WinSound = Ui.Sound("Win");
		Ui.Button("NextBtn", win, "Next", f, "OnWinNext");
		Ui.Button("ReplayBtn", win, "Replay", f, "OnWinReplay");
		Ui.Button("BackBtn", win, "Back", f, "OnWinBack");
		Ui.Button("RankBtn", win, "Ranking", f, "OnShowRankPanel");

		// The lose panel keeps an empty Boss node, LoseBoss, that FightPanel receives together
		// with its text and sound.
		Transform lose = f.LosePanel = Ui.Image("Lose", t, false).transform;
		f.LoseBoss = Ui.Node("Boss", lose).transform;
		f.LoseText = Ui.Label("Text", lose, "");
		f.LoseSound = Ui.Sound("Lose");
		Ui.Button("ReplayBtn", lose, "Replay", f, "OnLoseReplay");
		Ui.Button("BackBtn", lose, "Back", f, "OnLoseBack");

		Transform pause = f.PausePanel = Ui.Image("Pause", t, false).transform;
		Ui.Label("Text", pause, "Paused");
		Ui.Button("ContinueBtn", pause, "Continue", f, "OnPauseContinue");
		Ui.Button("ReplayBtn", pause, "Replay", f, "OnReplay");
		Ui.Button("HomeBtn", pause, "Home", f, "OnPauseHome");

		// The Tb panel offers one purchase through OnBuyExpTurret. Its close button calls
		// OnCloseTutorialBuyPanel.
		Transform tb = f.TbPanel = Ui.Image("Tb", t, false).transform;
		f.TbSprite = Ui.Image("Sprite", tb);
		f.TbDesc = Ui.Label("Desc", tb, "");
		f.TbPrice = Ui.Label("Price", tb, "");
		Ui.Button("BuyBtn", tb, "Buy", f, "OnBuyExpTurret");
		Ui.Button("CloseBtn", tb, "Close", f, "OnCloseTutorialBuyPanel");
	}

	// ---- tutorial, help, shop, settings, ranking ----

	static void BuildTutorial(Transform mainPanel)
	{
		GameObject go = Ui.Node("Tutorial", canvas, false);
		// Stored in the static tutorial field so that Build can hand the panel to TutorialManager.
		TutorialPanel p = tutorial = go.AddComponent<TutorialPanel>();
		Transform t = go.transform;
		p.Main = Ui.Image("Main", t).transform;
		// Main is tinted black at 75% opacity, which darkens whatever lies under the tutorial.
		p.Main.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.75f);
		p.Top = Ui.Node("Top", t).transform;
		p.Bottom = Ui.Node("Bottom", t).transform;
		p.Container = Ui.Node("Container", t).transform;
		p.Dialog = Ui.Image("Dialog", t, false).transform;
		p.Hint = Ui.Label("Hint", p.Dialog, "");
		// The arrow gets a UIFollowTarget so it can stay on the control it points at.
		GameObject arrow = Ui.Mark("Arrow", t, "-> here", false).gameObject;
		arrow.AddComponent<UIFollowTarget>();
		p.Arrow = arrow.transform;
		p.Hand = Ui.Mark("Hand", t, "(hand: drag like this)", false);
		p.Hand.gameObject.AddComponent<Animator>().AddState("Idle", 1f);
		Ui.Button("SkipBtn", t, "Skip", p, "Skip");

		// The names count from 1 but the indexes from 0. Turret2 is fight icon 1, Turret3 is icon
		// 2, Skill1 is skill icon 0 and Skill2 is skill icon 1.
		p.Turret2 = fight.Turrets[1].transform;
		p.Turret3 = fight.Turrets[2].transform;
		p.Skill1 = fight.Skills[0].transform;
		p.Skill2 = fight.Skills[1].transform;
		// This is a path lookup under the menu, so it breaks if Bottom or TurretsBtn is renamed or
		// moved.
		p.TurretButton = mainPanel.Find("Bottom/TurretsBtn");
		p.CrystalButton = turretPanel.TurretButtons[(int)TurretType.Crystal].transform;
		// This is the turret panel's own second drop slot (Slot1), not the bottom bar's Turret1.
		p.SecondTurretDropArea = turretPanel.SelectedTurrets[1].transform;
		p.TurretPanelCloseBtn = turretPanel.transform.Find("CloseBtn");
		// Another path lookup; it depends on the names Chapter, Detail and StartBtn made in
		// BuildMainPanel.
		p.StartLevelBtn = mainPanel.Find("Chapter/Detail/StartBtn");
		p.DragTurret = turretPanel.DragObject.transform;
		// These positions are fixed numbers, all with z 0, and are not read from the built
		// objects. Moving a control in the layout does not update them.
		p.Skill1Pos = new Vector3(-60f, -200f, 0f);
		p.Turret2Pos = new Vector3(-430f, -120f, 0f);
		p.Turret3Pos = new Vector3(-430f, -200f, 0f);
		p.UpgradeTurretPos = new Vector3(-300f, -220f, 0f);
		p.TurretClosePos = new Vector3(480f, 220f, 0f);
		p.StartLevelPos = new Vector3(300f, -160f, 0f);
	}

	static void BuildHelp()
	{
		GameObject go = Ui.Node("Help", canvas);
		HelpPanel p = go.AddComponent<HelpPanel>();
		// The Help root is made without false, but its Content is built with false. HelpPanel
		// keeps the Content object, and its single close button calls OnClose.
		p.contentGo = Ui.Image("Content", go.transform, false).gameObject;
		Ui.Label("Text", p.contentGo.transform, "Tap to shoot, hold to keep shooting. Red turrets beat physical-resist zombies, blue ones magic-resist, green ones double-resist. Tap or drag skills; the first use in a level is free.");
		Ui.Button("CloseBtn", p.contentGo.transform, "Close", p, "OnClose");
	}

	static void BuildShop()
	{
		GameObject go = Ui.Node("Shop", canvas);
		ShopPanel p = shop = go.AddComponent<ShopPanel>();
		// The assignment inside the parentheses stores Content on the panel and also yields its
		// transform for the children.
		Transform c = (p.contentGo = Ui.Image("Content", go.transform, false).gameObject).transform;
		Ui.Mark("Desc", c, "First recharge: 100,000 bonus coins");
		// Pay1Btn to Pay4Btn are bound in order to OnPay2Yuan, OnPay4Yuan, OnPay8Yuan and
		// OnPay10Yuan. The captions show only the coin amounts.
		Ui.Button("Pay1Btn", c, "200,000 coins", p, "OnPay2Yuan");
		Ui.Button("Pay2Btn", c, "1,250,000 coins", p, "OnPay4Yuan");
		Ui.Button("Pay3Btn", c, "3,000,000 coins", p, "OnPay8Yuan");
		Ui.Button("Pay4Btn", c, "7,000,000 coins", p, "OnPay10Yuan");
		Ui.Button("VideoBtn", c, "Watch a video: 8,000 coins", p, "OnPayWatchVideo");
		Ui.Button("CloseBtn", c, "Close", p, "OnClose");
	}

	// SettingPanel.Awake finds Content/OpenAudio and Content/OpenBgAudio
	static void BuildSettings()
	{
		GameObject go = Ui.Node("Settings", canvas);
		SettingPanel p = go.AddComponent<SettingPanel>();
		Transform c = (p.contentGo = Ui.Image("Content", go.transform, false).gameObject).transform;
		Ui.Toggle("OpenAudio", c, "Sound", p, "OnCheckMute");
		Ui.Toggle("OpenBgAudio", c, "Music", p, "OnCheckBgAudioMute");
		Ui.Button("CloseBtn", c, "Close", p, "OnClose");
	}

	static void BuildRank()
	{
		GameObject go = Ui.Node("Rank", canvas);
		RankPanel p = rank = go.AddComponent<RankPanel>();
		// RankPanel keeps Content as a GameObject. The states below (NoNetwork, FirstTime,
		// Loading, List) are all children of it.
		Transform c = (p.Content = Ui.Image("Content", go.transform, false).gameObject).transform;
		Ui.Button("CloseBtn", c, "Close", p, "OnClose");

		p.NoNetwork = Ui.Mark("NoNetwork", c, "No network", false);
		// RetryBtn is a child of the NoNetwork marker, so it appears and disappears with that
		// marker.
		Ui.Button("RetryBtn", p.NoNetwork, "Retry", p, "OnRetry");

		p.FirstTime = Ui.Node("FirstTime", c, false).transform;
		Ui.Label("Text", p.FirstTime, "Choose a nickname");
		// FirstTime groups the nickname prompt: the Name input, an Error label built with false,
		// and OkBtn, which calls OnNewPlayer.
		p.Name = Ui.Input("Name", p.FirstTime);
		p.Error = Ui.Label("Error", p.FirstTime, "", false);
		Ui.Button("OkBtn", p.FirstTime, "OK", p, "OnNewPlayer");

		p.Loading = Ui.Mark("Loading", c, "Loading...", false);

		// The list holds 11 rows: Items[0..9] for a page of entries (Item0 to Item9) plus one more
		// row, Mine, for the player.
		p.Rank = Ui.Node("List", c, false).transform;
		p.Items = new RankItem[10];
		for (int i = 0; i < 10; i++)
			p.Items[i] = RankRow("Item" + i, p.Rank);
		p.MyRankItem = RankRow("Mine", p.Rank);
		Ui.Button("LeftBtn", p.Rank, "<", p, "OnLeft");
		Ui.Button("RightBtn", p.Rank, ">", p, "OnRight");
		p.Refresh = Ui.Button("RefreshBtn", p.Rank, "Refresh", p, "OnRefresh");
		// This also relies on the "Text" child made by Ui.Button, so RankPanel can change the
		// Refresh caption.
		p.RefreshText = p.Refresh.transform.Find("Text").GetComponent<Text>();
	}

	// RankItem finds Rank, Name, Level, Duration and Star/Star1..3
	static RankItem RankRow(string name, Transform parent)
	{
		// Builds the child labels first and adds RankItem last. That way, if RankItem looks up its
		// children as soon as it is added, they already exist.
		GameObject go = Ui.Image(name, parent).gameObject;
		Transform t = go.transform;
		Ui.Label("Rank", t, "");
		Ui.Label("Name", t, "");
		Ui.Label("Level", t, "");
		Ui.Label("Duration", t, "");
		Transform stars = Ui.Node("Star", t).transform;
		// Star1 to Star3 are made under one node named Star, which matches the Star/Star1..3 paths
		// that RankItem uses.
		for (int i = 1; i <= 3; i++)
			Ui.Mark("Star" + i, stars, "*", false);
		return go.AddComponent<RankItem>();
	}
}
