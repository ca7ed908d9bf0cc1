/*
 * Draws a beam that grows along local z at Speed units per second from zero, with no raycast. The
 * texture scale, impact marker and HitCheck sphere follow the tip. Optional timers swap flipbook
 * frames, in order or at random, and rebuild a jagged line whose interior vertices jitter on x and
 * y. OnDespawned removes those timers and collapses the line back to zero length.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class OneShotBeam : MonoBehaviour 
{
	public float Speed = 0;
	public SphereCollider HitCheck;
	public Texture[] BeamFrames;
	public float FrameStep = 0.1f;
	public bool RandomizeFrames = false;
	public int Points = 0;
	public float MaxBeamLength = 10.0f;
	public float beamScale	= 1.0f;
	public bool AnimateUV = false;
	public float UVTime	= 1.0f;
	public bool Oscillate = false;
	public float Amplitude = 1.0f;
	public float OscillateTime	= 1.0f;
	public Transform rayImpact;
	public Transform rayMuzzle;
	
	LineRenderer lineRenderer;
	RaycastHit hitPoint;
	int frameNo;
	int FrameTimerID;
	int OscillateTimerID;
	float beamLength;
	float initialBeamOffset;
	
	void Awake()
	{
		lineRenderer = this.GetComponent<LineRenderer>();
		if(!AnimateUV && BeamFrames.Length > 0)
		{
			lineRenderer.material.mainTexture = BeamFrames[0];
		}
		initialBeamOffset = UnityEngine.Random.Range(0f, 5f);
	}
	
	void OnSpawned()
	{
		if(BeamFrames.Length > 1)
		{
			Animate();
		}
		if(Oscillate && Points > 0)
		{
			// The oscillation timer is created only when Points is above zero; its ID is kept so
			// OnDespawned can remove it.
			OscillateTimerID = F3DTime.time.AddTimer(OscillateTime, OnOscillate);
		}
	}
	
	void OnDespawned()
	{
		frameNo = 0;
		if(FrameTimerID != -1)
		{
			F3DTime.time.RemoveTimer(FrameTimerID);
			FrameTimerID = -1;
		}
		if(OscillateTimerID != -1)
		{
			F3DTime.time.RemoveTimer(OscillateTimerID);
			OscillateTimerID = -1;
		}
		// Collapses the beam; OnOscillate then rebuilds it as a two-vertex line of length 0.
		beamLength = 0;
		UpdateLength(0f);
		OnOscillate();
	}

	float GetRandomNoise()
	{
		return UnityEngine.Random.Range(-Amplitude, Amplitude);
	}

	void OnFrameStep()
	{
		if(RandomizeFrames)
		{
			// The random pick covers every frame index, since the int Range excludes its upper
			// bound.
			frameNo = UnityEngine.Random.Range(0, BeamFrames.Length);
		}
		lineRenderer.material.mainTexture = BeamFrames[frameNo];
		frameNo ++;
		
		if (frameNo == BeamFrames.Length)
		{
			frameNo = 0;
		}
	}
	
	void OnOscillate()
	{
		// Vertex count scales at Points per 10 units: beamLength 20 and Points 5 give 10 vertices,
		// while beamLength 3 gives 1, so a straight two-point line is drawn instead.
		int points = (int)(beamLength / 10f * Points);
		if(points < 2)
		{
			lineRenderer.SetVertexCount(2);
			lineRenderer.SetPosition(0, Vector3.zero);
			lineRenderer.SetPosition(1, new Vector3(0, 0, beamLength));
		}
		else
		{
			lineRenderer.SetVertexCount(points);
			for(int x=0; x<points; x++)
			{
				if(x == 0)
				{
					lineRenderer.SetPosition(x, Vector3.zero);
				}
				else if(x == points - 1)
				{
					lineRenderer.SetPosition(x, new Vector3(0, 0, beamLength));
				}
				else
				{
					// Interior vertices are evenly spaced along z and offset by up to Amplitude on
					// x and y; the two ends stay fixed at the muzzle and the tip.
					lineRenderer.SetPosition(x, new Vector3(GetRandomNoise(), 
					                                        GetRandomNoise(),
					                                        beamLength / (points - 1) * x));
				}
			}
		}
	}
	
	void Animate()
	{
			frameNo = 0;
			lineRenderer.material.mainTexture = BeamFrames[frameNo];
			FrameTimerID = F3DTime.time.AddTimer(FrameStep, OnFrameStep);
			frameNo = 1;
	}
	
	void Update()
	{
		if (AnimateUV)
		{
			lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0));
		}

		// Speed 20 lengthens the beam by 20 units per second.
		beamLength += Speed * Time.deltaTime;
		UpdateLength(beamLength);
	}

	void UpdateLength(float length)
	{
		var scale = length * (beamScale/10);
		lineRenderer.material.SetTextureScale("_MainTex", new Vector2(scale, 1));

		if(rayImpact)
		{
			// The impact marker and hit sphere trail the tip by half a unit, in local space.
			rayImpact.localPosition = new Vector3(rayImpact.localPosition.x, rayImpact.localPosition.y, length - 0.5f);
		}

		if(HitCheck != null)
		{
			HitCheck.center = new Vector3(0, 0, length - 0.5f);
		}
	}
}
