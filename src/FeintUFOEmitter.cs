/*
 * Spawns decoy UFOs from a pool on a repeating timer set by FeintUFOSettings. The state machine
 * waits for the scene to finish initializing, holds for delayTime, then alternates Emit and Pause
 * with no end; each Emit allocates a UFO, gives it a weighted-random move type and sprite, and
 * starts it. Updates are skipped while time is paused or the scene is in fire mode, which freezes
 * the timers.
 */
using UnityEngine;
using UnityEngine.Events;

public class FeintUFOEmitter : MonoBehaviour {
	enum State {
		Initialize,
		Wait,
		Emit,
		Pause,
		Stop,
	}

	public FeintUFOSettings		settings;
	public GameObject			ufoObject;

	StateMachine<State> stateMachine		= null;
	float				elapsedTime					= 0.0f;
	float				pauseTime					= 0.0f;

	bool isSpecialTime {
		get {
			if (! RefCache.Contains("UFOEvent")) return false;
			// When the cached UFOEvent reports isRareUp, sprites come from the special table
			// instead of the normal one.
			return RefCache.Get<UFOEvent>("UFOEvent").isRareUp;
		}
	}

    void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate, null);
		stateMachine.Add(State.Wait,       WaitEnter,       WaitUpdate,       null);
		stateMachine.Add(State.Emit,       EmitEnter,       null,             null);
		stateMachine.Add(State.Pause,      PauseEnter,      PauseUpdate,      null);
		stateMachine.Add(State.Stop,       null,            null,             null);
		stateMachine.SetState(State.Initialize);

		UpdateProxy.Add(UpdateImpl);
	}

	void OnEnable() {
		if (stateMachine != null) {
			stateMachine.SetState(State.Initialize);
			UpdateProxy.Add(UpdateImpl);
		}
	}

	void OnDisable() {
		if (stateMachine != null) {
			stateMachine.SetState(State.Stop);
			stateMachine.Update();
			UpdateProxy.Remove(UpdateImpl);
		}
	}

    void UpdateImpl() {
		if (Time.timeScale <= 0.0f) return;
		if (RunCommon.scene == null) return;
		if (RunCommon.scene.isFireMode) return;

		stateMachine.Update();
	}

	void InitializeEnter() {
	}

	void InitializeUpdate() {
		if (RunCommon.scene == null) return;
		if (! RunCommon.scene.initialized) return;

		stateMachine.SetState(State.Wait);
	}

	void WaitEnter() {
		elapsedTime = 0.0f;
	}

	void WaitUpdate() {
		if (elapsedTime < settings.delayTime) {
			elapsedTime += Time.deltaTime;
		} else {
			stateMachine.SetState(State.Emit);
		}
	}

	void EmitEnter() {
		var moveType = settings.SelectMoveType();
		var sprite = isSpecialTime ? settings.SelectSpriteSpecial() : settings.SelectSpriteNormal();

		var ufo = PoolContainer.GetPool(ufoObject).AllocateInstance();
		var controller = ufo.GetComponent<FeintUFOController>();

		controller.BeginMove(moveType, sprite);

		// Emit has no update handler; it spawns once on entry and moves straight on to Pause.
		stateMachine.SetState(State.Pause);
	}

	void PauseEnter() {
		var min = settings.intervalBaseTime - settings.amplitudeTime / 2.0f;
		var max = settings.intervalBaseTime + settings.amplitudeTime / 2.0f;

		// The interval is centred on intervalBaseTime with a total spread of amplitudeTime; base
		// 10 and amplitude 4 give a pause between 8 and 12 seconds.
		pauseTime = Random.Range(min, max);
		elapsedTime = 0.0f;
	}

	void PauseUpdate() {
		if (elapsedTime < pauseTime) {
			elapsedTime += Time.deltaTime;
		} else {
			stateMachine.SetState(State.Emit);
		}
	}
}
