/*
 * A decoy pattern that crosses from x -32 to 32 over ten seconds at a random height between 2 and
 * 4, bobbing on a sine wave; positions are offsets from the camera.
 */
using UnityEngine;


public class UFOMoveType1 : UFOMoveTypeBase {
	enum State {
		Run,
		Stop,
	}

    const	float		AMPLITUDE		= 0.5f;
    const	float		PLAY_TIME		= 10.0f;

	Vector3				from			= new Vector3(-32,  3, 10);
	Vector3				to				= new Vector3( 32,  3, 10);

	StateMachine<State>	stateMachine	= null;
	float				elapsedTime		= 0.0f;

	public override void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
		stateMachine.Add(State.Stop, null, null, null);
		stateMachine.SetState(State.Run);
	}

	public override void Update() {
		if (Time.timeScale <= 0.0f) return;
		stateMachine.Update();
	}

	void RunEnter() {
		completed = false;

		elapsedTime = 0.0f;

		from.y = to.y = Random.Range(2.0f, 4.0f);
		position = from;
	}

	void RunUpdate() {
		var p = position;
		p.x = Easing.Apply(from.x, to.x, Mathf.Clamp01(elapsedTime / PLAY_TIME), Easing.Type.Linear);
		// One sine cycle per second with height 0.5: at elapsedTime 0.25 the offset is +0.5, and
		// at 0.75 it is -0.5.
		p.y = from.y + Mathf.Sin(360.0f * Mathf.Repeat(elapsedTime, 1.0f) * Mathf.Deg2Rad) * AMPLITUDE;
		position = p;

		elapsedTime += Time.deltaTime;

		// completed is what tells FeintUFOController to hide the decoy.
		completed = elapsedTime >= PLAY_TIME;
		if (completed) {
			stateMachine.SetState(State.Stop);
		}
	}

}
