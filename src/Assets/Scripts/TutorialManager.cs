/*
 * Runs the first-play guide through a static step counter that game events advance. On first play,
 * Start waits a frame, shows the panel and, a second later, swaps to the fight view with a
 * five-wave handmade level. Each hook checks the step, shows the next arrow and dialog, then
 * increments. The enemy death at step 7 ends the fight and returns to the main view. Starting a
 * level at step 11, or confirming Skip, hides the panel and clears the first-play flag, after
 * which every hook returns early. The static getters supply tutorial turrets, skills, level 3 and
 * enemy stats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
	public TutorialPanel Panel;
	public Transform MainPanel;
	public Transform Fight;

	private List<int> tutorialTurrets = new List<int> { 3, 9, 13 };
	private List<int> tutorialSkills = new List<int> { 0, 4 };
	/// <summary>
	/// Shared by all static hooks and reset to 0 in StartTutorial. Sequence: spawns 0→1→2→3, turret
	/// switch 3→4, deaths 4→5→6, switch 6→7, death 7→8, turret panel 8→9, selection 9→10, panel
	/// close 10→11.
	/// </summary>
	private static int step;
	private EnemyController currentEc;

	private static TutorialManager instance = null;
	public static TutorialManager Instance { get { return instance; } }

	public static Level GetTutorialLevel() {
		var level = new Level();
		level.LevelId = -1;
		level.Bosses = new List<string>();
		level.BossCoin = 0;
		level.EnemyCoin = 0;
		// Matches the five waves below, each holding one enemy whose id (1 to 5) is looked up in
		// GetEnemyDataById.
		level.AllEnemies = 5;

		var w1 = new Wave() {
			Enemies = new List<string>() { "1" },
			SpawnMaxSpeed = 1f,
			SpawnMinSpeed = 1f,
			WaveDelay = 9999f,
		};
		
		var w2 = new Wave() {
			Enemies = new List<string>() { "2" },
			SpawnMaxSpeed = 1f,
			SpawnMinSpeed = 1f,
			WaveDelay = 9999f,
		};

		var w3 = new Wave() {
			Enemies = new List<string>() { "3" },
			SpawnMaxSpeed = 1f,
			SpawnMinSpeed = 1f,
			WaveDelay = 9999f,
		};
		
		var w4 = new Wave() {
			Enemies = new List<string>() { "4" },
			SpawnMaxSpeed = 1f,
			SpawnMinSpeed = 1f,
			WaveDelay = 9999f,
		};
		
		var w5 = new Wave() {
			Enemies = new List<string>() { "5" },
			SpawnMaxSpeed = 1f,
			SpawnMinSpeed = 1f,
			WaveDelay = 9999f,
		};

		level.Waves = new List<Wave>();
		level.Waves.Add(w1);
		level.Waves.Add(w2);
		level.Waves.Add(w3);
		level.Waves.Add(w4);
		level.Waves.Add(w5);

		return level;
	}
	
	void Awake() {
		instance = this;
	}   
	
	// Use this for initialization
	IEnumerator Start () {
		yield return null;

		if (DataManager.GetFirstPlay()) {
			Panel.gameObject.SetActive(true);
			StartCoroutine(StartTutorial());
		}
		else {
			Panel.gameObject.SetActive(false);
		}
	}

	IEnumerator StartTutorial() {
		if (!DataManager.GetFirstPlay()) {
			yield break;
		}

		yield return new WaitForSeconds(1f);
		MainPanel.gameObject.SetActive(false);
		Fight.gameObject.SetActive(true);
		GameManager.StartTutorialLevel(GetTutorialLevel());
		step = 0;
	}

	public static void OnEnemySpawn(EnemyController ec) {
		if (!DataManager.GetFirstPlay()) {
			return;
		}
		// Every tutorial enemy is moved to the same fixed point and kept in currentEc so later
		// steps can point the arrow at it.
		ec.transform.position = new Vector3(34.81361f, 0.5569341f, 3.990089f);
		instance.currentEc = ec;

		if (step == 0) {
			step++;
			instance.Panel.ShowArrowFllowEnemy(ec);
			instance.Panel.ShowDialogStep0();
		}
		else if (step == 1) {
			step++;
			instance.Panel.ShowArrowAtSkill1();
			instance.Panel.ShowDialogStep1();
		}
		else if (step == 2) {
			step++;
			instance.Panel.ShowArrowAtTurret2();
			instance.Panel.ShowDialogStep2();
		}
	}

	public static void OnSkillEngaged() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}
		// Only hides the arrow; the step waits for the turret switch to advance.
		if (step == 2) {
			instance.Panel.HideArrow();
		}
	}

	public static void OnEnemyDead() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}

		if (step == 4) {
			step++;
			instance.Panel.ShowHandPhase1();
			instance.Panel.ShowDialogStep4();
		}
		else if (step == 5) {
			step++;
			instance.Panel.ShowArrowAtTurret3();
			instance.Panel.ShowDialogStep5();
		}
		else if (step == 7) {
			step++;
			instance.Panel.WaitForStep8();
			// Step 8 is reached with the fight already ended, and the upgrade hint follows 1.5
			// seconds later from ScheduleStep8.
			GameManager.EndLevelNow();
			FightPanel.BackToMainNow();
			instance.StartCoroutine(instance.ScheduleStep8());
		}
	}

	public static void OnTurretSwitched() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}

		if (step == 3) {
			step++;
			instance.Panel.ShowArrowFllowEnemy(instance.currentEc);
			instance.Panel.ShowDialogStep3();
		}
		else if (step == 6) {
			step++;
			instance.Panel.ShowArrowFllowEnemy(instance.currentEc);
			instance.Panel.ShowDialogStep6();
		}
	}

	public static void OnTurretPanelShow() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}

		if (step == 8) {
			step++;
			instance.Panel.ShowHandPhase2();
			instance.Panel.ShowDialogStep81();
		}
	}

	public static void OnTurretPanelClose() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}
		
		if (step == 10) {
			step++;
			instance.Panel.ShowArrowAtStartLevel();
			instance.Panel.ShowDialogStep10();
		}
	}

	public static void OnStartLevel() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}
		
		// The last step does not increment. Clearing the first-play flag is what switches every
		// hook off.
		if (step == 11) {
			instance.Panel.ResetAll();
			instance.Panel.gameObject.SetActive(false);
			DataManager.SetFirstPlayFalse();
		}
	}

	public static void OnTurretSelected() {
		if (!DataManager.GetFirstPlay()) {
			return;
		}

		if (step == 9) {
			step++;
			instance.Panel.ShowArrowAtTurretClose();
			instance.Panel.ShowDialogStep9();
		}
	}

	public static string GetLevelText() {
		return "Guide";
	}

	public static List<int> GetSelectedSkills() {
		if (!DataManager.GetFirstPlay()) {
			// Outside first play, empty lists are returned.
			return new List<int>();
		}

		if (instance == null) {
			return new List<int>();
		}
		return instance.tutorialSkills;
	}

	public static int GetSkillLevel() {
		return 3;
	}

	public static List<int> GetSelectedTurrets() {
		if (!DataManager.GetFirstPlay()) {
			return new List<int>();
		}

		if (instance == null) {
			return new List<int>();
		}
		return instance.tutorialTurrets;
	}

	public static int GetTurretLevel() {
		return 3;
	}

	public static EnemyData GetEnemyDataById(string id) {
		// Stats keyed by the wave enemy ids; any other id gets a default EnemyData.
		if (id == "1") {
			return new EnemyData() {
				MaxHp = 100f,
				Atk = 1f,
				Speed = 0.5f,
				AttackInterval = 0.5f,
				Type = 1,
				PhysicDef = 10f,
				MagicDef = 10f,
				Scale = 1f,
				Model = 1,
			};
		}
		else if (id == "2") {
			return new EnemyData() {
				MaxHp = 100f,
				Atk = 1f,
				Speed = 0.5f,
				AttackInterval = 0.5f,
				Type = 1,
				PhysicDef = 1000f,
				MagicDef = 1000f,
				Scale = 1f,
				Model = 1,
			};
		}
		else if (id == "3") {
			return new EnemyData() {
				MaxHp = 200f,
				Atk = 1f,
				Speed = 0.5f,
				AttackInterval = 0.5f,
				Type = 2,
				PhysicDef = 1000f,
				MagicDef = 10f,
				Scale = 1f,
				Model = 1,
			};
		}
		else if (id == "4") {
			return new EnemyData() {
				MaxHp = 200f,
				Atk = 1f,
				AttackInterval = 0.5f,
				Type = 2,
				PhysicDef = 1000f,
				MagicDef = 1000f,
				Scale = 1f,
				Model = 1,
			};
		}
		else if (id == "5") {
			return new EnemyData() {
				MaxHp = 200f,
				Atk = 1f,
				Speed = 0.5f,
				AttackInterval = 0.5f,
				Type = 3,
				PhysicDef = 1000f,
				MagicDef = 1000f,
				Scale = 1f,
				Model = 4,
			};
		}

		return new EnemyData();
	}

	IEnumerator ScheduleStep8() {
		yield return new WaitForSeconds(1.5f);
		// Rechecked because Skip may have cleared the flag during the wait.
		if (!DataManager.GetFirstPlay()) {
			yield break;
		}
		Panel.ShowArrowAtUpgradeTurret();
		instance.Panel.ShowDialogStep8();
	}

	public static void Skip() {
		Dialog.Instance.OpenConfirm("Are you sure to skip the guide？", (b, o) => {
			if (b) {
				// Below step 8 the tutorial fight is still running, so it is ended and the UI
				// returned to main before the guide closes.
				if (step < 8) {
					GameManager.EndLevelNow();
					FightPanel.BackToMainNow();
				}
				instance.Panel.ResetAll();
				instance.Panel.gameObject.SetActive(false);
				DataManager.SetFirstPlayFalse();
			}
		});
	}
}
