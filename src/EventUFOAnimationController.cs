/*
 * Drives a sprite's idle wobble and death fade through a small state machine that UpdateProxy
 * ticks while the game is not paused. Construct waits until a SpriteRenderer is found. Run then
 * squashes the scale between minScale and maxScale and rocks the rotation. StartDead resets the
 * look and fades alpha to zero over one second, then settles in Stop. Active and Inactive let an
 * owner resume or freeze the animation, and constructed makes later activations skip straight to
 * Run.
 */
using UnityEngine;

public class EventUFOAnimationController : MonoBehaviourExtends {
	enum State {
		Construct,
		Run,
		Dead,
		Stop,
	}

	static Color startColor = Color.white;
	static Color endColor = new Color(1, 1, 1, 0);

	static Vector3 maxScale = new Vector3(0.9f, 0.9f, 1);
	static Vector3 minScale = new Vector3(0.9f, 0.7f, 1);
	const	float	loopMotionSpeed = 4;
	const float rotation = 12;

	StateMachine<State>	stateMachine;
	bool		constructed = false;
	SpriteRenderer spriteRenderer;
	float elapsedTime;

	void Awake () {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null	, ConstructUpdate, ConstructExit);
		stateMachine.Add(State.Run	, RunEnter ,RunUpdate, null);
		stateMachine.Add(State.Dead	, DeadEnter ,DeadUpdate, null);
		stateMachine.Add(State.Stop , null ,null, null);
		stateMachine.SetState(State.Construct);

		UpdateProxy.Add(UpdateImpl);
	}

	void UpdateImpl() {
		// Ticking only while timeScale is positive freezes the wobble and the fade during a pause.
		if (Time.timeScale > 0) {
			stateMachine.Update();
		}
	}

	public void Active() {
		if (stateMachine != null) {
			stateMachine.SetState((constructed) ? State.Run : State.Construct);
			
			UpdateProxy.Add(UpdateImpl);
		}
	}
	
	public void Inactive() {
		if (stateMachine != null) {
			stateMachine.SetState(State.Stop);
			stateMachine.Update();
			
			UpdateProxy.Remove(UpdateImpl);
		}
	}

	public void StartDead() {
		stateMachine.SetState(State.Dead);
	}

	// [Construct]
	void ConstructUpdate() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			stateMachine.SetState(State.Run);
		}
	}

	void ConstructExit() {
		constructed = true;
	}

	// [Run]
	void RunEnter() {
		spriteRenderer.color = Color.white;

		transform.localScale = maxScale;
	}

	void RunUpdate() {
		// PingPong of time times 4 sweeps 0 to 1 and back every half second, so the Y scale runs
		// between 0.7 and 0.9. The rotation swings between -12 and +12 degrees on a cosine of the
		// same rate.
		transform.localScale = Vector3.Lerp(minScale, maxScale, Mathf.PingPong(Time.time * loopMotionSpeed, 1));
		transform.localRotation = Quaternion.Euler(0, 0, rotation * Mathf.Cos(Time.time * loopMotionSpeed));
	}

	// [Dead]
	void DeadEnter() {
		spriteRenderer.color = Color.white;

		transform.localScale = maxScale;
    	elapsedTime = 0;
	}

	void DeadUpdate() {
		elapsedTime += Time.deltaTime;
		// Clamped elapsed seconds serve directly as fade progress, so the fade lasts one second;
		// for example, after 0.25 s alpha is 0.75.
		float p = Mathf.Clamp01(elapsedTime);
		if (p < 1) {
			spriteRenderer.color = Color.Lerp(startColor, endColor, p);
		} else {
			stateMachine.SetState(State.Stop);
		}
	}
}
