// Stand-in for the Unity scene "Main", its world half: camera, ground, attack zones, managers, pools and the prefabs they spawn, built in code as the scene file holds them.
/* ---- World roots of Main (UI half: MainUi.cs) ----------------------------------------------------------------------
   Main Camera         Camera (tag MainCamera), Animator states Idle/Forward/Backward, FixCameraRatio; at (38.75, 14, 28) looking
                       down the field (x 30..47.5, z -3.25..18.5; ground top y 0.5); enemies walk from z -3 towards the base at z 18.5
   Ground              layer Ground, BoxCollider (top at y 0.5)
   Base/AttackZone     box the melee enemies and the enemy projectiles hit (z 18.5..20.5)
   Base/FarAttackZone  box where ranged enemies stop (z 10..20.5)
   GameManager         GameManager; children BossStayPoint, SpawnPoint0..4
   EnemyManager        EnemyManager (prefabs: 5 zombie models, model 3 ranged; model 4 the boss)
   TurretManager       TurretManager; children Turret<id>_<level> (42, inactive; id = TurretType 0..13), SwitchEffect
   SkillManager        SkillManager; children SlowIndicator, DamageIndicator, WallIndicator (inactive, IndicatorOverlap)
   SkillSpawnPoints    SkillSpawnPoints; children Point0..2
   FxManager           FxManager
   F3DTime             F3DTime (beam frame timers)
   Pools/<name>        SpawnPool for Enemy, EnemyProjectile, EnemyProjectileHit, Projectile, HitEffect, SpawnEffect, Fx
   Prefabs (Engine.MarkPrefab, no scene path): Zombie0..4 (children Red, Blue, Green, hud, SpawnPoint), ZombieSpit, Bullet, HammerBolt,
   Shell, Rocket, Missile, Fireball, TeslaBolt, GaussBeam, PlasmaBeam, LaserBeam, Wall (WallAttackZone, WallFarAttackZone, HudPoint),
   blank sounds (Sound<name>: AudioSource with a silent clip) and effects (ParticleSystem holders).
   Layers (Scenes.cs): 8 Enemy, 9 Ground. Colliders: enemy bodies, ground and enemy projectiles are triggers; attack zones, wall zones,
   indicators and turret projectiles are solid, so turret shots meet only enemies and ground (no layer collision matrix here).
   No world field points at the UI (EnemyController.enemyHud and Wall's HP bar are taken from HudManager at run time).
   Left to the UI half (MainUi.cs): EventSystem, Canvas and every panel, HudManager (GameCamera = "Main Camera") with pool "Hud" and
   its EnemyHud/DamageEffect/WallHp prefabs, UISkillManager with pool "UISkill", TutorialManager, EscManager, FPSDisplay.
   ------------------------------------------------------------------------------------------------------------------------ */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public static partial class MainWorld
{
	static readonly Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
	static readonly Dictionary<string, ParticleSystem> effects = new Dictionary<string, ParticleSystem>();

	public static void Build()
	{
		// The caches are static and outlive a Build. Clearing them makes this call create new
		// sound and effect prefabs instead of returning ones from an earlier call.
		sounds.Clear();
		effects.Clear();

		GameObject cam = Go("Main Camera", null, 38.75f, 14f, 28f);
		cam.tag = "MainCamera";
		// From (38.75, 14, 28), the direction (0, -13.5, -22) meets the ground top y 0.5 at
		// (38.75, 0.5, 6). That point lies inside the field (z -3.25..18.5), seen from the base
		// side towards the spawns.
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(0f, -13.5f, -22f));
		cam.AddComponent<Camera>();
		Animator camAnim = cam.AddComponent<Animator>();
		camAnim.AddState("Idle", 1f);
		camAnim.AddState("Forward", 1f);
		camAnim.AddState("Backward", 1f);
		cam.AddComponent<FixCameraRatio>();

		GameObject ground = Go("Ground", null, 38.75f, 0f, 8f);
		ground.layer = Scenes.GroundLayer;
		// Centre y 0 and height 1 put the top at y 0.5, the height the spawn, boss and skill
		// points use.
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.size = new Vector3(60f, 1f, 60f);
		floor.isTrigger = true;

		GameObject zones = Go("Base", null);
		// Centre z 19.5 and depth 2 give z 18.5..20.5, y 0..3. FarAttackZone's 15.25 ± 5.25 gives
		// z 10..20.5, which overlaps the near zone.
		Zone("AttackZone", zones.transform, new Vector3(38.75f, 1.5f, 19.5f), new Vector3(40f, 3f, 2f));
		Zone("FarAttackZone", zones.transform, new Vector3(38.75f, 1.5f, 15.25f), new Vector3(40f, 3f, 10.5f));

		Transform pools = Go("Pools", null).transform;
		foreach (string name in new[] { PoolConst.ENEMY, PoolConst.ENEMYPROJECTILE, PoolConst.ENEMYPROJECTILEHIT, PoolConst.PROJECTILE, PoolConst.HIT, PoolConst.SPAWNEFFECT, PoolConst.FX })
			Go(name, pools).AddComponent<SpawnPool>().poolName = name;

		Go("F3DTime", null).AddComponent<F3DTime>();

		GameObject gm = Go("GameManager", null);
		GameManager game = gm.AddComponent<GameManager>();
		game.BossStayPoint = Go("BossStayPoint", gm.transform, 38.75f, 0.5f, 10f).transform;
		game.SpawnPoints = new Transform[5];
		for (int i = 0; i < 5; i++)
			game.SpawnPoints[i] = Go("SpawnPoint" + i, gm.transform, 33f + i * 3f, 0.5f, -3f).transform;
		game.EnemyAppear = Sound("EnemyAppear");

		BuildEnemies(Go("EnemyManager", null).AddComponent<EnemyManager>());
		BuildTurrets(Go("TurretManager", null).AddComponent<TurretManager>());
		BuildSkills();

		GameObject ssp = Go("SkillSpawnPoints", null);
		SkillSpawnPoints points = ssp.AddComponent<SkillSpawnPoints>();
		points.SpawnPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
			points.SpawnPoints[i] = Go("Point" + i, ssp.transform, 34.75f + i * 4f, 0.5f, 8f).transform;

		FxManager fx = Go("FxManager", null).AddComponent<FxManager>();
		fx.CoinCollect = Effect("CoinCollect", 2f).transform;
		fx.FlashEffect = Effect("FlashEffect", 0.5f);
	}

	static void BuildSkills()
	{
		GameObject go = Go("SkillManager", null);
		SkillManager skills = go.AddComponent<SkillManager>();
		skills.Sprites = new Sprite[6];
		for (int i = 0; i < 6; i++)
			skills.Sprites[i] = BlankSprite("Skill" + i);
		skills.SkillFrameSprite = BlankSprite("SkillFrame");
		skills.DisableSprite = BlankSprite("SkillFrameDisable");
		skills.FireBuff = Effect("FireBuff", 5f).transform;
		skills.Effects = new Transform[5];
		for (int i = 0; i < 5; i++)
			skills.Effects[i] = Effect("SkillEffect" + i, 2f).transform;
		skills.SlowIndicator = Indicator("SlowIndicator", go.transform, new Vector3(8f, 3f, 8f));
		skills.DamageIndicator = Indicator("DamageIndicator", go.transform, new Vector3(6f, 3f, 6f));
		skills.WallIndicator = Indicator("WallIndicator", go.transform, new Vector3(12f, 3f, 1f));

		// the wall (skill 5): enemies stop at its attack zones (melee at the near one, ranged at the far one, in front of it)
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<Wall>().HudPoint = Go("HudPoint", wall.transform, 0f, 3f, 0f).transform;
		// These zones are local to the wall. The near zone covers z -1..0 and the far zone z
		// -9..0, both on the -z side the enemies come from.
		Zone("WallAttackZone", wall.transform, new Vector3(0f, 1.5f, -0.5f), new Vector3(12f, 3f, 1f));
		Zone("WallFarAttackZone", wall.transform, new Vector3(0f, 1.5f, -4.5f), new Vector3(12f, 3f, 9f));
		skills.WallPrefab = Prefab(wall.transform);
	}

	// an inactive indicator: a box on the ground with an IndicatorOverlap collecting the enemies in it
	static Transform Indicator(string name, Transform parent, Vector3 size)
	{
		BoxCollider box = Zone(name, parent, new Vector3(38.75f, 0.5f, 8f), size);
		// Raises the box by half its height so it starts at the ground top. The 3-high
		// SlowIndicator covers y 0.5..3.5.
		box.center = new Vector3(0f, size.y / 2f, 0f);
		box.gameObject.AddComponent<IndicatorOverlap>();
		// Starts inactive.
		box.gameObject.SetActive(false);
		return box.transform;
	}

	// ---- helpers: scene objects, prefabs and blank art ----

	static GameObject Go(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		// Positions are local to the parent (worldPositionStays false); for root objects they are
		// world coordinates.
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Prefab<T>(T root) where T : Component
	{
		Engine.MarkPrefab(root.gameObject);
		return root;
	}

	static BoxCollider Zone(string name, Transform parent, Vector3 pos, Vector3 size)
	{
		GameObject go = Go(name, parent, pos.x, pos.y, pos.z);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	// a sound prefab: an AudioSource holding a short blank clip (no sound art here)
	static AudioSource Sound(string name, bool loop = false)
	{
		AudioSource a;
		// Sounds are cached by name. A later call with the same name gets the first prefab, and
		// its loop argument is ignored.
		if (sounds.TryGetValue(name, out a))
			return a;
		a = new GameObject("Sound" + name).AddComponent<AudioSource>();
		// 22050 samples at 44100 Hz on one channel give a half-second clip.
		a.clip = AudioClip.Create(name, 22050, 1, 44100, false);
		a.loop = loop;
		return sounds[name] = Prefab(a);
	}

	// an effect prefab: a ParticleSystem holder that plays for its duration (no particle art here)
	static ParticleSystem Effect(string name, float duration)
	{
		ParticleSystem p;
		// Effects are cached by name too, so a repeated name keeps the first duration.
		if (effects.TryGetValue(name, out p))
			return p;
		p = new GameObject(name).AddComponent<ParticleSystem>();
		p.duration = duration;
		p.loop = false;
		p.startLifetime = duration;
		return effects[name] = Prefab(p);
	}

	static Sprite BlankSprite(string name)
	{
		// Each call makes a new 4x4 texture; sprites are not cached like sounds and effects.
		Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}
}
