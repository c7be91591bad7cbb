// Stand-in for Path-o-logical PoolManager's pools (global namespace; src/PoolManager.cs is the game's copy of
// the static part). A SpawnPool really pools: Spawn reuses a despawned instance of the prefab or instantiates
// a new one, parents it under the pool, activates it and sends it OnSpawned; Despawn sends OnDespawned,
// deactivates it and keeps it for reuse. A pool enters every SpawnPoolsDict under its poolName on Awake (the
// package's pool adds itself to PoolManager.Pools, which this assembly cannot see).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool
{
	public Transform prefab;
	public readonly List<Transform> spawned = new List<Transform>();
	public readonly List<Transform> despawned = new List<Transform>();

	public PrefabPool(Transform prefab)
	{
		this.prefab = prefab;
	}
}

public class SpawnPoolsDict : Dictionary<string, SpawnPool>
{
	static readonly List<SpawnPoolsDict> all = new List<SpawnPoolsDict>();
	static readonly List<SpawnPool> live = new List<SpawnPool>();

	/// <summary>Holds every live pool, including those awake before it was made.</summary>
	public SpawnPoolsDict()
	{
		all.Add(this);
		foreach (SpawnPool pool in live) this[pool.poolName] = pool;
	}

	internal static void Register(SpawnPool pool, bool add)
	{
		if (add) live.Add(pool);
		else live.Remove(pool);
		foreach (SpawnPoolsDict dict in all)
		{
			if (add) dict[pool.poolName] = pool;
			else if (dict.TryGetValue(pool.poolName, out SpawnPool known) && known == pool) dict.Remove(pool.poolName);
		}
	}
}

public class SpawnPool : MonoBehaviour
{
	public string poolName = "";
	public readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
	int instanceCount;

	void Awake()
	{
		if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
		SpawnPoolsDict.Register(this, true);
	}

	void OnDestroy()
	{
		SpawnPoolsDict.Register(this, false);
	}

	public Transform Spawn(Transform prefab)
	{
		return Spawn(prefab, Vector3.zero, Quaternion.identity);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		PrefabPool pool;
		return Spawn(prefab, pos, rot, out pool);
	}

	/// <summary>Spawns the effect and despawns it once its particles are gone.</summary>
	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
	{
		PrefabPool pool;
		return Spawn(prefab, pos, rot, true, out pool);
	}

	/// <summary>Spawns the effect; with listenForEmitDespawn false the caller despawns it (ListenForEmitDespawn).</summary>
	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot, bool listenForEmitDespawn, out PrefabPool prefabPool)
	{
		ParticleSystem emitter = Spawn(prefab.transform, pos, rot, out prefabPool).GetComponent<ParticleSystem>();
		if (listenForEmitDespawn) ListenForEmitDespawn(emitter, prefabPool);
		return emitter;
	}

	Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, out PrefabPool prefabPool)
	{
		prefabPool = prefabPools.Find(p => p.prefab == prefab);
		if (prefabPool == null)
		{
			prefabPool = new PrefabPool(prefab);
			prefabPools.Add(prefabPool);
		}
		Transform inst;
		prefabPool.despawned.RemoveAll(t => t == null);
		if (prefabPool.despawned.Count > 0)
		{
			inst = prefabPool.despawned[0];
			prefabPool.despawned.RemoveAt(0);
		}
		else
		{
			inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
			inst.name += (++instanceCount).ToString("000");
		}
		prefabPool.spawned.Add(inst);
		inst.parent = transform;
		inst.position = pos;
		inst.rotation = rot;
		inst.gameObject.SetActive(true);
		inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		return inst;
	}

	public void Despawn(Transform instance)
	{
		PrefabPool prefabPool = prefabPools.Find(p => p.spawned.Contains(instance));
		if (prefabPool == null)
		{
			Debug.LogError(string.Format("SpawnPool {0}: {1} was not spawned by this pool", poolName, instance.name));
			return;
		}
		prefabPool.spawned.Remove(instance);
		prefabPool.despawned.Add(instance);
		instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
		instance.gameObject.SetActive(false);
		instance.parent = transform;
	}

	/// <summary>Despawns the effect once it has no particles left (or at once when it is already inactive).</summary>
	public void ListenForEmitDespawn(ParticleSystem emitter, PrefabPool prefabPool)
	{
		StartCoroutine(WaitForEmitDespawn(emitter, prefabPool));
	}

	IEnumerator WaitForEmitDespawn(ParticleSystem emitter, PrefabPool prefabPool)
	{
		yield return null;
		while (emitter != null && emitter.gameObject.activeInHierarchy && emitter.IsAlive(true))
		{
			yield return null;
		}
		if (emitter != null && prefabPool.spawned.Contains(emitter.transform)) Despawn(emitter.transform);
	}
}
