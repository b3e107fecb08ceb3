/*
 * A decoy pattern that drifts from x -32 to 32 over ten seconds while hopping around its moving
 * pivot: each Run eases to a new point on a 1.5-unit circle in 0.25 s, then Pause holds there for
 * 0.5 s. Initialize has no update handler; it picks the height and starting angle, then goes
 * straight to Run.
 */
using UnityEngine;


public class UFOMoveType2 : UFOMoveTypeBase {
	enum State {
		Initialize,
		Run,
		Pause,
		Stop,
	}

	const  float		RUN_TIME			= 0.25f;
	const  float		PAUSE_TIME			= 0.50f;
	const  float		RADIUS				= 1.50f;
	const  float		PLAY_TIME			= 10.0f;

	StateMachine<State>	stateMachine		= null;
	float				pivotElapsedTime	= 0.0f;
	float				motionElapsedTime	= 0.0f;

	float				motionAngle			= 0.0f;

	Vector3				pivotFrom			= new Vector3(-32,  3, 10);
	Vector3				pivotTo				= new Vector3( 32,  3, 10);
	Vector3				motionFrom			= Vector3.zero;
	Vector3				motionTo			= Vector3.zero;

	public override void Awake() {
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Initialize, InitializeEnter, null, null);
		stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
		stateMachine.Add(State.Pause, PauseEnter, PauseUpdate, null);
		stateMachine.Add(State.Stop, null, null, null);
		stateMachine.SetState(State.Initialize);
	}

	public override void Update() {
		if (Time.timeScale <= 0.0f) return;
		stateMachine.Update();
	}

	void InitializeEnter() {
		completed = false;

		pivotElapsedTime = 0.0f;
		pivotFrom.y = pivotTo.y = Random.Range(2.0f, 4.0f);

		motionFrom = pivotFrom;
		motionTo = pivotFrom;

		motionAngle = Random.Range(0.0f, 360.0f);

		stateMachine.SetState(State.Run);
	}

	void RunEnter() {
		// Each hop turns 105 to 135 degrees further, so consecutive points form roughly a triangle
		// around the pivot.
		motionAngle += Random.Range(105.0f, 135.0f);
		motionElapsedTime = 0.0f;

		motionFrom = motionTo;
		// Rotating Vector3.right about the z axis gives a point on the RADIUS circle.
		motionTo   = Quaternion.AngleAxis(motionAngle, Vector3.forward) * Vector3.right * RADIUS;
	}

	void RunUpdate() {
		var pivotRate = pivotElapsedTime / PLAY_TIME;
		var pivotP    = Easing.Apply(pivotFrom, pivotTo, Mathf.Clamp01(pivotRate), Easing.Type.Linear);

		var motionRate = motionElapsedTime / RUN_TIME;
		var motionP    = Easing.Apply(motionFrom, motionTo, Mathf.Clamp01(motionRate), Easing.Type.InOutCirc);

		position = pivotP + motionP;

		if (motionRate > 1.0f) {
			stateMachine.SetState(State.Pause);
		}
		// Checked after the hop end so that, when both run out on the same frame, completion and
		// Stop are requested last.
		if (pivotRate > 1.0f) {
			completed = true;
			stateMachine.SetState(State.Stop);
		}

		motionElapsedTime += Time.deltaTime;
		pivotElapsedTime  += Time.deltaTime;
	}

	void PauseEnter() {
		motionElapsedTime = 0.0f;
	}

	void PauseUpdate() {
		// The pivot keeps moving during the hold, so the UFO still drifts while its offset stays
		// at the hop target.
		var backP = motionTo;

		var motionRate = motionElapsedTime / PAUSE_TIME;
		var pivotRate  = pivotElapsedTime / PLAY_TIME;

		var pivotP = Easing.Apply(pivotFrom, pivotTo, Mathf.Clamp01(pivotRate), Easing.Type.Linear);
		position = pivotP + backP;

		if (motionRate > 1.0f) {
			stateMachine.SetState(State.Run);
		}
		if (pivotRate > 1.0f) {
			completed = true;
			stateMachine.SetState(State.Stop);
		}

		motionElapsedTime += Time.deltaTime;
		pivotElapsedTime  += Time.deltaTime;
	}

}
