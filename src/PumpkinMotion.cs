/*
 * Times a pumpkin's drop against the player's approach. After the scene initializes, it finds its
 * "EffectAlert" child. Init, once ground and camera controllers are registered, estimates how long
 * until the scrolling ground carries the pumpkin to the player's screen position, subtracts the
 * drop's own duration and scales the delay by hitType. Wait counts down that delay, and Move shows
 * the alert, plays the move animation and lowers the pumpkin linearly by moveDistance. Land shows
 * the landing effect and plays a sound. initialized tells IvyController the timing is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PumpkinMotion : MonoBehaviourExtends {
	private enum State {
		Construct,
		Init,
		Wait,
		Move,
		Land,
		Dead,
	}

	public enum HitType {
		FallInFront,
		Hit,
		FallInBack,
	}

	public float moveDistance;
	public float moveSpeed;
	public HitType hitType;

	float delayTime;
	float elapsedTime;
	float moveFromY;
	float moveToY;
	bool constructed = false;
	public bool initialized;
	GameObject alert;

	StateMachine<State> stateMachine;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct,	null,		 ConstructUpdate,	null);
		stateMachine.Add(State.Init,			null,			InitUpdate,		null);
		stateMachine.Add(State.Wait,			null,			WaitUpdate,		null);
		stateMachine.Add(State.Move,			MoveEnter,	MoveUpdate,		null);
		stateMachine.Add(State.Land,			LandEnter,		null,		null);
		stateMachine.Add(State.Dead,			null,					null,		null);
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
		// Clearing initialized on disable makes IvyController wait for a fresh Init after the
		// pumpkin is enabled again.
		initialized = false;
	}

	void UpdateImpl() {
		if (Time.deltaTime > 0) {
			stateMachine.Update();
		}
	}

	void ConstructUpdate() {
		if (RunCommon.scene == null || !RunCommon.scene.initialized) return;

		alert = transform.Find("EffectAlert").gameObject;

		constructed = true;

		stateMachine.SetState(State.Init);
	}

	void InitUpdate() {
		GroundController ground = RefCache.Get<GroundController>("GroundController");
		if (ground == null) return;
		CameraController cameraController = RefCache.Get<CameraController>("CameraController");
		if (cameraController == null) return;
		float playerRelativePositionX = cameraController.playerRelativePositionX;
		float cameraPositionX = cameraController.transform.position.x;

		// Horizontal distance between the pumpkin and the player's spot on screen, taken as camera
		// X plus the player's offset from the camera.
		float metarPositionX = transform.position.x - (cameraPositionX + playerRelativePositionX);

		float vx = ground.velocityX;

		// Time for the ground's velocity to cover that distance; for example, a distance of 20 at
		// velocityX 10 gives 2 s.
		float dt = metarPositionX / vx;

		// Subtracting the drop time moveDistance/moveSpeed makes a Hit landing coincide with
		// arrival; for example, 2 s minus 3/6 leaves a delay of 1.5 s.
		delayTime = dt - (moveDistance / moveSpeed);

		//HitTypeに沿った遅延設定
		switch(hitType) {
			case HitType.FallInFront	: {
				delayTime /= 2f;
				break;
				}
			case HitType.Hit	: {
				//hitはそのまま
				break;
				}
			case HitType.FallInBack	: {
				delayTime *= 1.3f;
				break;
				}
			default: {
				delayTime /= 2f;
				break;
				}
		}

		Vector3	l	= transform.localPosition;
		moveFromY = l.y;
		moveToY	= moveFromY - moveDistance;

		elapsedTime	= 0;

		if(alert.activeSelf) {
			alert.SetActive(false);	
		}

		initialized = true;

		stateMachine.SetState(State.Wait);
	}

	void WaitUpdate() {
		elapsedTime += Time.deltaTime;

		if (elapsedTime >= delayTime) {
			stateMachine.SetState(State.Move);
		}
	}

	void MoveEnter() {
		elapsedTime	= 0;
		alert.SetActive(true);

		GetComponent<PumpkinController>().MoveAnimationPlay();
	}

	void MoveUpdate() {
		Vector3 p = transform.localPosition;
		elapsedTime += Time.deltaTime;
		// Progress is the distance covered so far over the whole drop, capped at 1; for example,
		// moveSpeed 6 over a 3-unit drop reaches 1 after 0.5 s.
		float	s	= Mathf.Min(elapsedTime * moveSpeed / (moveFromY - moveToY), 1);
		p.y	= Easing.Apply(moveFromY, moveToY, s, Easing.Type.Linear);
		transform.localPosition	= p;

		if (s < 1) {
			return;
		}

		stateMachine.SetState(State.Land);
	}

	void LandEnter() {
		transform.Find("LandEffect").gameObject.SetActive(true);
		AudioPlayer.PlaySE("GiganticFootstep");

		EnemyOneBoundScaleMotion oneBoundScaleMotion = GetComponent<EnemyOneBoundScaleMotion>();
		if (oneBoundScaleMotion != null) {
			oneBoundScaleMotion.PlayBoundScale();
		}
	}

	public void EnemyDead() {
		stateMachine.SetState(State.Dead);
	}
}
