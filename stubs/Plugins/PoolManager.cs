// Stand-in for PathologicalGames PoolManager (asset-store plugin): named SpawnPools that reuse despawned instances, sending OnSpawned/OnDespawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;

		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();

		void Awake()
		{
			// An empty poolName is registered as it stands in this stub, whereas PoolManager's
			// SpawnPool falls back to a name taken from its GameObject's name.
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
				PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, Vector3.zero, Quaternion.identity, null);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab, pos, rot, null);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			despawned.RemoveAll(t => t == null);
			Transform inst = despawned.Find(t => prefabOf[t] == prefab);
			if (inst != null)
			{
				despawned.Remove(inst);
			}
			else
			{
				inst = Object.Instantiate(prefab, pos, rot);
				prefabOf[inst] = prefab;
			}
			inst.parent = parent != null ? parent : transform;
			inst.position = pos;
			inst.rotation = rot;
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		// A spawned particle system goes back to the pool once it has stopped playing.
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = Spawn(prefab.transform, pos, rot, null);
			ParticleSystem emitter = inst.GetComponent<ParticleSystem>();
			StartCoroutine(DespawnWhenDone(emitter));
			return emitter;
		}

		IEnumerator DespawnWhenDone(ParticleSystem emitter)
		{
			Transform inst = emitter.transform;
			do
			{
				yield return null;
			}
			while (emitter != null && emitter.IsAlive(true) && IsSpawned(inst));
			if (IsSpawned(inst))
				Despawn(inst);
		}

		public bool IsSpawned(Transform inst)
		{
			return inst != null && spawned.Contains(inst);
		}

		public void Despawn(Transform inst)
		{
			if (!spawned.Remove(inst))
				return;
			if (inst == null)
				return;
			inst.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			inst.gameObject.SetActive(false);
			despawned.Add(inst);
		}

		public void Despawn(Transform inst, Transform parent)
		{
			if (IsSpawned(inst))
				inst.parent = parent;
			Despawn(inst);
		}

		public void Despawn(Transform inst, float seconds)
		{
			StartCoroutine(DespawnLater(inst, seconds));
		}

		IEnumerator DespawnLater(Transform inst, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(inst);
		}

		public void DespawnAll()
		{
			foreach (Transform inst in spawned.ToArray())
				Despawn(inst);
		}
	}
}
