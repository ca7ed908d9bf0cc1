/*
 * Base behaviour for the player's turret. Each frame while the game is playing and no attack
 * cooldown runs, a touch is raycast against TurretManager's HitMask. The hit point, or the centre
 * of an enemy's collider, is passed to Fire, which is empty here. Rotate aims RotatePart at a
 * clamped point, and OnBeginFire starts a cooldown of TurretVital.AttackInterval and pauses the
 * Animator for three seconds; both serve overriding classes.
 */
using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour {
	public Transform Projectile;
	public Transform SpawnEffect;
	public float SpawnEffectDuration = 0.5f;
	public Transform HitEffectGround;
	public float HitEffectGroundDuration = 0.5f;
	public AudioSource SpawnAudio;
	public AudioSource HitAudio;
	
	public Transform SpawnPoint;
	public Transform RotatePart;
	public float RotateSpeed = 10f;
	public bool isAttacking;
	public Animator anim;

	protected TurretVital vital;
	protected bool isFiring;
	/// <summary>
	/// Pivot computed once in Awake from RotatePart's x and z at SpawnPoint's height; it does not
	/// follow later movement.
	/// </summary>
	protected Vector3 rotatePointPos;

	protected virtual void Awake() {
		anim = GetComponent<Animator>();
		vital = GetComponent<TurretVital>();

		if (RotatePart != null && SpawnPoint != null) {
			rotatePointPos = new Vector3(RotatePart.position.x, SpawnPoint.position.y, RotatePart.position.z);
		}
	}

	protected virtual void OnEnable() {
		isAttacking = false;
		// Pending timers are stopped by name so a re-enabled turret starts ready to attack.
		StopCoroutine("ResetAttack");
		StopCoroutine("ResetAnim");
	}

	// Update is called once per frame
	protected virtual void Update () {
		if (!GameManager.IsGamePlaying()) {
			return;
		}
		
		if (isAttacking) {
			return;
		}
		
		Vector3 pos = new Vector3();
		if (InputManager.GetTouchPosition(out pos)) {
			var ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100f, TurretManager.Instance.HitMask)) {
				var ec = hit.collider.gameObject.GetComponent<EnemyController>();
				if (ec != null) {
					Fire(hit.collider.bounds.center);
				}
				else {
					Fire(hit.point);
				}
			}
		}
		else {
			// Releasing the touch clears isFiring, so the next aim snaps instead of easing.
			isFiring = false;
		}
	}

	protected virtual void Rotate(Vector3 point) {
		var clampedPoint = ClampFirePoint(point);
		var rot = Quaternion.LookRotation((clampedPoint - rotatePointPos).normalized);

		// The first frame of a touch snaps to the target. Later frames Slerp by
		// deltaTime*RotateSpeed, e.g. 0.016*10 = 0.16 of the remaining angle per frame.
		if (!isFiring) {
			RotatePart.rotation = rot;
			isFiring = true;
		}
		else {
			RotatePart.rotation = Quaternion.Slerp(RotatePart.rotation, rot, Time.deltaTime * RotateSpeed);	
		}
	}

	protected virtual void Fire(Vector3 point) {

	}

	protected virtual void OnBeginFire() {
		if (anim) {
			anim.enabled = false;
		}
		
		isAttacking = true;
		// Both timers are restarted rather than stacked, so each shot pushes back the end of the
		// cooldown and the animation pause.
		StopCoroutine("ResetAttack");
		StartCoroutine("ResetAttack");
		StopCoroutine("ResetAnim");
		StartCoroutine("ResetAnim");
	}

	protected IEnumerator ResetAttack() {
		yield return new WaitForSeconds(vital.AttackInterval);
		isAttacking = false;
	}

	protected IEnumerator ResetAnim() {
		yield return new WaitForSeconds(3f);
		if (anim) {
			anim.enabled = true;
		}
	}

	protected virtual Vector3 ClampFirePoint(Vector3 hitPoint) {
		// Aim is confined to x 30 to 47.5 and z -3.25 to 18.5, with height kept, e.g. a hit at x
		// 60 is aimed at x 47.5.
		float x = Mathf.Clamp(hitPoint.x, 30f, 47.5f);
		float z = Mathf.Clamp(hitPoint.z, -3.25f, 18.5f);
		return new Vector3(x, hitPoint.y, z);
	}

	protected void SpawnSpawnEffect(Vector3 lookAtPoint, Transform spawnpoint) {
		TurretManager.SpawnSpawnEffect(SpawnEffect, spawnpoint.position, SpawnEffectDuration, lookAtPoint);
	}

	protected void SpawnHitGroundEffect(Vector3 position, Quaternion rot) {
		TurretManager.SpawnHitGroundEffect(HitEffectGround, position, rot, HitEffectGroundDuration, HitAudio);
	}
}
