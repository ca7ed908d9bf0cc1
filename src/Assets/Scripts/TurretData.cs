/// <summary>
/// Holds one turret level's combat stats and reads them, plus cost, name, description and unlock
/// chapter, from the "turrets" table through DatabaseManager. Every record is keyed "&lt;type
/// number&gt;_&lt;level&gt;", so MachineGun level 2 reads id "0_2". Each lookup goes straight to
/// the database and builds a fresh object. DatabaseManager must have loaded its tables in its Awake
/// before any call, and a type-level pair absent from the table throws a KeyNotFoundException there
/// rather than giving defaults.
/// </summary>
public class TurretData
{
	public const string TURRETS = "turrets";

	public float PhysicAtk;
	public float MagicAtk;
	public float RealAtk;
	public float ProjectileVelocity;
	public float AttackInterval;
	public float ContinueDamagePercentage;
	public float ContinueDamageDuration;
	public float SpeedDown;
	public float SpeedDownDuration;
	public float KnockbackDistance;
	public float DefDown;
	public float DefDownDuration;
	public float DoubleShootRate;
	public float StraightHitLength;
	public float ExplosionRadius;
	public float ShockRate;
	public float ShockDuration;
	public int MaxAffectEnemies;
	public float CriticalRate;
	public float CriticalDamage;
	//seconds a Plasma beam takes to kill any enemy
	public float KillTime;

	static string Id(TurretType type, int level)
	{
		// The enum's numeric value, not its name, forms the key: Plasma at level 3 gives "12_3".
		return string.Format("{0}_{1}", (int)type, level);
	}

	static float Float(string id, string field)
	{
		return DatabaseManager.Instance.GetFloat(TURRETS, id, field);
	}

	public static TurretData GetDataByTypeAndLevel(TurretType type, int level)
	{
		string id = Id(type, level);
		// Nothing is cached: every call makes one table lookup per field and returns a new object.
		return new TurretData()
		{
			PhysicAtk = Float(id, "PhysicAtk"),
			MagicAtk = Float(id, "MagicAtk"),
			RealAtk = Float(id, "RealAtk"),
			ProjectileVelocity = Float(id, "ProjectileVelocity"),
			AttackInterval = Float(id, "AttackInterval"),
			ContinueDamagePercentage = Float(id, "ContinueDamagePercentage"),
			ContinueDamageDuration = Float(id, "ContinueDamageDuration"),
			SpeedDown = Float(id, "SpeedDown"),
			SpeedDownDuration = Float(id, "SpeedDownDuration"),
			KnockbackDistance = Float(id, "KnockbackDistance"),
			DefDown = Float(id, "DefDown"),
			DefDownDuration = Float(id, "DefDownDuration"),
			DoubleShootRate = Float(id, "DoubleShootRate"),
			StraightHitLength = Float(id, "StraightHitLength"),
			ExplosionRadius = Float(id, "ExplosionRadius"),
			ShockRate = Float(id, "ShockRate"),
			ShockDuration = Float(id, "ShockDuration"),
			MaxAffectEnemies = DatabaseManager.Instance.GetInt(TURRETS, id, "MaxAffectEnemies"),
			CriticalRate = Float(id, "CriticalRate"),
			CriticalDamage = Float(id, "CriticalDamage"),
			KillTime = Float(id, "KillTime"),
		};
	}

	public static int GetCost(TurretType type, int level)
	{
		// Cost is stored as an integer, so it is read with GetInt rather than the float helper.
		return DatabaseManager.Instance.GetInt(TURRETS, Id(type, level), "Cost");
	}

	public static string GetName(TurretType type, int level)
	{
		return DatabaseManager.Instance.GetString(TURRETS, Id(type, level), "Name");
	}

	public static string GetDesc(TurretType type, int level)
	{
		return DatabaseManager.Instance.GetString(TURRETS, Id(type, level), "Desc");
	}

	//the level (chapter) from which this turret level can be bought
	public static int GetUnlockChapter(TurretType type, int level)
	{
		return DatabaseManager.Instance.GetInt(TURRETS, Id(type, level), "UnlockChapter");
	}
}
