/*
 * Moves a meteor horizontally at a fixed velocityX while holding it at the height it had on
 * entering Initialize. Construct waits for the scene to be initialized, and Initialize records the
 * Y position. Run plays a sound and installs PhysicsRun, which FixedUpdate calls to force the
 * horizontal speed each physics step. RunUpdate snaps Y back every frame, so gravity or collisions
 * cannot lift or drop the meteor. Re-enabling after construction skips to Initialize and records
 * the height again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeteoController : MonoBehaviourExtends {
	private enum State {
		Construct,
		Initialize,
		Run,
	}

	public float velocityX = -10.0f;

	StateMachine<State> stateMachine;
	/// <summary>
	/// Null outside Run, so FixedUpdate does nothing until the meteor starts moving.
	/// </summary>
	System.Action physicsRun;

	float	positionY;
	bool	constructed = false;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct   ,ConstructEnter ,ConstructUpdate,ConstructExit);
		stateMachine.Add(State.Initialize  ,InitializeEnter,InitializeUpdate,null);
		stateMachine.Add(State.Run         ,RunEnter       ,RunUpdate       ,null);
		stateMachine.SetState(State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void UpdateImpl() {
		stateMachine.Update();
	}

	void FixedUpdate() {
		if (physicsRun != null) {
			physicsRun();
		}
	}

	void OnEnable() {
		if (stateMachine == null) return;
		stateMachine.SetState((constructed) ? State.Initialize : State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnDisable() {
		UpdateProxy.Remove(UpdateImpl);

		gameObject.SetActive(false);
	}

	void ConstructEnter() {
		physicsRun = null;
	}

	void ConstructUpdate() {
		if (RunCommon.scene == null || !RunCommon.scene.initialized) return;
		stateMachine.SetState(State.Initialize);
	}

	void ConstructExit() {
		constructed = true;
	}

	void InitializeEnter() {
		positionY  = transform.position.y;
		physicsRun = null;
	}

	void InitializeUpdate() {
		stateMachine.SetState(State.Run);
	}

	void RunEnter() {
		physicsRun = PhysicsRun;
		AudioPlayer.PlaySE("Flying");
	}

	void RunUpdate() {
		if (transform.position.y == positionY) return;

		var position = transform.position;
		position.y = positionY;
		transform.position = position;
	}

	void PhysicsRun() {
		Vector2 velocity = rigidbody2D.velocity;
		if (velocity.x != velocityX) {
			velocity.x = velocityX;
			rigidbody2D.velocity = velocity;
		}
	}
}
