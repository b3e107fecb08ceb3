/*
 * Keeps one PrefabPool per prefab in a static dictionary, creating each pool on first request, and
 * acts as the parent under which released instances are parked inactive. The dictionary and self
 * exist only between this component's Awake and OnDestroy, so pool access needs a live container.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolContainer : MonoBehaviour {
	public static GameObject self = null;
	private static Dictionary<GameObject, PrefabPool> pools = null;
	
	private void Awake() {
		self = gameObject;
		pools = new Dictionary<GameObject, PrefabPool>();
	}
	
	private void OnDestroy() {
		if(pools != null) {
			foreach(var pool in pools) {
                pool.Value.Clear();
			}
			pools.Clear();
		}
		pools = null;
		self = null;
	}

	public static PrefabPool GetPool(GameObject prefabs) {
		// Before Awake runs, pools is null and this lookup throws.
		return pools.ContainsKey(prefabs) ? pools[prefabs] : CreatePool(prefabs);
	}

	public static void ReleaseToPrefabPools(GameObject allocateInstance) {
		if(allocateInstance == null) {
			return;
		}
		// The instance stays in its pool's store. Being inactive makes it the next candidate for
		// AllocateInstance.
		allocateInstance.transform.parent = self.transform;
		allocateInstance.SetActive(false);
	}

	public static void DestroyUnusedObjects() {
		foreach(var pool in pools) {
			pool.Value.DestroyUnusedObjects();
		}
	}

	private static PrefabPool CreatePool(GameObject prefabs) {
		PrefabPool pool = new PrefabPool();
		pool.source = prefabs;
		pools[prefabs] = pool;
		return pools[prefabs];
	}
}
