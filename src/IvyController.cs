/*
 * Runs one ivy's life cycle against the pumpkin it holds. It waits for the run scene to finish
 * initializing, then for the pumpkin's PumpkinMotion to report initialized. It deactivates itself
 * once the pumpkin's Y position drops to or below its own, or when the owning group calls DeadIvy.
 * Re-enabling after construction restarts at Init, so the ivy waits for the pumpkin again.
 */
using System.Collections.Generic;
using UnityEngine;

public class IvyController : MonoBehaviour {
	private enum State {
		Construct,
		Init,
		Live,
		Dead,
	}

	public GameObject pumpkinObject;

	bool constructed = false;
	PumpkinMotion pumpkinMotion;
	StateMachine<State> stateMachine;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null, ConstructUpdate, null);
		stateMachine.Add(State.Init,			null	 ,InitUpdate, null);
		stateMachine.Add(State.Live,			null	 ,LiveUpdate, null);
		stateMachine.Add(State.Dead, 			DeadEnter, null, null);
		stateMachine.SetState(State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnEnable() {
		if (stateMachine == null) return;
		stateMachine.SetState((constructed) ? State.Init : State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnDisable() {
		UpdateProxy.Remove(UpdateImpl);
	}

	void UpdateImpl() {
		// Skipping frames with zero deltaTime holds the current state while the game is paused.
		if (Time.deltaTime > 0) {
			stateMachine.Update();
		}
	}

	void ConstructUpdate() {
		if (RunCommon.scene == null || !RunCommon.scene.initialized) return;

		constructed = true;

		pumpkinMotion = pumpkinObject.GetComponent<PumpkinMotion>();

		stateMachine.SetState(State.Init);
	}

	void InitUpdate() {
		if (!pumpkinMotion.initialized) return;

		stateMachine.SetState(State.Live);
	}

	void LiveUpdate() {
		// The ivy stays only while the pumpkin is strictly above it; an equal or lower Y ends it.
		if (pumpkinObject.transform.position.y > transform.position.y) return;

		stateMachine.SetState(State.Dead);
	}

	void DeadEnter() {
		FadeOutIvy();
	}

	void FadeOutIvy() {
		this.gameObject.SetActive(false);
	}

	public void DeadIvy() {
		stateMachine.SetState(State.Dead);
	}
}
