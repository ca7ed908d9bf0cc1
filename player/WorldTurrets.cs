// Stand-in for the Unity scene "Main": the 42 turret objects (14 types x 3 levels, each with its turret class and the parts it uses) and their projectile prefabs.
using System.Collections.Generic;
using UnityEngine;

public static partial class MainWorld
{
	/// <summary>
	/// Projectile prefabs by name, shared by turrets firing the same shot; cleared at each build so
	/// a rebuilt scene gets fresh prefabs.
	/// </summary>
	static readonly Dictionary<string, Transform> shots = new Dictionary<string, Transform>();

	static void BuildTurrets(TurretManager manager)
	{
		shots.Clear();
		manager.TurretTransforms = new List<Transform>();
		manager.TurretSprite = new List<Sprite>();
		// Added by type then level, so a turret sits at index id * 3 + level - 1 (Gatling level 2
		// at 4), with TurretSprite in the same order.
		for (int id = 0; id < 14; id++)
		{
			for (int level = 1; level <= 3; level++)
			{
				manager.TurretTransforms.Add(TurretObject(manager.transform, id, level));
				manager.TurretSprite.Add(BlankSprite(string.Format("Turret{0}_{1}", id, level)));
			}
		}
		manager.SelectedSprite = BlankSprite("TurretFrameSelected");
		manager.NormalSprite = BlankSprite("TurretFrameNormal");
		manager.DisableSprite = BlankSprite("TurretFrameDisable");
		GameObject sw = Go("SwitchEffect", manager.transform, 38.75f, 3f, 21f);
		manager.SwitchEffect = sw.AddComponent<ParticleSystem>();
		sw.SetActive(false);
		manager.SwitchSound = Sound("TurretSwitch");
		manager.HitMask = LayerMask.GetMask("Enemy", "Ground");
	}

	// turret class by type id: 0 Machine Gun, 1 Gatling, 2 Hammer, 3 Mortar, 4 Rocket, 5 Crystal, 6 Frost Gatling, 7 Thunder Hammer,
	// 8 Tesla, 9 Blue Rockets, 10 Flamer, 11 Gauss, 12 Plasma, 13 Laser
	static Transform TurretObject(Transform parent, int id, int level)
	{
		// All 42 objects share one position, the same as the switch effect, face 180 degrees about
		// y and start inactive.
		GameObject go = Go(string.Format("Turret{0}_{1}", id, level), parent, 38.75f, 3f, 21f);
		go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		go.SetActive(false);
		go.AddComponent<Animator>().AddState("Idle", 1f);
		Transform rotate = Go("RotatePart", go.transform, 0f, 0.5f, 0f).transform;
		Transform spawn = Go("SpawnPoint", rotate, 0f, 0f, 1.5f).transform;
		// The fire animator is on Model under RotatePart; Hammer, Tesla and the three beam turrets
		// never get it assigned.
		Animator fire = Go("Model", rotate).AddComponent<Animator>();
		fire.AddState("Idle", 1f);
		fire.AddState("Fire", 0.3f);
		string shot = "Bullet";
		Turret t;
		switch (id)
		{
			// Pairs 0/5, 1/6 and 2/7 share a class and shot; only the TurretVital type set below
			// tells them apart.
			case 0:
			case 5:
				t = go.AddComponent<Machinegun>();
				((Machinegun)t).FireAnim = fire;
				break;
			case 1:
			case 6:
				Gatling g = go.AddComponent<Gatling>();
				g.FireAnim = fire;
				g.SpawnEffectPoints = Points(rotate, "Barrel", 2);
				t = g;
				break;
			case 2:
			case 7:
				t = go.AddComponent<Hammer>();
				shot = "HammerBolt";
				break;
			case 3:
				Mortar mortar = go.AddComponent<Mortar>();
				mortar.FireAnim = fire;
				// Mortar's arc (apex a quarter of MaxHeight) lands on the tapped point with this GroundY for a 3.5 high muzzle
				mortar.GroundY = 2.2f;
				t = mortar;
				shot = "Shell";
				break;
			case 4:
				Rocket1 r1 = go.AddComponent<Rocket1>();
				r1.FireAnim = fire;
				r1.SpawnPoints = Points(rotate, "Tube", 4);
				t = r1;
				shot = "Rocket";
				break;
			case 8:
				t = go.AddComponent<Tesla>();
				shot = "TeslaBolt";
				break;
			case 9:
				Rocket2 r2 = go.AddComponent<Rocket2>();
				r2.FireAnim = fire;
				r2.SpawnPoints = Points(rotate, "Tube", 4);
				r2.ProjectileIndicator = Points(go.transform, "Indicator", 4);
				foreach (Transform i in r2.ProjectileIndicator)
					i.gameObject.SetActive(false);
				t = r2;
				shot = "Missile";
				break;
			case 10:
				t = go.AddComponent<FireTurret>();
				((FireTurret)t).FireAnim = fire;
				shot = "Fireball";
				break;
			case 11:
				Gauss gs = go.AddComponent<Gauss>();
				gs.Open = Sound("BeamOpen");
				gs.Loop = Sound("BeamLoop", true);
				gs.Close = Sound("BeamClose");
				t = gs;
				shot = "GaussBeam";
				break;
			case 12:
				Plasma p = go.AddComponent<Plasma>();
				p.Open = Sound("BeamOpen");
				p.Loop = Sound("BeamLoop", true);
				p.Close = Sound("BeamClose");
				t = p;
				shot = "PlasmaBeam";
				break;
			default:
				Laser l = go.AddComponent<Laser>();
				l.Open = Sound("BeamOpen");
				l.Loop = Sound("BeamLoop", true);
				l.Close = Sound("BeamClose");
				// Level 1 has one centred laser point; levels 2 and 3 have two, at x -0.3 and
				// +0.3.
				l.SpawnPoint1 = Go("SpawnPoint1", rotate, level == 1 ? 0f : -0.3f, 0f, 1.5f).transform;
				if (level > 1)
					l.SpawnPoint2 = Go("SpawnPoint2", rotate, 0.3f, 0f, 1.5f).transform;
				t = l;
				shot = "LaserBeam";
				break;
		}
		t.RotatePart = rotate;
		t.SpawnPoint = spawn;
		// Effect and sound names derive from the shot: the mortar's Shell gives MuzzleShell,
		// HitShell and FireShell.
		t.Projectile = Shot(shot);
		t.SpawnEffect = Effect("Muzzle" + shot, 0.5f).transform;
		t.HitEffectGround = Effect("Hit" + shot, 0.5f).transform;
		t.SpawnAudio = Sound("Fire" + shot);
		t.HitAudio = Sound("Hit" + shot);
		TurretVital vital = go.AddComponent<TurretVital>();
		vital.Type = (TurretType)id;
		vital.Level = level;
		return go.transform;
	}

	static Transform[] Points(Transform parent, string name, int count)
	{
		var points = new Transform[count];
		// Evenly spread around the centre, 0.4 apart and 1.2 ahead: four points give x -0.6, -0.2,
		// 0.2, 0.6; two give -0.2, 0.2.
		for (int i = 0; i < count; i++)
			points[i] = Go(name + i, parent, (i - (count - 1) / 2f) * 0.4f, 0f, 1.2f).transform;
		return points;
	}

	// projectile prefabs: a solid sphere with a rigidbody (it meets the trigger bodies of enemies and ground, not zones nor other shots), or a beam
	static Transform Shot(string name)
	{
		Transform t;
		// A cached name returns the existing prefab, so Machinegun and Gatling share one Bullet
		// while each beam type keeps its own.
		if (shots.TryGetValue(name, out t))
			return t;
		GameObject go = new GameObject(name);
		// GaussBeam, PlasmaBeam and LaserBeam come here: no collider of their own, an Enemy/Ground
		// mask and a length capped at 40.
		if (name.EndsWith("Beam"))
		{
			Go("Line", go.transform).AddComponent<LineRenderer>();
			Beam beam = go.AddComponent<Beam>();
			beam.layerMask = LayerMask.GetMask("Enemy", "Ground");
			beam.BeamFrames = new Texture[0];
			beam.MaxBeamLength = 40f;
			beam.rayImpact = Go("Impact", go.transform).transform;
			beam.rayMuzzle = Go("Muzzle", go.transform).transform;
		}
		else if (name == "TeslaBolt")
		{
			OneShotBeam bolt = go.AddComponent<OneShotBeam>();
			bolt.Speed = 40f;
			bolt.BeamFrames = new Texture[0];
			bolt.rayImpact = Go("Impact", go.transform).transform;
			bolt.HitCheck = go.AddComponent<SphereCollider>();
			bolt.HitCheck.radius = 0.5f;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<TurretProjectile>();
		}
		else
		{
			SphereCollider ball = go.AddComponent<SphereCollider>();
			ball.radius = 0.25f;
			// Only Shell and Rocket fall under gravity; Missile alone also gets TrackTarget.
			go.AddComponent<Rigidbody>().useGravity = name == "Shell" || name == "Rocket";
			go.AddComponent<TurretProjectile>();
			if (name == "Missile")
				go.AddComponent<TrackTarget>();
		}
		return shots[name] = Prefab(go.transform);
	}
}
