// Stand-in for Cartoon FX's CFX_SpawnSystem: a real per-prefab pool of instances; only the member the game calls.

using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
	static readonly Dictionary<GameObject, List<GameObject>> s_pools = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

	/// <summary>
	/// Hands out an instance of sourceObj: one made earlier for it that is inactive (activeSelf
	/// false) and not destroyed, else a new one from Object.Instantiate. activateObject true
	/// activates it; false leaves it inactive. A null or destroyed sourceObj logs an error and gives null.
	/// </summary>
	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject)
	{
		if (sourceObj == null)
		{
			Debug.LogError("CFX_SpawnSystem.GetNextObject: no prefab given, or it was destroyed.");
			return null;
		}

		List<GameObject> pool;
		if (!s_pools.TryGetValue(sourceObj, out pool))
		{
			pool = new List<GameObject>();
			s_pools[sourceObj] = pool;
		}

		// Destroyed instances leave the pool for good.
		pool.RemoveAll(instance => instance == null);

		GameObject chosen = null;
		foreach (GameObject instance in pool)
		{
			if (!instance.activeSelf)
			{
				chosen = instance;
				break;
			}
		}

		if (chosen == null)
		{
			chosen = Object.Instantiate(sourceObj) as GameObject;
			if (chosen == null)
			{
				Debug.LogError("CFX_SpawnSystem.GetNextObject: could not instantiate " + sourceObj.name + ".");
				return null;
			}
			pool.Add(chosen);
		}

		chosen.SetActive(activateObject);
		return chosen;
	}
}
