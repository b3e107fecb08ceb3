/*
 * Drives an event enemy whose pivot drifts 64 units left, relative to the camera, over moveSeconds
 * while it hops between points on a circle around that pivot. After Construct and a waitSeconds
 * hold, Move and Pause alternate until the pivot's time runs out or a player hit sends it to Dead.
 * Offsets are camera-relative and converted to world space each frame, so the pattern travels with
 * a scrolling camera. hitAction is set in MoveEnter and stays set through Pause.
 */
using UnityEngine;
using UnityEngine.Events;


public class EventUFOTriangleController : EventUFOBaseController {
	enum State {
		Construct,
		Wait,
		Move,
		Pause,
		Dead,
		Stop,
	}

	public float				waitSeconds = 0.0f;
	public float				moveSeconds = 12.0f;
	public float				radius = 8.0f;

	StateMachine<State>			stateMachine				= null;
	System.Action<Collider2D>	hitAction					= null;
	bool						constructed					= false;

	/// <summary>
	/// pivotElapsedTime times the whole sideways drift and keeps running through Move and Pause;
	/// motionElapsedTime times only the current wait, hop, hold or fall and is reset on each of
	/// those state entries.
	/// </summary>
	float						pivotElapsedTime			= 0.0f;
	float						motionElapsedTime			= 0.0f;
	float						motionSeconds				= 0.0f;

	float						motionAngle					= 0.0f;

	Vector3						pivotFrom					= Vector3.zero;
	Vector3						pivotTo						= Vector3.one;
	Vector3						motionFrom					= Vector3.zero;
	Vector3						motionTo					= Vector3.one;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct,	null,		ConstructUpdate,	ConstructExit);
		stateMachine.Add(State.Wait,	WaitEnter,	WaitUpdate,	null);
		stateMachine.Add(State.Move,	MoveEnter,	MoveUpdate,	null);
		stateMachine.Add(State.Pause,	PauseEnter,	PauseUpdate,	null);
		stateMachine.Add(State.Dead,	DeadEnter,	DeadUpdate,	null);
		stateMachine.Add(State.Stop,	null,		null,		null);
		stateMachine.SetState(State.Construct);

		UpdateProxy.Add(UpdateImpl);
		EnemyContainers.Add(this);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (hitAction != null) {
			hitAction(other);
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if (hitAction != null) {
			hitAction(other);
		}
	}

	void OnEnable() {
		if (stateMachine != null) {
			stateMachine.SetState(constructed ? State.Wait : State.Construct);
			UpdateProxy.Add(UpdateImpl);
			EnemyContainers.Add(this);
		}
		if (animeController != null) {
			animeController.Active();
		}
	}

	void OnDisable() {
		if (stateMachine != null) {
			stateMachine.SetState(State.Stop);
			stateMachine.Update();
			UpdateProxy.Remove(UpdateImpl);
			EnemyContainers.Remove(this);
		}
		if (animeController != null) {
			animeController.Inactive();
		}
	}

	protected override void UpdateImpl() {
		if (Time.timeScale <= 0.0f) return;
		stateMachine.Update();
	}

	void ConstructUpdate() {
		hitAction = null;

		stateMachine.SetState(State.Wait);
	}

	void ConstructExit() {
		constructed = true;
	}

	void WaitEnter() {
		hitAction = null;
		pivotElapsedTime = 0.0f;

		pivotFrom = ToRelativePositionFromCamera(transform.position);
		pivotTo = pivotFrom;
		pivotTo.x -= 64.0f;

		motionElapsedTime = 0.0f;

		motionFrom = Vector3.zero;
		motionTo = Vector3.zero;

		// Random starting direction; MoveEnter adds 105 to 135 degrees per hop, so three hops come
		// roughly once around the circle.
		motionAngle = Random.Range(0.0f, 360.0f);

		// Hop time grows with radius: the default 8 gives 1/16 + 8/32 = 0.3125 s per hop, and
		// Pause holds for twice that, 0.625 s.
		motionSeconds = 1.0f / 16.0f + radius / 32.0f;

		if (transform.parent != null) {
			transform.parent.DetachChildren();
		}
	}

	void WaitUpdate() {
		// motionElapsedTime doubles as the wait timer here; pivotElapsedTime is not advanced, so
		// the drift begins only at Move.
		if (motionElapsedTime >= waitSeconds) {
			stateMachine.SetState(State.Move);
		} else {
			motionElapsedTime += Time.deltaTime;
		}
	}

	void MoveEnter() {
		hitAction = HitOtherObject;
		motionAngle += Random.Range(105.0f, 135.0f);
		motionElapsedTime = 0.0f;

		// Each hop starts where the last one ended; the first starts from the pivot itself because
		// WaitEnter zeroed motionTo.
		motionFrom = motionTo;
		// Rotating Vector3.right about the z axis by motionAngle gives a point on a circle of the
		// given radius in the x-y plane.
		motionTo   = Quaternion.AngleAxis(motionAngle, Vector3.forward) * Vector3.right * radius;
	}

	void MoveUpdate() {
		var pivotRate = pivotElapsedTime / moveSeconds;
		var pivotP    = Easing.Apply(pivotFrom, pivotTo, Mathf.Clamp01(pivotRate), Easing.Type.Linear);

		var motionRate = motionElapsedTime / motionSeconds;
		var motionP    = Easing.Apply(motionFrom, motionTo, Mathf.Clamp01(motionRate), Easing.Type.InOutCirc);

		transform.position = ToAbsolutePosition(pivotP + motionP);

		if (motionRate > 1.0f) {
			stateMachine.SetState(State.Pause);
		}
		// Checked after the hop end, so when both run out on the same frame the Stop request is
		// made last and the object is deactivated.
		if (pivotRate > 1.0f) {
			stateMachine.SetState(State.Stop);
			gameObject.SetActive(false);
		}

		motionElapsedTime += Time.deltaTime;
		pivotElapsedTime  += Time.deltaTime;
	}

	void PauseEnter() {
		motionElapsedTime = 0.0f;
	}

	void PauseUpdate() {
		// Holds at the hop's end point while the pivot keeps drifting.
		var backP = motionTo;

		var seconds    = motionSeconds * 2.0f;
		var motionRate = motionElapsedTime / seconds;
		var pivotRate  = pivotElapsedTime / moveSeconds;

		var pivotP = Easing.Apply(pivotFrom, pivotTo, Mathf.Clamp01(pivotRate), Easing.Type.Linear);
		transform.position = ToAbsolutePosition(pivotP + backP);

		if (motionRate > 1.0f) {
			stateMachine.SetState(State.Move);
		}
		if (pivotRate > 1.0f) {
			stateMachine.SetState(State.Stop);
			gameObject.SetActive(false);
		}

		motionElapsedTime += Time.deltaTime;
		pivotElapsedTime  += Time.deltaTime;
	}

	void DeadEnter() {
		hitAction = null;
		motionElapsedTime = 0.0f;

		// Unlike Move and Pause, this stores world position, so the fall ignores later camera
		// motion.
		motionFrom = transform.position;

		motionTo = motionFrom;
		motionTo.x += 32.0f;
		motionTo.y -=	32.0f;

		if (animeController != null) {
			animeController.StartDead();
		}
	}

	void DeadUpdate() {
		if (Time.frameCount % 3 == 0) {
			EmitSmog();
		}

		var p = transform.position;
		p.x = Easing.Apply(motionFrom.x, motionTo.x, Mathf.Clamp01(motionElapsedTime), Easing.Type.Linear);
		p.y = Easing.Apply(motionFrom.y, motionTo.y, Mathf.Clamp01(motionElapsedTime), Easing.Type.InQuad);
		transform.position = p;

		motionElapsedTime += Time.deltaTime;
		if (motionElapsedTime > 1.0f) {
			stateMachine.SetState(State.Stop);
			gameObject.SetActive(false);
		}
	}

	void HitOtherObject(Collider2D other) {
		if (! other.tag.Equals("Player")) return;

		var controller = other.GetComponent<PlayerController>();
		if (controller == null) return;
		if (controller.IsDead()) return;

		ApplyEffectDefeat(controller);

		if (RefCache.Contains("UFOEvent")) {
			RefCache.Get<IEvent>("UFOEvent").Execution((int)ufoType);
		}

		if (RunCommon.scene != null) {
			RunCommon.scene.AddScore(score, string.Format("{0}(Enemy)", ToString()), enemyType);
			RunCommon.scene.AddFirePoint(firePoint);
		}

		stateMachine.SetState(State.Dead);
		hitAction = null;
	}

    Vector3 ToRelativePositionFromCamera(Vector3 position) {
        // Without a camera transform both conversions leave positions unchanged, treating them as
        // world coordinates.
        if (cameraTransform == null) return position;
        return position - cameraTransform.position;
    }

    Vector3 ToAbsolutePosition(Vector3 position) {
        if (cameraTransform == null) return position;
        return position + cameraTransform.position;
    }

}
