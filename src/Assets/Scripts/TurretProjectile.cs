/*
 * Reports one impact per launch to a callback. SetOnHit arms it, and the first contact with ground
 * or a living enemy calls the callback once. If nothing is touched within two seconds, a ground
 * hit is reported.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TurretProjectile : MonoBehaviour {
	public System.Action<TurretProjectile, bool, EnemyController> onHit;

	private bool isHit;

	public void SetOnHit(System.Action<TurretProjectile, bool, EnemyController> hitCallback) {
		// isHit is reset here, so a pooled projectile can report again after being re-armed.
		isHit = false;
		onHit = hitCallback;
		StartCoroutine("ScheduleHit");
	}

	void OnTriggerEnter(Collider other) {
		if (onHit == null || isHit) {
			return;
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			isHit = true;
			onHit(this, true, null);
			StopCoroutine("ScheduleHit");
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			var ec = other.GetComponent<EnemyController>();
			// Dead enemies are ignored, so the projectile keeps flying through them.
			if (ec == null || ec.IsDead) {
				return;
			}

			isHit = true;
			onHit(this, false, ec);
			StopCoroutine("ScheduleHit");
		}
	}

	IEnumerator ScheduleHit() {
		yield return new WaitForSeconds(2f);
		InvokeOnHit(true);
	}

	public void InvokeOnHit(bool ground) {
		onHit(this, ground, null);
		StopCoroutine("ScheduleHit");
	}
}
