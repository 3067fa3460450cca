// PoolManager stand-in (PathologicalGames): pools that spawn by instantiating a prefab or reusing a
// despawned instance, and despawn by deactivating it under the pool. A pool registers itself under
// its poolName when it wakes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict : Dictionary<string, SpawnPool>
	{
	}

	// Prefabs by name. A name no one added is loaded with Resources.Load (a blank placeholder
	// when nothing describes it) and kept.
	public class PrefabsDict : Dictionary<string, Transform>
	{
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public bool dontReparent;

		public readonly PrefabsDict prefabs = new PrefabsDict();
		readonly List<Transform> spawned = new List<Transform>();
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
			{
				poolName = gameObject.name.Replace("(Clone)", "");
				if (poolName.EndsWith("Pool"))
					poolName = poolName.Substring(0, poolName.Length - 4);
			}
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
				PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(string prefabName) { return Spawn(Prefab(prefabName)); }
		public Transform Spawn(string prefabName, Transform parent) { return Spawn(Prefab(prefabName), parent); }
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) { return Spawn(Prefab(prefabName), pos, rot); }
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent) { return Spawn(Prefab(prefabName), pos, rot, parent); }
		public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }
		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }

		// With a parent and no position, the instance sits at the parent's origin.
		public Transform Spawn(Transform prefab, Transform parent)
		{
			return Spawn(prefab, parent != null ? parent.position : Vector3.zero, parent != null ? parent.rotation : Quaternion.identity, parent);
		}

		// pos and rot are world values; the instance goes under parent, or under the pool.
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform inst = TakeDespawned(prefab);
			if (inst == null)
			{
				inst = UnityEngine.Object.Instantiate(prefab, pos, rot);
				inst.name = prefab.name;
				prefabOf[inst] = prefab;
			}
			inst.SetParent(parent != null ? parent : (dontReparent ? null : transform), true);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			spawned.Add(inst);
			SendMessageTo(inst, "OnSpawned");
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return spawned.Contains(instance);
		}

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
				return;
			}
			SendMessageTo(instance, "OnDespawned");
			instance.gameObject.SetActive(false);
			if (!dontReparent)
				instance.SetParent(transform, false);
			Transform prefab = prefabOf[instance];
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free))
				despawned[prefab] = free = new List<Transform>();
			free.Add(instance);
		}

		Transform Prefab(string prefabName)
		{
			Transform prefab;
			if (!prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
			{
				prefabs[prefabName] = prefab = Resources.Load<GameObject>(prefabName).transform;
			}
			return prefab;
		}

		// A despawned instance of the prefab that still exists, or null.
		Transform TakeDespawned(Transform prefab)
		{
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free))
				return null;
			free.RemoveAll(t => t == null);
			if (free.Count == 0)
				return null;
			Transform inst = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			return inst;
		}

		// Like BroadcastMessage: calls the named method, if defined, on every MonoBehaviour of the
		// instance and its active children.
		static void SendMessageTo(Transform instance, string message)
		{
			foreach (MonoBehaviour behaviour in instance.GetComponentsInChildren<MonoBehaviour>())
			{
				for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (method == null)
						continue;
					try
					{
						method.Invoke(behaviour, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
					break;
				}
			}
		}
	}
}
