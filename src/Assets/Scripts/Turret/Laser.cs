/*
 * Twin-beam variant of the continuous beam turret. On first fire it spawns a Beam at SpawnPoint1
 * and, if SpawnPoint2 is set, a second Beam at SpawnPoint2, each parented to its spawn point. Both
 * beams get vital and seperateDamage, so each deals its own damage. The turret's OnHit only tracks
 * target changes so rotation snaps on the next Fire. Releasing the touch or leaving play despawns
 * both beams, resets rotation and plays the close sound.
 */
using UnityEngine;

public class Laser : Turret
{
	public AudioSource Open;
	public AudioSource Loop;
	public AudioSource Close;

	public Transform SpawnPoint1;
	public Transform SpawnPoint2;

	AudioSource loop;
	Transform beam1;
	Transform beam2;
	EnemyController currentEc;
	bool nextFrameSnap;

	protected override void Update()
	{
		if(!GameManager.IsGamePlaying())
		{
			EndFire();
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
			EndFire();
		}
	}
	
	void EndFire()
	{
		// beam1 marks whether firing is active; beam2 is optional.
		if(beam1 == null)
			return;
		
		TurretManager.DespawnProjectile(beam1);

		if(beam2 != null)
		{
			TurretManager.DespawnProjectile(beam2);
		}

		beam1 = null;
		beam2 = null;
		currentEc = null;
		
		RotatePart.rotation = Quaternion.Euler(0f, 180f, 0f);	
		
		AudioManager.SpawnFx(Close);
		AudioManager.Despawn(loop);
	}
	
	protected override void Fire(Vector3 point)
	{
		Vector3 dest 						= ClampFirePoint(point);
		
		Quaternion newRotation		= Quaternion.LookRotation((dest - rotatePointPos).normalized);
		// Snaps when firing starts or after a target change; otherwise slerps at Time.deltaTime *
		// 5.
		if(beam1 == null || nextFrameSnap)
		{
			if(beam1 == null)
			{
				AudioManager.SpawnFx(Open);
				loop = AudioManager.SpawnFx(Loop);
			}
			RotatePart.rotation = newRotation;
			nextFrameSnap = false;
		}
		else
		{
			RotatePart.rotation = Quaternion.Slerp(RotatePart.rotation, newRotation, Time.deltaTime * 5);
		}
		
		SpawnLaser();
	}
	
	void SpawnLaser()
	{
		if(beam1 != null)
			return;
		
		beam1 = TurretManager.SpawnProjectile(Projectile, SpawnPoint1.position, Quaternion.identity,
		                                     SpawnPoint1);
		if(beam1 == null)
		{
			return;
		}
		beam1.localRotation = Quaternion.identity;
		beam1.GetComponent<Beam>().onHit 		= OnHit;
		beam1.GetComponent<Beam>().vital 		= vital;
		// Hands damage to the beam itself, so this turret runs no Damage coroutine.
		beam1.GetComponent<Beam>().seperateDamage = true;

		// Without a second spawn point the laser stays single-beamed.
		if(SpawnPoint2 == null)
		{
			return;
		}

		beam2 = TurretManager.SpawnProjectile(Projectile, SpawnPoint2.position, Quaternion.identity,
		                                     SpawnPoint2);
		if(beam2 == null)
		{
			return;
		}
		beam2.localRotation = Quaternion.identity;
		beam2.GetComponent<Beam>().onHit = OnHit;
		beam2.GetComponent<Beam>().vital = vital;
		beam2.GetComponent<Beam>().seperateDamage = true;
	}
	
	void OnHit(RaycastHit hit)
	{
		var ec 	= hit.collider.gameObject.GetComponent<EnemyController>();
		// Both beams call this same handler, so a hit from either one can change currentEc and set
		// a snap.
		if((currentEc == null && ec != null) || 
		   (currentEc != null && ec != null && currentEc != ec))
		{
			currentEc = ec;
			nextFrameSnap = true;
		}
		else if(currentEc != null && ec == null)
		{
			currentEc = null;
			nextFrameSnap = true;
		}
	}
}
