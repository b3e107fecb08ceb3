/*
 * Every intervalTime seconds, spawns a weighted-random prefab from the pool at this object's
 * position. Construct waits until a PlayerController is in RefCache and has reached x >= 0. Run
 * then moves this object to (0, 128) and accumulates time, pausing while timeScale is zero or the
 * player is dead.
 */
using UnityEngine;
using GalmeNo;

public class PrefabFactory : MonoBehaviour {
	private enum State {
		Construct,
		Run,
	}

	public GameObject[] prefabs = null;
	public int[] weights = null;
	public float intervalTime = 8f;
	
	private StateMachine<State> stateMachine = null;
	private bool constructed = false;
	private float elapsedTime = 0f;
	private PlayerController player = null;
	private const float DelayCachePositionX = 0f;
	
	private void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null, ConstructUpdate, null);
		stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
		stateMachine.SetState(State.Construct);
	}
	
	private void Update() {
		stateMachine.Update();
	}

	private void OnEnable() {
		if(stateMachine == null) {
			return;
		}
		// After construction, enabling goes straight to Run, whose enter step resets the timer and
		// the position.
		stateMachine.SetState(constructed ? State.Run : State.Construct);
	}

	private void ConstructUpdate() {
		player = RefCache.Get<PlayerController>("PlayerController");
		if(player == null) {
			return;
		}
		// Waits until the player has reached x = 0.
		if(player.transform.position.x < DelayCachePositionX) {
			return;
		}
		constructed = true;
		stateMachine.SetState(State.Run);
	}
	
	private void RunEnter() {
		elapsedTime = 0f;
		var pos = transform.position;
		// Only x and y are set; z keeps its current value.
		pos.x = 0f;
		pos.y = 128f;
		transform.position = pos;
	}

	private void  RunUpdate() {
		if(Time.timeScale == 0f) {
			return;
		}
		if(player.IsDead()) {
			return;
		}
		elapsedTime += Time.deltaTime;
		if(elapsedTime < intervalTime) {
			return;
		}
		var instance = PoolContainer.GetPool(SelectRandomPrefabs()).AllocateInstance();
		instance.transform.position = transform.position;
		// Subtracting carries the overshoot forward. With an interval of 8, an elapsed time of
		// 8.02 leaves 0.02 toward the next spawn. At most one spawn happens per update.
		elapsedTime -= intervalTime;
	}

	private GameObject SelectRandomPrefabs() {
		var index = Util.RandomSelectIndex(weights);
		// A negative index from RandomSelectIndex falls back to the first prefab.
		return prefabs[index < 0 ? 0 : index];
	}
}
