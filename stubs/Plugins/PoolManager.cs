// Stand-in for the PoolManager object-pooling plug-in: SpawnPool components register by name, spawn
// (reusing despawned instances of a prefab or instantiating it under the pool) and despawn; written
// for this project's build.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	static readonly SpawnPoolsDict sPools = new SpawnPoolsDict();

	public static SpawnPoolsDict Pools { get { return sPools; } }
}

public class SpawnPoolsDict
{
	readonly Dictionary<string, SpawnPool> mPools = new Dictionary<string, SpawnPool>();

	internal SpawnPoolsDict() { }

	public SpawnPool this[string key]
	{
		get
		{
			// A name with no live pool logs an error and gives null in this stub, unlike
			// PoolManager, whose indexer throws KeyNotFoundException.
			if (key != null && mPools.TryGetValue(key, out SpawnPool pool) && pool != null) return pool;
			Debug.LogError("PoolManager: there is no pool named '" + key + "'.");
			return null;
		}
	}

	internal void Add(string name, SpawnPool pool)
	{
		// A second pool of the same name takes the name over here with a warning; PoolManager
		// keeps the first pool and logs an error.
		if (mPools.TryGetValue(name, out SpawnPool old) && old != null && old != pool)
			Debug.LogWarning("PoolManager: a second pool named '" + name + "' takes the name over.");
		mPools[name] = pool;
	}

	internal void Remove(string name, SpawnPool pool)
	{
		if (name != null && mPools.TryGetValue(name, out SpawnPool current) && (object)current == pool) mPools.Remove(name);
	}
}

public class SpawnPool : MonoBehaviour
{
	[NonSerialized] string mName;
	[NonSerialized] readonly List<Transform> mSpawned = new List<Transform>();
	[NonSerialized] readonly Dictionary<Transform, Transform> mPrefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
	[NonSerialized] readonly Dictionary<Transform, List<Transform>> mIdle = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);

	internal SpawnPool() { }

	void Awake()
	{
		mName = gameObject.name.Replace("(Clone)", "").Trim();
		PoolManager.Pools.Add(mName, this);
	}

	void OnDestroy()
	{
		PoolManager.Pools.Remove(mName, this);
	}

	public Transform group { get { return transform; } }

	public int Count { get { Prune(); return mSpawned.Count; } }

	public Transform this[int index] { get { Prune(); return mSpawned[index]; } }

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		if (prefab == null)
		{
			Debug.LogError("SpawnPool " + mName + ": the prefab to spawn is missing.");
			return null;
		}
		Prune();
		Transform inst = null;
		if (mIdle.TryGetValue(prefab, out List<Transform> idle))
		{
			idle.RemoveAll(t => t == null);
			if (idle.Count > 0)
			{
				inst = idle[0];
				idle.RemoveAt(0);
			}
		}
		if (inst != null)
		{
			if (inst.parent != group) inst.parent = group;
			inst.position = pos;
			inst.rotation = rot;
		}
		else
		{
			inst = (Transform)Instantiate(prefab, pos, rot);
			inst.parent = group;
			foreach (Transform gone in new List<Transform>(mPrefabOf.Keys)) if (gone == null) mPrefabOf.Remove(gone);
			mPrefabOf[inst] = prefab;
		}
		mSpawned.Add(inst);
		inst.gameObject.SetActive(true);
		Messages.Send(inst.gameObject, "OnSpawned", Messages.NoArg, SendMessageOptions.DontRequireReceiver);
		return inst;
	}

	public void Despawn(Transform instance)
	{
		if (instance == null || !mSpawned.Remove(instance))
		{
			Debug.LogError("SpawnPool " + mName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
			return;
		}
		Messages.Send(instance.gameObject, "OnDespawned", Messages.NoArg, SendMessageOptions.DontRequireReceiver);
		if (instance == null) return;
		instance.gameObject.SetActive(false);
		if (instance.parent != group) instance.parent = group;
		Transform prefab = mPrefabOf.TryGetValue(instance, out Transform p) ? p : null;
		if (prefab == null) return;
		if (!mIdle.TryGetValue(prefab, out List<Transform> idle)) mIdle[prefab] = idle = new List<Transform>();
		idle.Add(instance);
	}

	// Instances destroyed by someone else leave the pool.
	void Prune()
	{
		mSpawned.RemoveAll(t => t == null);
	}
}
