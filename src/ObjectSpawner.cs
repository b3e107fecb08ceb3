/*
 * Spawns one pooled copy of a prefab at this object's position once the camera comes within range,
 * and switches itself off once the camera has passed it. A state machine, ticked through
 * UpdateProxy, runs Construct (remove the placeholder sprite, find the camera), Initialize (wait
 * one frame), Ready (wait for the camera), Spawn (allocate and parent the instance) and Wait
 * (watch the distance). Disabling hides an instance still parented here and parks the machine in
 * Stop. Re-enabling resumes at Initialize once construction has finished. The camera transform is
 * static and shared by every spawner.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectSpawner : MonoBehaviourExtends {
	private enum State {
		Construct,
		Initialize,
		Ready,
		Spawn,
		Wait,
		Stop,
	}

    public GameObject prefabs = null;
    
	private StateMachine<State> stateMachine = null;
	/// <summary>
	/// Static, so one lookup serves all spawners. While it is null, ReadyUpdate keeps waiting and
	/// IsFarFromCamera reports the camera as far away.
	/// </summary>
	private static Transform cameraTransform = null;
	private GameObject instance = null;
	private bool constructed = false;
	private bool waitOneFrame = false;
	private float currentPositionX = 0f;
	private float spawnPositionX = 0f;
	/// <summary>
	/// Half-width of the active window in world units. For a spawner at x = 100, the instance
	/// spawns when the camera reaches x = 76, and the spawner disables itself once the camera
	/// passes x = 124.
	/// </summary>
	private const float EnableRangeX = 24f;
    
    void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
		stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate, null);
		stateMachine.Add(State.Ready, ReadyEnter, ReadyUpdate, null);
		stateMachine.Add(State.Spawn, null, SpawnUpdate, null);
		stateMachine.Add(State.Wait, null, WaitUpdate, null);
		stateMachine.Add(State.Stop, null, null, null);
		stateMachine.SetState(State.Construct);
		UpdateProxy.Add(UpdateImpl);
    }

	void OnEnable() {
		if(stateMachine != null) {
			stateMachine.SetState(constructed ? State.Initialize : State.Construct);
			UpdateProxy.Add(UpdateImpl);
		}
	}

	void OnDisable() {
		// Only an instance still parented here is hidden. One already reparented, for example by
		// PoolContainer.ReleaseToPrefabPools, is left alone.
		if(instance && instance.transform.parent == transform) {
			instance.SetActive(false);
		}
		instance = null;
		stateMachine.SetState(State.Stop);
		stateMachine.Update();
		UpdateProxy.Remove(UpdateImpl);
	}

	void OnDestroy() {
		UpdateProxy.Remove(UpdateImpl);
		stateMachine.Clear();
		stateMachine = null;
		cameraTransform = null;
	}

	private void UpdateImpl() {
		stateMachine.Update();
	}

	private void ConstructUpdate() {
		var spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer) {
			// Destroy is deferred to the end of the frame, so the method returns now and carries
			// on at the next update, once the renderer is gone.
			Destroy(spriteRenderer);
			return;
		}
		if(cameraTransform == null) {
			var cameraController = RefCache.Get<CameraController>("CameraController");
			if(!cameraController) {
				// Retried on every update until a CameraController is registered in RefCache.
				return;
			}
			cameraTransform = cameraController.transform;
		}
		stateMachine.SetState(State.Initialize);
	}
	
	private void ConstructExit() {
		// Lets OnEnable skip straight to Initialize on later enables.
		constructed = true;
	}

	private void InitializeEnter() {
		waitOneFrame = false;
	}

	private void InitializeUpdate() {
		// The first update only sets the flag and the second moves to Ready, so Ready starts one
		// frame after Initialize is entered.
		if(waitOneFrame) {
			stateMachine.SetState(State.Ready);
		}
		waitOneFrame = true;
	}

	private void ReadyEnter() {
		currentPositionX = transform.position.x;
		spawnPositionX = currentPositionX - EnableRangeX;
	}

	private void ReadyUpdate() {
		if(cameraTransform == null) {
			return;
		}
		// Keeps waiting while the camera is still left of spawnPositionX.
		if(spawnPositionX - cameraTransform.position.x > 0f) {
			return;
		}
		stateMachine.SetState(State.Spawn);
	}

	private void SpawnUpdate() {
		instance = PoolContainer.GetPool(prefabs).AllocateInstance();
		Transform instanceTransform = instance.transform;
		instanceTransform.parent = transform;
		// The instance sits exactly at the spawner's origin as its child.
		instanceTransform.localPosition = Vector3.zero;
		stateMachine.SetState(State.Wait);
	}

	private void WaitUpdate() {
		if(IsFarFromCamera()) {
			// Deactivating runs OnDisable, which hides the instance and stops the machine.
			gameObject.SetActive(false);
		}
	}

	private bool IsFarFromCamera() {
		return cameraTransform == null || cameraTransform.position.x > currentPositionX + EnableRangeX;
	}
}
