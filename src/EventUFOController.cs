/*
 * Drives an event enemy that waits delaySeconds, then swings back and forth along moveTo until it
 * drifts far from the camera or touches the player and falls away. A StateMachine runs Construct,
 * Wait, Move, Dead and Stop, and is advanced only from UpdateImpl, which is registered with
 * UpdateProxy. Trigger contacts are forwarded to hitAction, which is set only on entering Move, so
 * only a moving UFO can score a hit.
 */
using UnityEngine;
using UnityEngine.Events;


public class EventUFOController : EventUFOBaseController {
	enum State {
		Construct,
		Wait,
		Move,
		Dead,
		Stop,
	}

	public float				delaySeconds = 0.0f;
	public float				moveSeconds = 0.0f;
	public Vector3				moveTo = Vector3.zero;

	StateMachine<State>			stateMachine				= null;
	System.Action<Collider2D>	hitAction					= null;
	/// <summary>
	/// Set once the Construct state has been left, so re-enabling a pooled instance resumes at Wait
	/// instead of repeating Construct.
	/// </summary>
	bool						constructed					= false;

	float						elapsedTime					= 0.0f;
	Vector3						from						= Vector3.zero;
	Vector3						to							= Vector3.one;

	void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
		stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, null);
		stateMachine.Add(State.Move, MoveEnter, MoveUpdate, null);
		stateMachine.Add(State.Dead, DeadEnter, DeadUpdate, null);
		stateMachine.Add(State.Stop, null, null, null);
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
			// Runs one more update after requesting Stop, before UpdateImpl is unregistered and
			// the machine is no longer driven.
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
		elapsedTime = 0.0f;

		if (transform.parent != null) {
			transform.parent.DetachChildren();
		}
	}

	void WaitUpdate() {
		if (elapsedTime > delaySeconds) {
			stateMachine.SetState(State.Move);
		} else {
			elapsedTime += Time.deltaTime;
		}
	}

	void MoveEnter() {
		hitAction = HitOtherObject;
		elapsedTime = 0.0f;

		// Kept at one second or more, which also keeps the divisions in MoveUpdate away from zero.
		moveSeconds = Mathf.Max(moveSeconds, 1.0f);

		from = transform.position;
		to = from + moveTo;
	}

    void MoveUpdate() {
        // PingPong folds elapsed time into a sweep from 0 to 1 and back; with moveSeconds 2 and
        // elapsedTime 3 the ratio 1.5 folds to 0.5, halfway along the return leg.
        var p = Easing.Apply(from, to, Mathf.PingPong(elapsedTime / moveSeconds, 1.0f), Easing.Type.Linear);
        transform.position = p;

        elapsedTime += Time.deltaTime;
        // Wrapping at one full round trip keeps elapsedTime bounded without changing the PingPong
        // result.
        elapsedTime = Mathf.Repeat(elapsedTime, moveSeconds * 2.0f);

        // The camera-distance check runs only on frames whose count is a multiple of 8.
        if ((Time.frameCount & 7) > 0) return;
        if (IsFarFromCamera()) {;
			stateMachine.SetState(State.Stop);
			gameObject.SetActive(false);
		}
	}

	void DeadEnter() {
		hitAction = null;
		elapsedTime = 0.0f;

		from = transform.position;
		to = from;
		to.x += 32.0f;
		to.y -=	32.0f;

		if (animeController != null) {
			animeController.StartDead();
		}
	}

	void DeadUpdate() {
		if (Time.frameCount % 3 == 0) {
			EmitSmog();
		}

		var p = transform.position;
		// x moves linearly while y uses InQuad, so the drop starts slowly and speeds up, giving a
		// curved fall that lasts one second.
		p.x = Easing.Apply(from.x, to.x, Mathf.Clamp01(elapsedTime), Easing.Type.Linear);
		p.y = Easing.Apply(from.y, to.y, Mathf.Clamp01(elapsedTime), Easing.Type.InQuad);
		transform.position = p;

		elapsedTime += Time.deltaTime;
		if (elapsedTime > 1.0f) {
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

}
