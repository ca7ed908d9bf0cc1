/*
 * Continuous beam turret. While a touch is held, one Beam is spawned as a child of SpawnPoint and
 * kept alive, and the turret turns toward the aim point. The beam's hit reports drive target
 * tracking: a new or lost target restarts or stops the Damage coroutine. Every 0.1 s that
 * coroutine damages currentEc and adds a SpeedDown slow if none is present. Releasing the touch or
 * leaving play despawns the beam, resets rotation and replaces the loop sound with the close
 * sound.
 */
using UnityEngine;
using System.Collections;

public class Gauss : Turret 
{
	public AudioSource Open;
	public AudioSource Loop;
	public AudioSource Close;

	/// <summary>
	/// The looping sound instance returned when the beam starts, kept so EndFire can despawn it.
	/// </summary>
	AudioSource loop;
	Transform beam;
	EnemyController currentEc;
	/// <summary>
	/// Set on a target change so the next Fire snaps straight to the aim instead of slerping.
	/// </summary>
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
		if(beam == null)
			return;

		TurretManager.DespawnProjectile(beam);
		beam = null;
		// Clearing currentEc makes a running Damage coroutine exit at its next null check.
		currentEc = null;

		RotatePart.rotation = Quaternion.Euler(0f, 180f, 0f);	

		AudioManager.SpawnFx(Close);
		AudioManager.Despawn(loop);
	}
	
	protected override void Fire(Vector3 point)
	{
		Vector3 dest 						= ClampFirePoint(point);

		Quaternion newRotation		= Quaternion.LookRotation((dest - rotatePointPos).normalized);
		// The first frame of firing also starts the open and loop sounds.
		if(beam == null || nextFrameSnap)
		{
			if(beam == null)
			{
				AudioManager.SpawnFx(Open);
				loop = AudioManager.SpawnFx(Loop);
			}
			RotatePart.rotation = newRotation;
			nextFrameSnap = false;
		}
		else
		{
			// Eases toward the aim: at 60 fps the turret covers about 5/60, roughly 8%, of the
			// remaining angle each frame.
			RotatePart.rotation = Quaternion.Slerp(RotatePart.rotation, newRotation, Time.deltaTime * 5);
		}

		SpawnLaser();
	}

	void SpawnLaser()
	{
		if(beam != null)
			return;

		beam = TurretManager.SpawnProjectile(Projectile, SpawnPoint.position, Quaternion.identity,
		                                     SpawnPoint);
		if(beam == null)
		{
			return;
		}
		beam.localRotation = Quaternion.identity;
		// Damage for this beam comes from this turret's own Damage coroutine, driven through
		// onHit.
		beam.GetComponent<Beam>().onHit = OnHit;
	}

	void OnHit(RaycastHit hit)
	{
		var ec 	= hit.collider.gameObject.GetComponent<EnemyController>();
		if((currentEc == null && ec != null) || 
			(currentEc != null && ec != null && currentEc != ec))
		{
				currentEc = ec;
				StopCoroutine("Damage");
				StartCoroutine("Damage");

				nextFrameSnap = true;
		}
		else if(currentEc != null && ec == null)
		{
			currentEc = null;
			StopCoroutine("Damage");

			nextFrameSnap = true;
		}
	}


	IEnumerator Damage()
	{
		if(currentEc == null )
			yield break;

		float time = 0;
		float nextShowEffecTime = -0.001f;
		currentEc.JustShowDamageEffect();

		while(true)
		{
			if(currentEc == null)
				break;

			var show = false;
			if(time >= nextShowEffecTime)
			{
				nextShowEffecTime += 1f / 3f;

				show = true;
			}

			currentEc.OnHitPer01(vital.DamagePer01, show, false);
			var sd = currentEc.GetComponent<SpeedDown>();
			// SpeedDown is added only when absent, so an active slow is not refreshed.
			if(sd == null)
			{
				currentEc.gameObject.AddComponent<SpeedDown>().DelayBuff(vital.SpeedDown, vital.SpeedDownDuration);
			}

			yield return new WaitForSeconds(0.1f);

			if(currentEc == null)
				break;

			time += 0.1f;
			if(time >= 1f)
			{
				time = 0;
				nextShowEffecTime = -0.001f;
				currentEc.JustShowDamageEffect();
			}
		}
	}
}
