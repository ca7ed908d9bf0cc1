/*
 * Fires single projectiles straight at the clamped aim point. A hit spawns an impact effect at a
 * fixed height of 0.65, damages the enemy and may stun it. Its OnBeginFire sets isAttacking and
 * restarts the ResetAttack and ResetAnim coroutines.
 */
using UnityEngine;

public class Hammer : Turret
{
	protected override void OnBeginFire()
	{
		isAttacking = true;
		
		// Stopping before starting keeps one coroutine per name running, so each shot restarts the
		// timer.
		StopCoroutine("ResetAttack");
		StartCoroutine("ResetAttack");
		
		StopCoroutine("ResetAnim");
		StartCoroutine("ResetAnim");
	}

	protected override void Fire(Vector3 point)
	{
		OnBeginFire();
		
		SpawnProjectile(point);
	}

	void SpawnProjectile(Vector3 point)
	{
		Vector3 newTarget = ClampFirePoint(point);
		Vector3 currentVelocity = (newTarget - SpawnPoint.position).normalized * vital.ProjectileVelocity;

		var proj = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
		if(proj == null)
		{
			return;
		}

		proj.GetComponent<TurretProjectile>().enabled = true;
		proj.GetComponent<TurretProjectile>().SetOnHit(OnHit);
		
		proj.GetComponent<Rigidbody>().velocity = currentVelocity;

		AudioManager.SpawnFx(SpawnAudio);
	}

	void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
	{
		var orgPos = new Vector3(proj.transform.position.x, 0.65f, proj.transform.position.z);
		SpawnHitGroundEffect(orgPos, Quaternion.identity);
		if(ec != null)
		{
			ec.OnHit(vital, true);
			StunEnemy(ec);
		}

		TurretManager.DespawnProjectile(proj.transform);
	}

	void StunEnemy(EnemyController ec)
	{
		// ShockRate is the stun chance: with 0.3, rolls of 0.3 or below stun, about 30% of hits.
		// An existing Stun is not refreshed.
		if(UnityEngine.Random.Range(0f, 1f) > vital.ShockRate)
		{
			return;
		}

		var sn = ec.GetComponent<Stun>();
		if(sn == null)
		{
			ec.gameObject.AddComponent<Stun>().DelayBuff(vital.ShockDuration);
		}
	}
}
