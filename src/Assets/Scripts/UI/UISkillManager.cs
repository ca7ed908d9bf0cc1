/*
 * Spawns UI effects from the pool registered under PoolConst.UISKILLMANAGER, which is fetched in
 * Start, through a singleton set in Awake. ShowDoubleCoin spawns DoubleCoinEffect at the local
 * origin and despawns it two seconds later. The static calls do nothing while no instance exists.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;

public class UISkillManager : MonoBehaviour {
	private static UISkillManager instance;

	public Transform DoubleCoinEffect;

	private SpawnPool uiSkillPool;
	public static UISkillManager Instance{ get{ return instance; } }

	void Awake()
	{
		instance = this;
	}

	void Start () {
		uiSkillPool = PoolManager.Pools[PoolConst.UISKILLMANAGER];	
	}


	public static void ShowDoubleCoin()
	{
		if (instance == null) {
			return;
		}
		Transform effect=instance.uiSkillPool.Spawn (instance.DoubleCoinEffect);
		effect.localScale = Vector3.one;
		effect.localPosition = Vector3.zero;
		instance.StartCoroutine (instance.ScheduleDespawn (effect,2.0f));
	}

	public static void DespawnEffect(Transform effect)
	{
		if (instance == null) {
			return;
		}
		// Checking IsSpawned first means that despawning the same effect twice, for example once
		// manually and once on schedule, does nothing the second time.
		if (!instance.uiSkillPool.IsSpawned (effect)) {
			return;
		}
		instance.uiSkillPool.Despawn (effect);
	}


	IEnumerator ScheduleDespawn(Transform effect,float duration)
	{
		yield return new WaitForSeconds (duration);
		DespawnEffect (effect);
	}
}
