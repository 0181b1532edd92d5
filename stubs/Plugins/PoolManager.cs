// Stand-in for the pooling plug-in (PathologicalGames PoolManager / SpawnPool).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

		static PoolManager()
		{
			EngineHost.Cleared += () => Pools.Clear();
		}
	}

	/// A scene object's pool, registered under poolName (default: the object's name) on Awake.
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool p;
			if (PoolManager.Pools.TryGetValue(poolName, out p) && p == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab.transform, pos, rot, null); }
		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent) { return Spawn(prefab.transform, pos, rot, parent); }

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			if (parent == null) parent = transform;
			despawned.RemoveAll(t => t == null);
			Transform inst = despawned.Find(t => prefabOf[t] == prefab);
			if (inst != null) {
				despawned.Remove(inst);
				inst.SetParent(parent);
				inst.position = pos;
				inst.rotation = rot;
			} else {
				inst = Instantiate(prefab.gameObject, pos, rot, parent).transform;
				prefabOf[inst] = prefab;
			}
			// No OnSpawned message goes to the instance here, and Despawn sends no OnDespawned,
			// unlike the plug-in, which messages the object it spawns or despawns.
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform inst)
		{
			if (!spawned.Remove(inst)) return;
			if (inst == null) return;
			inst.gameObject.SetActive(false);
			inst.SetParent(transform);
			despawned.Add(inst);
		}

		public void DespawnAll()
		{
			foreach (Transform t in spawned.ToArray()) Despawn(t);
		}
	}
}
