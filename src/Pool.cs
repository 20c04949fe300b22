using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool a prefab: inactive instances are handed out again before new copies are made.
/// </summary>
public class Pool
{
	static Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>();
	GameObject prefab;
	List<GameObject> instances = new List<GameObject>();

	public static Pool GetObjectPool(GameObject prefab)
	{
		Pool pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new Pool { prefab = prefab };
			pools[prefab] = pool;
		}
		return pool;
	}

	public GameObject GetInstance()
	{
		instances.RemoveAll(g => g == null);
		GameObject instance = instances.Find(g => !g.activeSelf);
		if (instance == null)
		{
			instance = Object.Instantiate(prefab);
			instances.Add(instance);
		}
		instance.SetActive(true);
		return instance;
	}
}
