// Stand-in for the Unity scene "Main": the zombie prefabs (models 0..4 as the enemies table indexes them), their projectiles and hit effects.
using UnityEngine;

public static partial class MainWorld
{
	/// <summary>
	/// Five prefabs indexed as EnemyData.Model; only model 3 attacks from range.
	/// </summary>
	const int Models = 5, RangedModel = 3;

	static void BuildEnemies(EnemyManager manager)
	{
		manager.Enemies = new Transform[Models];
		for (int m = 0; m < Models; m++)
			manager.Enemies[m] = Zombie(m);

		GameObject proj = new GameObject("ZombieSpit");
		SphereCollider ball = proj.AddComponent<SphereCollider>();
		ball.radius = 0.3f;
		ball.isTrigger = true;
		proj.AddComponent<Rigidbody>().useGravity = false;
		proj.AddComponent<EnemyProjectile>();
		// One spit prefab and one hit effect at index 0, matching the ProjectileIndex every zombie
		// gets.
		manager.EnemyProjectiles = new[] { Prefab(proj.transform) };
		manager.EnemyProjectilesHit = new[] { Effect("ZombieSpitHit", 1f).transform };
	}

	static Transform Zombie(int model)
	{
		bool ranged = model == RangedModel;
		GameObject go = new GameObject("Zombie" + model);
		// On the Enemy layer, so the Enemy/Ground masks of taps, turrets and beams reach it; the
		// rings are named after the EnemyType colours.
		go.layer = Scenes.EnemyLayer;
		foreach (string ring in new[] { "Red", "Blue", "Green" })
			Go(ring, go.transform);
		Transform hud = Go("hud", go.transform, 0f, 2.4f, 0f).transform;
		Transform mouth = Go("SpawnPoint", go.transform, 0f, 1.5f, 0.6f).transform;

		// clips with the events the scripts rely on; "Run" is the default state (an "Idle" state would stop the walk)
		Animator anim = go.AddComponent<Animator>();
		anim.AddState("Run", 1f);
		anim.AddState("Idle", 1f);
		anim.AddState("Attack", 0.6f);
		// The attack event at 0.3 s of the 0.6 s clip calls RangeAttackFire for model 3 and
		// MeleeAttackHit for the rest.
		anim.AddEvent("Attack", 0.3f, ranged ? "RangeAttackFire" : "MeleeAttackHit");
		anim.AddState("Damage", 0.3f);
		anim.AddState("Dead", 1.5f);
		anim.AddState("Enraged", 2f);
		anim.AddEvent("Enraged", 0.3f, "EnragedSound");
		anim.AddEvent("Enraged", 1.9f, "EnragedEnd");
		anim.AddState("Laughing", 2f);
		anim.AddEvent("Laughing", 0.1f, "LaughStart");

		// A trigger capsule spanning y 0 to 2 with a kinematic rigidbody, so shots register on it
		// but physics does not push it.
		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0f, 1f, 0f);
		body.radius = 0.7f;
		body.height = 2f;
		body.isTrigger = true;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		rb.useGravity = false;

		go.AddComponent<EnemyVital>();
		EnemyController ec = go.AddComponent<EnemyController>();
		ec.Type = ranged ? AttackType.Range : AttackType.Melee;
		ec.ProjectileIndex = 0;
		ec.HurtSound = Sound("ZombieHurt");
		ec.AttackSound = Sound(ranged ? "ZombieSpit" : "ZombieBite");
		ec.EnrageSound = Sound("BossRoar");
		ec.DeadSound = Sound("ZombieDead");
		ec.EnrageEffect = Effect("Enrage", 1.5f);
		// Projectiles leave from the mouth point 1.5 up and 0.6 forward; the hud point sits 2.4
		// up.
		ec.SpawnPoint = mouth;
		ec.hud = hud;
		return Prefab(go.transform);
	}
}
