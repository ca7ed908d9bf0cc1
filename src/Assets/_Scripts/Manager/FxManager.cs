/*
 * Spawns visual effects from the pool registered under PoolConst.FX, through static methods that
 * forward to the single scene instance set in Awake. The timed spawns start a ScheduleDespawn
 * coroutine on that instance, which waits the given number of seconds and then hands the effect to
 * Despawn. The untimed spawns leave despawning to the caller. Every static method does nothing, or
 * returns null, when no instance exists.
 */
using UnityEngine;
using System.Collections;

public class FxManager : MonoBehaviour
{
	private static FxManager instance;

	public static FxManager Instance { get { return instance; } }

	public Transform CoinCollect;
	public ParticleSystem FlashEffect;

	private PathologicalGames.SpawnPool fxPool;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// Spawn calls need this Start to have run first, because fxPool stays null until then.
		fxPool = PathologicalGames.PoolManager.Pools[PoolConst.FX];
	}

	public static void SpawnCoinCollect(int emition, Vector3 position)
	{
		if (instance == null)
			return;

		// Spawns the prefab with its own rotation, emits the requested number of particles on the
		// spawned system, and returns it to the pool after 2.5 seconds.
		Transform fx = instance.fxPool.Spawn(instance.CoinCollect, position, instance.CoinCollect.transform.rotation);
		if (fx == null)
			return;

		fx.GetComponent<ParticleSystem>().Emit(emition);
		instance.StartCoroutine(instance.ScheduleDespawn(fx, 2.5f));
	}

	public static void SpawnUIFx(Transform prefab, Transform parent, float duration)
	{
		if (instance == null)
			return;

		Transform fx = instance.fxPool.Spawn(prefab, parent.position, Quaternion.identity, parent);
		if (fx == null)
			return;
		// Keeps the x and y the pool gave it under the parent and sets only the local z to -175.
		fx.localPosition = new Vector3(fx.localPosition.x, fx.localPosition.y, -175);

		instance.StartCoroutine(instance.ScheduleDespawn(fx, duration));
	}

	public static Transform SpawnFx(Transform prefab, Vector3 position, Quaternion rot, float duration)
	{
		if (instance == null)
			return null;

		Transform fx = instance.fxPool.Spawn(prefab, position, rot);
		if (fx == null)
			return null;

		instance.StartCoroutine(instance.ScheduleDespawn(fx, duration));
		return fx;
	}

	public static Transform SpawnFx(Transform prefab, Vector3 position, Quaternion rot)
	{
		if (instance == null)
			return null;

		return instance.fxPool.Spawn(prefab, position, rot);
	}

	public static void SpawnFx(ParticleSystem prefab, Vector3 pos, Quaternion rot)
	{
		if (instance == null)
			return;

		if (prefab == null)
			return;

		instance.fxPool.Spawn(prefab, pos, rot);
	}

	public static void Despawn(Transform tr)
	{
		if (instance == null)
			return;

		// Transforms the pool no longer tracks are skipped, so a manual Despawn followed by the
		// scheduled one does nothing the second time.
		if (!instance.fxPool.IsSpawned(tr))
			return;

		instance.fxPool.Despawn(tr, instance.fxPool.transform);
	}

	IEnumerator ScheduleDespawn(Transform fx, float duration)
	{
		yield return new WaitForSeconds(duration);
		Despawn(fx);
	}

	public static void SpawnFlashEffect(Vector3 pos)
	{		
		if (instance == null)
			return;

		instance.fxPool.Spawn(instance.FlashEffect, pos, Quaternion.identity);
	}
}
