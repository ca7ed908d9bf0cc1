/*
 * Static front for the active turret and for pooled projectiles and effects. Turret variants sit
 * in one flat list, three levels per turret id, at index id*3+level-1. Switching hides the
 * previous turret and shows the new one, and an upgrade reuses the switch with the raised level.
 * Spawn helpers draw from three SpawnPools looked up in Start and despawn timed effects through a
 * coroutine on this instance. Every static entry point returns null, -1 or nothing while no
 * instance exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine.UI;

public class TurretManager : MonoBehaviour {
	private static TurretManager instance;
	public static TurretManager Instance { get { return instance; } }

	public List<Transform> TurretTransforms;
	public List<Sprite> TurretSprite;
	public Sprite SelectedSprite;
	public Sprite NormalSprite;
	public Sprite DisableSprite;
	public float SwitchCd = 2f;
	public ParticleSystem SwitchEffect;
	public AudioSource SwitchSound;
	public LayerMask HitMask;

	private Transform currentTurret;
	/// <summary>
	/// -1 until the first SwitchTurret call.
	/// </summary>
	private int currentId = -1;
	protected SpawnPool projectilePool;
	protected SpawnPool hitPool;
	protected SpawnPool spawnEffectPool;

	private void Awake() {
		instance = this;
	}

	private void Start() {
		projectilePool = PoolManager.Pools[PoolConst.PROJECTILE];
		hitPool = PoolManager.Pools[PoolConst.HIT];
		spawnEffectPool = PoolManager.Pools[PoolConst.SPAWNEFFECT];
	}

	static public void SwitchTurret(int id, int level, bool showEffect = false) {
		if (instance == null) {
			return;
		}

		TutorialManager.OnTurretSwitched();

		if (instance.currentTurret != null) {
			instance.currentTurret.gameObject.SetActive(false);
		}

		// For example, id 2 at level 3 gives 2*3+2 = 8. The layout assumes levels 1 to 3; any
		// other level selects a neighbouring turret's entry or falls outside the list.
		int index = id * 3 + (level - 1);
		instance.currentId = id;
		instance.currentTurret = instance.TurretTransforms[index];
		instance.currentTurret.gameObject.SetActive(true);
		DataManager.TurretUsed(id);
		FightPanel.ShowUpgradeBtn();
		if (!showEffect) {
			return;
		}

		AudioManager.SpawnFx(instance.SwitchSound);
		// Deactivating before activating makes the effect object go through enabling again even if
		// it was already active.
		instance.SwitchEffect.gameObject.SetActive(false);
		instance.SwitchEffect.gameObject.SetActive(true);
	}

	static public int GetCurrentTurretId() {
		if (instance == null) {
			return -1;
		}
		return instance.currentId;
	}

	static public Sprite GetSprite(int id, int level) {
		if (instance == null) {
			return null;
		}

		int index = id * 3 + (level - 1);
		return instance.TurretSprite[index];
	}

	static public Transform SpawnSpawnEffect(Transform effect, Vector3 pos, float duration, Vector3 lookAtPoint) {
		if (instance == null) {
			return null;
		}

		var inst = instance.spawnEffectPool.Spawn(effect, pos, Quaternion.identity);
		if (inst == null) {
			return null;
		}

		// The spawn effect is turned to face the aim point.
		inst.LookAt(lookAtPoint);
		instance.StartCoroutine(instance.DespawnEffect(instance.spawnEffectPool, inst, duration));
		return inst;
	}

	static public Transform SpawnProjectile(Transform prefab, Vector3 pos, Quaternion rot) {
		if (instance == null) {
			return null;
		}

		return instance.projectilePool.Spawn(prefab, pos, rot);
	}

	static public Transform SpawnProjectile(Transform prefab, Vector3 pos, Quaternion rot, Transform parent) {
		if (instance == null) {
			return null;
		}

		return instance.projectilePool.Spawn(prefab, pos, rot, parent);
	}

	static public void DespawnProjectile(Transform inst) {
		if (instance == null) {
			return;
		}

		// The pool's own transform is passed as parent, so projectiles spawned under another
		// parent are moved back under the pool.
		instance.projectilePool.Despawn(inst, instance.projectilePool.transform);
	}

	static public void SpawnHitGroundEffect(Transform effect, Vector3 pos, Quaternion rot, float duration, AudioSource audio) {
		if (instance == null) {
			return;
		}

		var inst = instance.hitPool.Spawn(effect, pos, rot);
		if (inst == null) {
			return;
		}

		AudioManager.SpawnFx(audio);
		instance.StartCoroutine(instance.DespawnEffect(instance.hitPool, inst, duration));
	}

	static public void UpgradeCurrentSelectedTurret(int cost) {
		if (instance == null) {
			return;
		}

		// The level is raised before the switch so that GetTurretLevel returns the new level. The
		// cost is charged as a negative AddCoin, with no balance check here.
		DataManager.TurretLevelUp(instance.currentId);
		DataManager.AddCoin(-cost);
		SwitchTurret(instance.currentId, DataManager.GetTurretLevel(instance.currentId), true);
	}

	private IEnumerator DespawnEffect(SpawnPool pool, Transform inst, float duration) {
		yield return new WaitForSeconds(duration);
		// Skips the despawn if the manager or the effect was destroyed during the wait.
		if (instance == null || inst == null) {
			yield break;
		}

		pool.Despawn(inst);
	}
}
