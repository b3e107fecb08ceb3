/*
 * Keeps every instance created from one source prefab, and treats inactive ones as free.
 * AllocateInstance reactivates the first inactive stored instance, or else instantiates, stores
 * and activates a new one. Releasing goes through PoolContainer, which parents the instance under
 * the container and deactivates it; the instance stays in the store throughout.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool {
	public GameObject source = null;
	private List<GameObject> store = new List<GameObject>();
	
	public void SetCapacity(int reservedSize) {
		if(store.Capacity < reservedSize) {
			// Grows capacity only, rounding up to a power of two: reserving 10 sets it to 16.
			store.Capacity = Mathf.NextPowerOfTwo(reservedSize);
		}
	}
	
	public void Clear() {
		store.Clear();
		// After Clear the store is null, so the pool cannot be used again.
		store = null;
		source = null;
	}

	public GameObject AllocateInstance() {
		return
			InstantiateFromStore() ??
			InstantiateFromHeap();
	}
	
	public void ReleaseInstance(GameObject allocateInstance) {
		PoolContainer.ReleaseToPrefabPools(allocateInstance);
	}

	public void ReleaseInstanceAll() {
		// Releases every stored instance, including ones still in use elsewhere.
		for(var i = store.Count - 1; i >= 0; --i) {
			PoolContainer.ReleaseToPrefabPools(store[i]);
		}
	}

	public void DestroyUnusedObjects() {
		for(var i = store.Count - 1; i >= 0; --i) {
			// Inactive instances are destroyed and their slots nulled, then all null slots are
			// removed in a single pass afterwards.
			if(store[i] != null && !store[i].activeSelf) {
				GameObject.Destroy(store[i]);
				store[i] = null;
			}
		}
		store.RemoveAll((GameObject o) => o == null);
	}

	private GameObject InstantiateFromStore() {
		var instance = store.Find((GameObject o) => !o.activeSelf);
		if(instance == null) {
			return null;
		}
		instance.SetActive(true);
		return instance;
	}

	private GameObject InstantiateFromHeap() {
		var instance = (GameObject)GameObject.Instantiate(source);
		if(instance == null) {
			return null;
		}
		store.Add(instance);
		instance.SetActive(true);
		return instance;
	}
}
