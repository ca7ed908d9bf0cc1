/*
 * Holds a turret's combat stats. In Start it looks up the TurretData row for its Type and Level
 * and copies it over the inspector defaults, so anything read before Start sees the defaults.
 */
using UnityEngine;

public class TurretVital : MonoBehaviour {
	private TurretData data;
	public float ProjectileVelocity = 20f;

	public TurretType Type;
	public int Level = 1;
	public float PhysicAtk = 50f;
	public float MagicAtk = 50f;
	public float RealAtk = 50f;
	public float AttackInterval = 1f;

	#region Special attribute.
	//Common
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
	//specific
	public float DamagePer01;
	public float CriticalRate;
	public float CriticalDamage;
	public float DamagePercentagePer01;
	#endregion

	private void Start() {
		data = TurretData.GetDataByTypeAndLevel(Type, Level);
		SetVital();
	}

	private void SetVital() {
		PhysicAtk = data.PhysicAtk;
		MagicAtk = data.MagicAtk;
		RealAtk = data.RealAtk;
		ProjectileVelocity = data.ProjectileVelocity;
		AttackInterval = data.AttackInterval;

		ContinueDamagePercentage = data.ContinueDamagePercentage;
		ContinueDamageDuration = data.ContinueDamageDuration;
		SpeedDown = data.SpeedDown;
		SpeedDownDuration = data.SpeedDownDuration;
		KnockbackDistance = data.KnockbackDistance;
		DefDown = data.DefDown;
		DefDownDuration = data.DefDownDuration;
		DoubleShootRate = data.DoubleShootRate;
		StraightHitLength = data.StraightHitLength;
		ExplosionRadius = data.ExplosionRadius;
		ShockRate = data.ShockRate;
		ShockDuration = data.ShockDuration;
		MaxAffectEnemies = data.MaxAffectEnemies;

		// RealAtk is split into tenths: RealAtk 50 deals 5 per 0.1-second tick, 50 per second.
		DamagePer01 = data.RealAtk / 10f; //Deal damage every 0.1.
		CriticalRate = data.CriticalRate;
		CriticalDamage = data.CriticalDamage;
		// The fraction of the target removed per 0.1-second tick. For example, KillTime 2 gives
		// 2/0.1 = 20 ticks, so 0.05 per tick.
		DamagePercentagePer01 = 1f / (data.KillTime / 0.1f); //The target will be killed exactly at that time.
	}
}
