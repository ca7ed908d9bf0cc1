/*
 * Draws a continuous beam along this object's forward axis with every child LineRenderer. Each
 * Update it ray-casts up to MaxBeamLength against layerMask, stretches the lines to the hit or to
 * full length, places the impact and muzzle transforms, and rescales the texture to match. The
 * texture is animated either as a timer-driven flipbook over BeamFrames or as a UV scroll. Every
 * hit goes to the onHit callback. With seperateDamage set, the beam also tracks the struck enemy
 * in currentEc and runs its own Damage coroutine, which a miss stops and a new target restarts.
 */
using UnityEngine;
using System;
using System.Collections;

public class Beam : MonoBehaviour 
{
	public LayerMask layerMask;
	public Texture[] BeamFrames;
	public float FrameStep = 0.1f;
	public float beamScale	= 1.0f;
	public float MaxBeamLength = 10.0f;
	public bool AnimateUV = false;
	public float UVTime	= 1.0f;
	public Transform rayImpact;
	public Transform rayMuzzle;
	
	LineRenderer[] lineRenderers;
	RaycastHit hitPoint;
	int frameNo;
	int FrameTimerID;
	float beamLength;
	float initialBeamOffset;

	public Action<RaycastHit> onHit;
	public bool seperateDamage = false;
	public TurretVital vital;
	public EnemyController currentEc;

	void Awake()
	{
		lineRenderers = this.GetComponentsInChildren<LineRenderer>();
		if(!AnimateUV && BeamFrames.Length > 0)
		{
			foreach(var lr in lineRenderers)
			{
				lr.material.mainTexture = BeamFrames[0];
			}
		}
		// Random start offset so beams spawned together do not scroll their UVs in step.
		initialBeamOffset = UnityEngine.Random.Range(0f, 5f);
	}
	
	void OnSpawned()
	{
		if(BeamFrames.Length > 1)
		{
			Animate();
		}
		currentEc = null;
	}
	
	void OnDespawned()
	{
		frameNo = 0;
		if(FrameTimerID != -1)
		{
			F3DTime.time.RemoveTimer(FrameTimerID);
			FrameTimerID = -1;
		}

		currentEc = null;
	}

	void Raycast()
	{
		hitPoint = new RaycastHit();
		Ray ray = new Ray(this.transform.position, this.transform.forward);
		// Texture repeats follow the beam length: MaxBeamLength 10 and beamScale 1 give 10 * 0.1 =
		// 1 repeat, and a hit at distance 4 later gives 0.4.
		float beamLocalScale = MaxBeamLength * (beamScale / 10);
		if(Physics.Raycast(ray, out hitPoint, MaxBeamLength, layerMask))
		{
			beamLength = Vector3.Distance(this.transform.position, hitPoint.point);
			foreach(var lr in lineRenderers)
			{
				lr.SetPosition(1, new Vector3(0, 0, beamLength));
			}
			beamLocalScale = beamLength * (beamScale / 10);
			if(rayImpact)
			{
				// The impact marker sits half a unit back from the hit point along the beam.
				rayImpact.position = hitPoint.point - transform.forward * 0.5f;
			}

			if(seperateDamage)
			{
				// Internal damage tracking runs before the external callback, so both see the same
				// hit each frame.
				OnHit(hitPoint);
			}

			if(onHit != null)
			{
				onHit(hitPoint);
			}
		}
		else		//You hit nothing. Show a full beam
		{
			beamLength = MaxBeamLength;
			foreach(var lr in lineRenderers)
			{
				lr.SetPosition(1, new Vector3(0, 0, beamLength));
			}
			if(rayImpact)
			{
				rayImpact.position = transform.position + transform.forward * beamLength;
			}
			// A miss drops the tracked enemy and ends its damage ticks.
			currentEc = null;
			StopCoroutine("Damage");
		}
		if(rayMuzzle)
		{
			rayMuzzle.position = transform.position + transform.forward * 0.1f;
		}
		foreach(var lr in lineRenderers)
		{
			lr.material.SetTextureScale("_MainTex", new Vector2(beamLocalScale, 1));
		}
	}

	void OnFrameStep()
	{
		foreach(var lr in lineRenderers)
		{
			lr.material.mainTexture = BeamFrames[frameNo];
		}
		frameNo++;
		
		if (frameNo == BeamFrames.Length)
		{
			frameNo = 0;
		}
	}

	void Animate()
	{
		if(BeamFrames.Length > 1)
		{
			frameNo = 0;
			foreach(var lr in lineRenderers)
			{
				lr.material.mainTexture = BeamFrames[frameNo];
			}
			FrameTimerID = F3DTime.time.AddTimer(FrameStep, BeamFrames.Length - 1, OnFrameStep);
			// Frame 0 is already shown, so the first timer tick shows frame 1.
			frameNo = 1;
		}
	}

	void Update()
	{
		if (AnimateUV)
		{
			foreach(var lr in lineRenderers)
			{
				lr.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0));
			}
		}
		Raycast();
	}

	void OnHit(RaycastHit hit)
	{
		var ec 	= hit.collider.gameObject.GetComponent<EnemyController>();
		// Damage restarts only when the target changes; hitting the same enemy again leaves the
		// running coroutine alone, and a hit on a non-enemy collider stops it.
		if((currentEc == null && ec != null) || 
			(currentEc != null && ec != null && currentEc != ec))
		{
				currentEc = ec;
				StopCoroutine("Damage");
				StartCoroutine("Damage");
		}
		else if(currentEc != null && ec == null)
		{
			currentEc = null;
			StopCoroutine("Damage");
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
				// With 0.1 s ticks the effect shows at about time 0, 0.4 and 0.7, then time
				// reaches 1 and the schedule resets, giving roughly three shown ticks per second.
				nextShowEffecTime += 1f / 3f;

				show = true;
			}

			// Critical ticks deal DamagePer01 * CriticalDamage and always show the effect.
			if(UnityEngine.Random.Range(0f, 1f) < vital.CriticalRate)
			{
				currentEc.OnHitPer01(vital.DamagePer01 * vital.CriticalDamage, true, true);
			}
			else
			{
				currentEc.OnHitPer01(vital.DamagePer01, show, false);
			}

			yield return new WaitForSeconds(0.1f);

			// Rechecked after the wait because a miss may have cleared currentEc in the meantime.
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
