/*
 * Runs one fight. StartLevel or StartTutorial resets the level state, then HandleBoss shows the
 * level's first boss with a camera push-in and an enrage. After that, StartNewWave and HandleWave
 * spawn each wave's enemies one at a time. EnemyDead counts kills, starts the next wave early when
 * the field is cleared, and calls Win after the last wave; OnBaseHit lowers Hp and calls Lost at
 * zero. These steps share the level, the wave index, the alive and dead counts, the enemy list and
 * Hp, and other scripts reach them through static wrappers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour
{
	private static GameManager instance;

	public static GameManager Instance { get { return instance; } }

	public Transform BossStayPoint;
	public Transform[] SpawnPoints;

	public AudioSource EnemyAppear;

	Level level;
	int currentLevel = 0;
	Transform showBoss;
	Animator mainCamera;

	bool waveFinished = false;
	int currentWave = -1;
	/// <summary>
	/// Index of the spawn point used last, kept across waves and levels so GetSpawnPoint can avoid
	/// it; -1 means none has been used yet.
	/// </summary>
	int lastIndex = -1;
	/// <summary>
	/// spawned counts the enemies now alive (raised in HandleWave, lowered in EnemyDead); deaded
	/// counts the kills in this level.
	/// </summary>
	public int spawned = 0, deaded = 0;

	List<EnemyController> spawnedEnemies;

	Wall wall = null;

	float MaxHp = 100;
	float Hp = 100;

	bool gameStarted = false;
	bool gamePaused = false;

	float startTime = 0f;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		mainCamera = Camera.main.GetComponent<Animator>();
	}

	public static bool IsGamePlaying()
	{
		if (instance == null)
			return false;

		return instance.gameStarted && !instance.gamePaused;		
	}

	public static bool IsGamePause()
	{
		if (instance == null)
			return false;

		return instance.gamePaused;
	}
	public static bool IsGameStarted()
	{
		if (instance == null)
			return false;

		return instance.gameStarted;
	}

	public static int GetCurrentLevel()
	{
		if (instance == null)
			return 0;

		return instance.currentLevel;
	}

	public static Wall GetWall()
	{
		if (instance == null)
			return null;

		return instance.wall;
	}

	/// <summary>
	/// Clears the wall reference, tells every live enemy that the wall is gone, and despawns the
	/// projectile hits held by EnemyManager.
	/// </summary>
	public static void WallDestroy()
	{
		if (instance == null)
			return;

		instance.wall = null;
		for (int i = 0; i < instance.spawnedEnemies.Count; ++i)
		{
			instance.spawnedEnemies[i].OnWallDestory();
		}

		EnemyManager.DespawnAllProjectileHits();
	}

	public static void SetWall(Wall wall)
	{
		if (instance == null)
			return;

		instance.wall = wall;
	}

	public static Level GetLevel()
	{
		if (instance == null)
			return null;

		return instance.level;
	}

	public static void DespawnEnemy(Transform enemy)
	{
		if (instance == null)
			return;

		if (!instance.gameStarted)
			return;

		instance.EnemyDead(enemy);
	}

	public static void OnHit(float atk)
	{
		if (instance == null)
			return;

		instance.OnBaseHit(atk);
	}

	public static void OnWallHit(float atk)
	{
		if (instance == null)
			return;

		if (instance.wall == null)
			return;

		instance.wall.OnHit(atk);
	}

	public static Transform SpawnUIBoss()
	{
		if (instance == null)
			return null;

		bool hasBoss = instance.level.Bosses.Count > 0;

		if (hasBoss)
		{
			string bossId = instance.level.Bosses[0];
			return EnemyManager.SpawnEnemy(bossId);
		}
		else
			return null;
	}

	public static void DespawnUIBoss(Transform tr)
	{
		if (instance == null)
			return;

		EnemyManager.DespawnEnemy(tr);
	}

	public static Transform SpawnUIBoss(string boss)
	{
		if (instance == null)
			return null;
		return EnemyManager.SpawnEnemy(boss);
	}

	public static List<EnemyController> GetAllSpawnedEnemies()
	{
		if (instance == null)
			return new List<EnemyController>();

		return instance.spawnedEnemies;
	}

	public static Vector3 GetRandomSpawnPoint()
	{
		if (instance == null)
			return Vector3.zero;

		return instance.SpawnPoints[Random.Range(0, instance.SpawnPoints.Count())].position;
	}

	/// <summary>
	/// A time scale of 0 also freezes the WaitForSeconds in these coroutines, so wave spawning and
	/// scheduled despawns halt while paused.
	/// </summary>
	public static void Pause()
	{
		if (instance == null)
			return;

		instance.gamePaused = true;
		Time.timeScale = 0f;
	}

	public static void Resume()
	{
		if (instance == null)
			return;

		instance.gamePaused = false;
		Time.timeScale = 1;
	}

	public static void Replay()
	{
		if (instance == null)
			return;

		Time.timeScale = 1;
		instance.gamePaused = false;
		instance.gameStarted = false;
		instance.StopAllCoroutines();
		instance.DespawnAll();
		instance.StartCoroutine(instance.StartLevel(instance.currentLevel));
	}

	public static void EndLevelNow()
	{
		if (instance == null)
			return;

		instance.gameStarted = false;
		instance.StopAllCoroutines();
		instance.DespawnAll();
		
		DoubleCoin dc = DataManager.Instance.GetComponent<DoubleCoin>();
		if (dc != null)
			dc.RemoveBuff();
	}

	public static void StartLevelById(int id)
	{
		if (instance == null)
			return;

		instance.StartCoroutine(instance.StartLevel(id));
	}

	/// <summary>
	/// Despawns everything and removes the DoubleCoin buff, then reloads the Level from data, which
	/// gives fresh wave lists because HandleWave empties them as it spawns. Tutorial levels show
	/// the buy panel and possibly the skill panel, whose callbacks go on to HandleBoss; other
	/// levels wait one second instead.
	/// </summary>
	public IEnumerator StartLevel(int id)
	{
		DespawnAll();

		DoubleCoin dc = DataManager.Instance.GetComponent<DoubleCoin>();
		if (dc != null)
			dc.RemoveBuff();


		BgmManager.Instance.PlayFight();

		currentLevel = id;
		level = Level.GetLevelById(id);
		currentWave = -1;
		spawned = 0;
		deaded = 0;
		Hp = MaxHp = 100;
		spawnedEnemies = new List<EnemyController>();
		wall = null;

		FightPanel.Reset();

		if (TutorialBuyData.IsTutorialLevel(id))
		{
			FightPanel.ShowToturialBuy(() =>
			{
				if (TutorialBuyData.IsExpSkillLevel(id))
				{
					FightPanel.ShowExpSkill(HandleBoss);
				}
				else
				{
					HandleBoss();
				}
			});
			yield break;
		}

		if (TutorialBuyData.IsExpSkillLevel(id))
		{
			FightPanel.ShowExpSkill(HandleBoss);
			yield break;
		}

		yield return new WaitForSeconds(1f);
		HandleBoss();
	}

	public static void StartTutorialLevel(Level tutorial)
	{
		if (instance == null)
			return;

		instance.StartTutorial(tutorial);
	}

	/// <summary>
	/// Uses the given Level object as it is, so this run consumes its wave lists. Hp is set to
	/// 10000, and the boss intro starts with no delay and no panel.
	/// </summary>
	void StartTutorial(Level tutorial)
	{
		BgmManager.Instance.PlayFight();

		currentLevel = tutorial.LevelId;
		level = tutorial;
		currentWave = -1;
		spawned = 0;
		deaded = 0;
		Hp = MaxHp = 10000;
		spawnedEnemies = new List<EnemyController>();
		wall = null;

		FightPanel.Reset();
		HandleBoss();
	}

	/// <summary>
	/// Stops the game at once but waits two seconds before StopAllCoroutines, which halts pending
	/// despawns, wave timers and the hit flash. Passing false for despawn leaves the field as it is
	/// behind the loss screen.
	/// </summary>
	public IEnumerator EndLevel(bool despawn)
	{
		DoubleCoin dc = DataManager.Instance.GetComponent<DoubleCoin>();
		if (dc != null)
			dc.RemoveBuff();

		gameStarted = false;

		yield return new WaitForSeconds(2.0f);
		StopAllCoroutines();

		if (despawn)
			DespawnAll();		
	}



	public void DespawnAll()
	{
		// Every pool except the audio pool is cleared, so sounds that are playing are not cut off.
		foreach (KeyValuePair<string, PathologicalGames.SpawnPool> pair in PathologicalGames.PoolManager.Pools)
		{
            if (pair.Value.poolName == PoolConst.AUDIO)
				continue;
			pair.Value.DespawnAll();
		}
	}
		
	/// <summary>
	/// The boss shown here has its collider disabled and its rigidbody made kinematic, so it stays
	/// at BossStayPoint facing -90 degrees around y while the camera animator plays Forward.
	/// </summary>
	private void HandleBoss()
	{
		bool hasBoss = level.Bosses.Count > 0;

		if (hasBoss)
		{
			string bossId = level.Bosses[0];
			showBoss = EnemyManager.SpawnEnemy(bossId);

			showBoss.position = BossStayPoint.position;
			showBoss.rotation = Quaternion.Euler(0, -90, 0);

			showBoss.GetComponent<CapsuleCollider>().enabled = false;
			showBoss.rigidbody.isKinematic = true;

			mainCamera.SetBool("Forward", true);

			StartCoroutine(OnCameraMoveDone());
		}
		else
			StartNewWave();
	}

	/// <summary>
	/// After the one-second camera move, Forward is cleared and the boss enrages; its OnEnragedEnd
	/// callback starts the camera's return.
	/// </summary>
	IEnumerator OnCameraMoveDone()
	{
		//wait for move done
		yield return new WaitForSeconds(1.0f);

		mainCamera.SetBool("Forward", false);

		EnemyController ec = showBoss.GetComponent<EnemyController>();
		ec.OnEnragedEnd = OnEnragedEnd;
		ec.Enrage();
	}

	void OnEnragedEnd()
	{
		mainCamera.SetBool("Backward", true);
		StartCoroutine(OnCameraResetDone());
	}

	IEnumerator OnCameraResetDone()
	{
		yield return new WaitForSeconds(1.0f);

		mainCamera.SetBool("Backward", false);

		EnemyManager.DespawnEnemy(showBoss);
		
		StartNewWave();
	}

	void StartNewWave()
	{
		waveFinished = false;
		currentWave++;

		// Example: with 3 waves, currentWave 0 shows "Wave 1", 1 shows "Wave 2", and 2 shows "Last
		// Wave".
		string waveName = currentWave == level.Waves.Count - 1 ? "Last Wave" : string.Format("Wave {0}", currentWave + 1);

		FightPanel.ShowWaveStartAnim(currentWave, waveName, () =>
		{
			if (currentWave == 0)
			{
				gameStarted = true;
				startTime = Time.time;
			}

			if (!gameStarted)
				return;

			AudioManager.SpawnFx(EnemyAppear);

			StartCoroutine("HandleWave");
		});
	}

	/// <summary>
	/// Spawns the current wave's enemies from the front of its shuffled list, waiting a random time
	/// between SpawnMinSpeed and SpawnMaxSpeed seconds between spawns. Each wave needs at least one
	/// enemy, because the first entry is read before any check. After the last wave it simply stops
	/// and leaves the win check to EnemyDead.
	/// </summary>
	IEnumerator HandleWave()
	{
		Wave cw = level.Waves[currentWave];
		while (true)
		{
			string enemyId = cw.Enemies[0];
			Transform enemy = DataManager.GetFirstPlay() ?
				EnemyManager.SpawnTutorialEnemy(enemyId) :
				EnemyManager.SpawnEnemy(enemyId);
			enemy.position = GetSpawnPoint();

			EnemyController ec = enemy.GetComponent<EnemyController>();
			ec.OnSpawn();
			TutorialManager.OnEnemySpawn(ec);
			spawnedEnemies.Add(ec);
			spawned++;

			cw.Enemies.RemoveAt(0);

			if (cw.Enemies.Count == 0)
			{
				waveFinished = true;

				if (currentWave == level.Waves.Count - 1)
				{
					yield break;
				}

				// Started by name so that EnemyDead can stop it with StopCoroutine and start the
				// next wave as soon as the field is cleared.
				StartCoroutine("WaitForNextWave");
				yield break;
			}

			yield return new WaitForSeconds(Random.Range(cw.SpawnMinSpeed, cw.SpawnMaxSpeed));
		}
	}

	IEnumerator WaitForNextWave()
	{
		yield return new WaitForSeconds(level.Waves[currentWave].WaveDelay);
		StartNewWave();
	}

	/// <summary>
	/// Picks uniformly among all points except the last one used. For example, with 4 points and
	/// lastIndex 2 it chooses from 0, 1 and 3. On the first call, removing -1 leaves every point
	/// available.
	/// </summary>
	Vector3 GetSpawnPoint()
	{
		List<int> opt = new List<int>();

		for (int i = 0; i < SpawnPoints.Length; ++i)
		{
			opt.Add(i);
		}

        //remove last index for not spawn on same place
		opt.Remove(lastIndex);

        int ran = Random.Range(0, opt.Count);
        lastIndex = opt[ran];

		return SpawnPoints[opt[ran]].position;
	}

	void EnemyDead(Transform enemy)
	{		
		TutorialManager.OnEnemyDead();

		deaded++;
		spawned--;
		spawnedEnemies.Remove(enemy.GetComponent<EnemyController>());

		// Fraction of the level's enemies not yet killed: 20 enemies with 5 dead gives 0.75.
		FightPanel.UpdateEnemyProgress((level.AllEnemies - deaded) * 1.0f / level.AllEnemies);

		// A win needs all three conditions: no enemy alive, the last wave active, and its spawning
		// finished. On a win the corpse is left for EndLevel's DespawnAll.
		if (spawned == 0 && currentWave == level.Waves.Count - 1 && waveFinished)
		{
			Win();
			return;
		}
		else if (spawned == 0 && waveFinished)
		{
			StopCoroutine("WaitForNextWave");
			StartNewWave();
		}

		StartCoroutine(ScheduleDespawn(enemy));
	}	

	IEnumerator ScheduleDespawn(Transform enemy)
	{
		yield return new WaitForSeconds(3.0f);

		EnemyManager.DespawnEnemy(enemy);
	}	

	void Win()
	{
		if (DataManager.GetFirstPlay()) 
			return;

		ShowWin();
	}

	void ShowWin()
	{
		int star = CalculateStar();

		FightPanel.ShowWin(star, Time.time - startTime);
		DataManager.LevelClear(currentLevel);
		DataManager.UpdateLevelStar(currentLevel, star);
		DataManager.UpdateRank(currentLevel, star, Time.time - startTime);

		StartCoroutine(EndLevel(true));
	}

	/// <summary>
	/// Stars by remaining base Hp: 70 of 100 gives 0.7 and 3 stars, 50 gives 2 stars, and 20 or
	/// below zero gives 1 star.
	/// </summary>
	int CalculateStar()
	{
		float percent = Hp / MaxHp;

		if (percent >= 0.667f)
			return 3;

		if (percent >= 0.333f && percent < 0.667f)
			return 2;

		return 1;
	}

	void OnBaseHit(float atk)
	{
		// Restarting the flash on each hit keeps the warning up until one second after the latest
		// hit.
		StopCoroutine("FlashUnderAttack");
		StartCoroutine("FlashUnderAttack");

		Hp -= atk;

		FightPanel.UpdatePlayerProgress(Hp / MaxHp);
		// Requiring IsGamePlaying makes Lost fire once, because both of its paths clear
		// gameStarted right away.
		if (Hp <= 0 && IsGamePlaying())
		{
			Lost();
		}
	}

	private IEnumerator FlashUnderAttack()
	{
		FightPanel.ShowUnderAttack();

		yield return new WaitForSeconds(1f);

		FightPanel.HideUnderAttack();
	}

	void Lost()
	{
		if (DataManager.GetBuyDiscount())
		{
			ShowLost();
		}
		else
		{
			gameStarted = false;
			FightPanel.ShowToturialBuyResult(ShowLost);
		}
	}

	void ShowLost()
	{
		StartCoroutine(EndLevel(false));
		FightPanel.ShowLose();
		DataManager.LevelFailed(currentLevel);
	}
}
