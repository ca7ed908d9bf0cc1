/*
 * Fires volleys of physics projectiles whose count follows vital.Level: one straight shot, a pair
 * angled 3.5 degrees to either side, or both together as three. A projectile hit spawns an impact
 * effect, deals damage through OnRealHit, poisons the enemy if it is not already poisoned, and
 * returns the projectile. LateUpdate clears the Fire animator bool once the Fire state is entered,
 * so the animation starts once per shot.
 */
using UnityEngine;

public class FireTurret : Turret 
{
	public Animator FireAnim;

	void LateUpdate()
	{
		if(FireAnim.GetCurrentAnimatorStateInfo(0).IsName("Fire"))
		{
			FireAnim.SetBool("Fire", false);
		}
	}

	protected override void Fire(Vector3 point)
	{
		OnBeginFire();

		Vector3 firePoint = ClampFirePoint(point);
		this.Rotate(point);
		SpawnSpawnEffect(firePoint, SpawnPoint);
		
		FireAnim.SetBool("Fire", true);
		
		SpawnProjectile(point);
	}

	void SpawnProjectile(Vector3 point)
	{	
		Vector3 firePoint = ClampFirePoint(point);
		var currentVelocity = SpawnPoint.forward * vital.ProjectileVelocity;

		// Levels other than 1, 2 or 3 spawn nothing.
		if(vital.Level == 1)
		{
			SpawnOneProjectile(firePoint, currentVelocity);
		}

		if(vital.Level == 2)
		{
			SpawnTwoProjectile(firePoint, currentVelocity);
		}

		if(vital.Level == 3)
		{
			SpawnThreePrijectile(firePoint, currentVelocity);
		}
	}

	Transform SpawnOneProjectile(Vector3 endPos, Vector3 veclocity, bool disableSound = false)
	{
		Transform l_transProj	= TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
		if(l_transProj == null)
		{
			return null;
		}

		// LookAt only orients the projectile; its path comes from the velocity set below.
		l_transProj.LookAt(endPos);

		l_transProj.GetComponent<TurretProjectile>().enabled = true;
		l_transProj.GetComponent<TurretProjectile>().SetOnHit(OnHit);
		
		l_transProj.GetComponent<Rigidbody>().velocity = veclocity;
		
		if(!disableSound)
		{
			AudioManager.SpawnFx(SpawnAudio);
		}

		return l_transProj;
	}

	void SpawnTwoProjectile(Vector3 firePoint, Vector3 veclocity, bool disableSound = false)
	{
		var trans = SpawnOneProjectile(firePoint, veclocity, true);
		// Yaws about world up and then re-aims the velocity along the new forward, so the pair
		// leaves 7 degrees apart.
		trans.Rotate(Vector3.up, 3.5f, Space.World);
		trans.GetComponent<Rigidbody>().velocity = trans.forward * vital.ProjectileVelocity;

		trans = SpawnOneProjectile(firePoint, veclocity, true);
		trans.Rotate(Vector3.up, -3.5f, Space.World);
		trans.GetComponent<Rigidbody>().velocity = trans.forward * vital.ProjectileVelocity;

		if(!disableSound)
		{
			AudioManager.SpawnFx(SpawnAudio);
		}
	}

	void SpawnThreePrijectile(Vector3 firePoint, Vector3 veclocity)
	{	
		// Sub-call sounds are disabled so the whole volley plays a single sound.
		SpawnOneProjectile(firePoint, veclocity, true);
		SpawnTwoProjectile(firePoint, veclocity, true);
		AudioManager.SpawnFx(SpawnAudio);
	}

	void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
	{
		// Ground hits place the effect half a unit above the projectile; other hits use a fixed
		// height of 1.5.
		Vector3 orgPos = new Vector3(proj.transform.position.x, ground ? proj.transform.position.y + 0.5f : 1.5f, proj.transform.position.z);
		SpawnHitGroundEffect(orgPos, Quaternion.Euler(0, 180f, 0));
		if(ec != null)
		{
			ec.OnRealHit(vital);
			
			var poi = ec.GetComponent<Poison>();
			// An existing Poison is left untouched, so repeated hits neither stack nor refresh it;
			// the amount is ContinueDamagePercentage * RealAtk over ContinueDamageDuration.
			if(poi == null)
			{
				ec.gameObject.AddComponent<Poison>().DelayBuff(vital.ContinueDamagePercentage * vital.RealAtk, 
				                                               vital.ContinueDamageDuration);
			}
		}
		TurretManager.DespawnProjectile(proj.transform);
	}
}
