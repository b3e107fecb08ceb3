/*
 * Pre-warms the pool for one prefab. After a random delay of 0–3 updates, it reserves capacity and
 * allocates reservedSize instances at the origin. It keeps them active for 16–23 more updates,
 * returns every instance in that pool to the inactive state, and then removes itself. The random
 * delays stagger several reservers across frames.
 */
using System;
using UnityEngine;

public class PrefabPoolReserver : MonoBehaviour {
	private enum State {
		Construct,
		Allocate,
		Release,
		Destroy,
	}
	
	public GameObject prefabs = null;
	public int reservedSize = 0;
	
	private StateMachine<State> stateMachine = null;
	private PrefabPool pool = null;
	private int waitCount = 0;
	
	private void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, ConstructEnter, ConstructUpdate, null);
		stateMachine.Add(State.Allocate, null, AllocateUpdate, null);
		stateMachine.Add(State.Release, ReleaseEnter, ReleaseUpdate, null);
		stateMachine.Add(State.Destroy, null, DestroyUpdate, null);
		stateMachine.SetState(State.Construct);
	}

	private void Update() {
		stateMachine.Update();
	}

	private void ConstructEnter() {
		waitCount = UnityEngine.Random.Range(0, 4);
	}

	private void ConstructUpdate() {
		// Pre-decrement: a wait of 0 or 1 proceeds on the first update, while 3 returns twice and
		// proceeds on the third.
		if((--waitCount) > 0) {
			return;
		}
		pool = PoolContainer.GetPool(prefabs);
		pool.SetCapacity(reservedSize);
		stateMachine.SetState(State.Allocate);
	}

	private void AllocateUpdate() {
		// No releases happen during the loop, so each allocation takes a different free or newly
		// created instance.
		for(var size = reservedSize; size > 0; --size) {
			var instance = pool.AllocateInstance();
			instance.transform.position = Vector3.zero;
		}
		stateMachine.SetState(State.Release);
	}

	private void ReleaseEnter() {
		waitCount = UnityEngine.Random.Range(16, 24);
	}

	private void ReleaseUpdate() {
		if((--waitCount) > 0) {
			return;
		}
		// This releases the whole pool, not only the instances allocated here.
		pool.ReleaseInstanceAll();
		stateMachine.SetState(State.Destroy);
	}
	
	private void DestroyUpdate() {
		// Removes only this component; the GameObject and its pooled instances remain.
		Destroy(this);
	}
}
