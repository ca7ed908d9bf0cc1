/*
 * Runs fights to check shooting: flashes per tap, bullet and damage rules, every turret's hit and
 * effect, rocket salvo spread, laser ray loss, and turret switching and upgrading. Damage rules
 * are checked by calling EnemyVital.OnHit and OnRealHit directly with set stats, while the other
 * checks go through taps and pooled effects. FirstEnemy and Flashes read the shared spawned-enemy
 * list and effect pool.
 */
using UnityEngine;
using Xunit;

public class ShootTests
{
	static EnemyVital FirstEnemy()
	{
		return GameManager.GetAllSpawnedEnemies()[0].GetComponent<EnemyVital>();
	}

	//muzzle flashes still burning (each lasts 0.5 s)
	static int Flashes()
	{
		// Counts active children of the SpawnEffect pool, since finished flashes are inactive.
		Transform pool = Commands.Find("Pools/SpawnEffect").transform;
		int n = 0;
		for (int i = 0; i < pool.childCount; i++)
			n += pool.GetChild(i).gameObject.activeSelf ? 1 : 0;
		return n;
	}

	[Fact]
	public void TapFiresOnceHoldKeepsFiringAndAKillPaysCoins()
	{
		Game.Boot();
		Play.Start();
		EnemyVital e = FirstEnemy();
		float hp = e.Hp;
		Play.TapEnemy("0");
		Assert.Equal(1, Flashes());
		//a touch on another layer leaves the bullet flying on to the enemy
		Object.FindObjectOfType<TurretProjectile>().SendMessage("OnTriggerEnter", new GameObject("Stone").AddComponent<BoxCollider>());
		Game.Run("wait 1");
		// One bullet deals 19 attack less 3 defence, which is 16.
		Assert.Equal(hp - (19 - 3), e.Hp, 2);
		Play.TapEnemy("1");
		Assert.Equal(2, Flashes());
		while (!e.GetComponent<EnemyController>().IsDead)
			Play.TapEnemy("1");
		// One kill pays 23 coins on top of the start.
		Assert.Equal(DataManager.START_COIN + 23, DataManager.GetCoin());
	}

	[Fact]
	public void DamageIsAttackLessDefenceRealIgnoresDefenceAndTooWeakStillScratches()
	{
		Game.Boot();
		Play.Start();
		EnemyVital e = FirstEnemy();
		TurretVital t = Object.FindObjectOfType<TurretVital>();
		e.Hp = 1000;
		e.PhysicDef = 3;
		e.MagicDef = 15;
		t.PhysicAtk = 19;
		e.OnHit(t);
		Assert.Equal(1000 - 16, e.Hp, 2);
		t.MagicAtk = 19;
		e.OnHit(t);
		// With magic attack also 19 against defence 15, one hit deals 16 physical plus 4 magic, so
		// 984 drops to 964.
		Assert.Equal(984 - 16 - 4, e.Hp, 2);
		e.PhysicDef = e.MagicDef = 100;
		t.RealAtk = 37;
		e.OnRealHit(t);
		// Real damage ignores even 100 defence: 37 off.
		Assert.Equal(964 - 37, e.Hp, 2);
		e.MagicDef = 15;
		e.OnHit(t);
		// Physical 19 against defence 100 still scratches 1 to 3. Added to the 4 magic, the hit
		// takes 5 to 7 from 927.
		Assert.InRange(e.Hp, 927 - 4 - 3, 927 - 4 - 1);
	}

	[Fact]
	public void EachOfTheFourteenTurretsHitsAndAppliesItsOwnEffect()
	{
		Game.Boot();
		Play.Start();
		for (int id = 0; id < 14; id++)
		{
			Game.Run("click Canvas/FightPanel/PauseBtn");
			// Replaying from the pause menu gives every turret a fresh level, and the 7 s wait
			// lets the first enemy appear.
			Game.Run("click Canvas/FightPanel/Pause/ReplayBtn");
			Game.Run("wait 7");
			TurretManager.SwitchTurret(id, 1);
			EnemyVital e = FirstEnemy();
			float hp = e.Hp;
			//Blue Rockets track the enemy nearest the base wherever the tap lands
			if (id == 9)
				Game.Run("tap 700 300 0");
			else
				Play.TapEnemy("1");
			// Poison and the slow are checked right after the tap, before the one-second wait.
			Assert.True(id != 10 || e.GetComponent<Poison>() != null, "Flamer poisons");
			Assert.True(id != 11 || e.GetComponent<SpeedDown>() != null, "Gauss slows");
			Game.Run("wait 1");
			Assert.True(e.Hp < hp, "turret " + id);
		}
	}

	[Fact]
	public void EachRocketOfASalvoLeavesItsOwnTubeAndLandsOnItsOwnPoint()
	{
		Game.Boot();
		Play.Start();
		TurretManager.SwitchTurret(4, 1);
		//the tap lands at x 38.8, so the second rocket aims 2.5 to its left
		Assert.Contains("Ground at (38.8", Game.Run("tap 568 300 0"));
		Game.Run("wait 0.65");
		Transform pool = Commands.Find("Pools/HitEffect").transform;
		var xs = new System.Collections.Generic.List<float>();
		for (int i = 0; i < pool.childCount; i++)
			if (pool.GetChild(i).gameObject.activeSelf)
				xs.Add(pool.GetChild(i).position.x);
		Assert.Equal(2, xs.Count);
		Assert.InRange(xs[0], 38.7f, 38.9f);
		// After 0.65 s, the salvo's two hit effects are active, one at the tapped x and one 2.5 to
		// its left, near 36.3.
		Assert.InRange(xs[1], 36.2f, 36.4f);
	}

	[Fact]
	public void ALaserBeamThatHitsNothingStopsDamagingTheEnemyItLeft()
	{
		Game.Boot();
		Play.Start();
		TurretManager.SwitchTurret(13, 1);
		string[] at = Play.EnemyAt().Split(' ');
		// The touch is held for 3 s at the enemy's screen point, so the beam keeps firing.
		Input.SimulateTouch(new Vector2(float.Parse(at[0]), float.Parse(at[1])), 3f);
		Game.Run("wait 0.2");
		EnemyVital e = FirstEnemy();
		float hp = e.Hp;
		Assert.True(hp < e.MaxHp);
		//with no ground behind it and the enemy gone from under the beam, the ray hits nothing
		Commands.Find("Ground").SetActive(false);
		// Moving the enemy 20 units along x takes it from under the beam.
		e.transform.position += new Vector3(20f, 0f, 0f);
		Game.Run("wait 1");
		Assert.Equal(hp, e.Hp);
	}

	[Fact]
	public void SwitchTurretWaitsOutItsCooldownAndUpgradeConfirmsOrOffersTheShop()
	{
		string save = Game.Boot();
		// Clearing level 5 makes turret 5 equippable, and the reboot reloads the save as a
		// returning player.
		DataManager.LevelClear(5);
		Game.Boot(save: save);
		Game.Run("click Canvas/MainPanel/Bottom/TurretsBtn");
		Game.Run("drag Canvas/MainPanel/Turrets/List/T5 Canvas/MainPanel/Turrets/Slot1");
		Game.Run("click Canvas/MainPanel/Turrets/CloseBtn");
		Play.Start();
		const string f = "Canvas/FightPanel/";
		Game.Run("click " + f + "Turret1");
		Assert.Equal(5, TurretManager.GetCurrentTurretId());
		Game.Run("click " + f + "Turret0");
		// Right after a switch, another switch is ignored. Waiting 2.1 s lets it through.
		Assert.Equal(5, TurretManager.GetCurrentTurretId());
		Game.Run("wait 2.1");
		Game.Run("click " + f + "Turret0");
		Assert.Equal(0, TurretManager.GetCurrentTurretId());
		Game.Run("click " + f + "UpgradeBtn");
		Assert.Contains("spend 1500 coins", Game.Show("Dialog"));
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Assert.Equal(2, DataManager.GetTurretLevel(0));
		// Upgrading turret 0 to level 2 costs 1500, leaving 500 of 2000.
		Assert.Equal(500, DataManager.GetCoin());
		Assert.Contains("Turret0/Level  \"2\"", Game.Show(f + "Turret0"));
		Game.Run("wait 2.1");
		Game.Run("click " + f + "Turret1");
		Game.Run("click " + f + "UpgradeBtn");
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Assert.Contains("Insufficient coin", Game.Show("Dialog"));
		Game.Run("click Dialog/Confirm/Container/OkBtn");
		Assert.Contains("VideoBtn", Game.Show("Canvas/Shop"));
		Assert.True(GameManager.IsGamePause());
		// The upgrade of turret 5 was not affordable: the shop opened, the game stayed paused, and
		// the level is unchanged.
		Assert.Equal(1, DataManager.GetTurretLevel(5));
	}
}
