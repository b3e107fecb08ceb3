/*
 * Expands reserveList into one PrefabPoolReserver component per entry on this GameObject, each
 * with that entry's prefab and size, then removes itself. Each added reserver warms its own pool
 * independently.
 */
using System;
using UnityEngine;

public class PrefabPoolReserverList : MonoBehaviour {
	[Serializable]
	public class ReservePair {
		public GameObject prefabs = null;
		public int reservedSize = 0;
	}
	
	public ReservePair[] reserveList = null;
	
	private void Awake() {
		for(var i = 0; i < reserveList.Length; ++i) {
			var reserver = gameObject.AddComponent<PrefabPoolReserver>();
			reserver.prefabs = reserveList[i].prefabs;
			reserver.reservedSize = reserveList[i].reservedSize;
		}
		Destroy(this);
	}
}
