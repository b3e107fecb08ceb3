/*
 * Squashes the object's Y scale back and forth after a delay. A state machine waits delayTime,
 * then oscillates Y between minScaleY and 1 until EnemyDead switches it to Dead, which has no
 * handlers. Updates arrive through UpdateProxy while the object is enabled, and are skipped while
 * time is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBoundScaleMotion : MonoBehaviourExtends
{
	public float delayTime;
	public float moveSecondTime;
	public float minScaleY;
	private float elapsedTime;
	public float gap;

	private float maxScaleY = 1;
	private float period;
	private float start;

	private enum State
	{
		Wait,
		Move,
		Dead,
	}

	private StateMachine<State> stateMachine;

	void Awake ()
	{
		stateMachine = new StateMachine<State> ();
		stateMachine.Add (State.Wait, WaitEnter, WaitUpdate, WaitExit);
		stateMachine.Add (State.Move, MoveEnter, MoveUpdate, null);
		stateMachine.Add (State.Dead, null, null, null);

		stateMachine.SetState (State.Wait);

		UpdateProxy.Add (UpdateImpl);
	}
	
	void OnEnable ()
	{
		if (null == stateMachine) {
			return;
		}

		stateMachine.SetState (State.Wait);

		UpdateProxy.Add (UpdateImpl);
	}

	void OnDisable ()
	{
		UpdateProxy.Remove (UpdateImpl);
	}

	void UpdateImpl ()
	{
		if (0 < Time.deltaTime) {
			stateMachine.Update ();
		}
	}

	void WaitEnter ()
	{
		elapsedTime = 0;
	}

	void WaitUpdate ()
	{
		elapsedTime += Time.deltaTime;

		if (elapsedTime < delayTime) {
			return;
		}

		stateMachine.SetState (State.Move);
	}

	void WaitExit ()
	{
	}

	void MoveEnter ()
	{
		elapsedTime = 0;

		period = moveSecondTime * 0.5f;
		// Moving start back by gap makes the oscillation begin gap seconds into its cycle.
		start = Time.time - gap;
	}

	void MoveUpdate ()
	{
		Vector3 scale = transform.localScale;

		// PingPong over half of moveSecondTime ramps 0→1→0, so one full cycle takes
		// moveSecondTime; e.g. moveSecondTime 2 gives period 1, and 1.5s in gives 0.5.
		scale.y = Easing.Apply (minScaleY, maxScaleY, Mathf.PingPong (Time.time - start, period) / period, Easing.Type.OutCubic);

		transform.localScale = scale;
	}

	public void EnemyDead ()
	{
		stateMachine.SetState (State.Dead);
	}
}
