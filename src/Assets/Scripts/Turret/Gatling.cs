/*
 * Touch-driven machine-gun turret. While the game is playing and isAttacking is false, a held
 * touch ray-casts from the main camera. The turret then aims at an enemy's collider-bounds center
 * or at the hit point, plays the fire animation and shoots one straight projectile along
 * SpawnPoint.forward. Releasing the touch clears the Fire animator bool.
 */
using UnityEngine;

public class Gatling : Turret 
{
	public Animator FireAnim;
	public Transform[] SpawnEffectPoints;

	protected override void Update()
	{
		if(!GameManager.IsGamePlaying())
		{
			return;
		}
		
		if(isAttacking)
		{
			return;
		}
		
		Vector3 point;
		if(InputManager.GetTouchPosition(out point))
		{
			Ray ray = Camera.main.ScreenPointToRay(point);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 100f, TurretManager.Instance.HitMask))
			{
				var ec = hit.collider.gameObject.GetComponent<EnemyController>();
				if(ec != null)
				{
					// The bounds center aims at the enemy's body rather than the surface point the
					// ray touched.
					Fire(hit.collider.bounds.center);
				}
				else
				{
					Fire(hit.point);
				}
			}
		}
		else
		{
			if(FireAnim.GetCurrentAnimatorStateInfo(0).IsName("Fire"))
			{
				FireAnim.SetBool("Fire", false);
			}
		}
	}

	protected override void Fire(Vector3 point)
	{
		OnBeginFire();
		this.Rotate(point);
		
		FireAnim.SetBool("Fire", true);
		
		SpawnProjectile(point);
	}

	void SpawnProjectile(Vector3 point)
	{
		// Muzzle effects play at every effect point, but only one projectile is spawned.
		for(int i = 0; i < SpawnEffectPoints.Length; i++)
		{
			SpawnSpawnEffect(point, SpawnEffectPoints[i]);	
		}

		SpawnOneProjectile();

		AudioManager.SpawnFx(SpawnAudio);
	}
	
	void SpawnOneProjectile()
	{
		var veclocity = SpawnPoint.forward * vital.ProjectileVelocity;
		var proj = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity);
		if(proj == null)
		{
			return;
		}

		proj.position = SpawnPoint.position;
		proj.rotation = Quaternion.LookRotation(SpawnPoint.forward);
		proj.GetComponent<TurretProjectile>().SetOnHit(OnHit);
		proj.GetComponent<Rigidbody>().velocity = veclocity;
	}

	void OnHit(TurretProjectile proj, bool ground, EnemyController ec)
	{
		var orgPos = proj.transform.position;
		if(ground)
		{
			SpawnHitGroundEffect(orgPos, Quaternion.identity);
		}
		else
		{
			if(ec != null)
			{
				// Enemy hits pass a random 50% flag to OnHit and apply knockback; ground hits only
				// spawn an effect.
				ec.OnHit(vital, UnityEngine.Random.Range(0f, 1f) < 0.5f);
				ec.KnockBack(vital.KnockbackDistance);
			}
		}

		TurretManager.DespawnProjectile(proj.transform);
	}
}
