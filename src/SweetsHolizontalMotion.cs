/*
 * Moves the object back and forth along x, between where it stands when a delay ends and
 * moveDistance to the left of that point, with one round trip every moveSecondTime seconds. Wait
 * counts out delayTime and records the endpoints on exit. Move then sets x from Time.time offset
 * by gap, so the phase depends on clock time rather than on accumulated frames. Updates are
 * skipped while Time.deltaTime is zero, and Move holds still while Ferromagnetism reports
 * magnetism. Re-enabling restarts Wait and records new endpoints from the current position.
 */
using UnityEngine;

/// <summary>SweetsHolizontalMotion</summary>
public class SweetsHolizontalMotion
	: MonoBehaviourExtends
{
	/// <summary>Stateの一覧。</summary>
	private enum State
	{
		Wait,
		Move,
	}

	public float delayTime = 0f;
	public float moveSecondTime = 0f;
	public float moveDistance = 0f;
	private Ferromagnetism ferromagnetism;
	private StateMachine<State> stateMachine;
	private float elapsedTime;
	private float defaultPositionX;
	private float endPositionX;
	/// <summary>ゆらぎ幅。</summary>
	public float gap;
	private float period;
	private float start;

	////////////////////////////////////////////////////////////////

	/// <summary>Awake</summary>
	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Wait, this.WaitEnter, this.WaitUpdate, this.WaitExit);
		this.stateMachine.Add(State.Move, this.MoveEnter, this.MoveUpdate, null);
		this.stateMachine.SetState(State.Wait);
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>OnEnable</summary>
	private void OnEnable()
	{
		if (this.stateMachine == null)
		{
			return;
		}
		this.stateMachine.SetState(State.Wait);
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>OnDisable</summary>
	private void OnDisable()
	{
		UpdateProxy.Remove(this.UpdateImpl);
	}

	/// <summary>UpdateImpl</summary>
	private void UpdateImpl()
	{
		// ポーズを考慮して、地味に Time.deltaTime で特殊対策。
		// SweetsHolizontalMotion は特に大量に配置されるので、意味がある。
		if (Time.deltaTime > 0f)
		{
			this.stateMachine.Update();	// ステート更新.
		}
	}

	////////////////////////////////////////////////////////////////

	/// <summary>WaitEnter</summary>
	private void WaitEnter()
	{
		this.elapsedTime = 0f;
		// Fetched each time Wait begins. MoveUpdate reads it without a null check, so the object
		// needs a Ferromagnetism component.
		this.ferromagnetism = this.GetComponent<Ferromagnetism>();
	}

	/// <summary>WaitUpdate</summary>
	private void WaitUpdate()
	{
		this.elapsedTime += Time.deltaTime;
		if (this.elapsedTime < this.delayTime)
		{
			return;
		}
		this.stateMachine.SetState(State.Move);
	}

	/// <summary>WaitExit</summary>
	private void WaitExit()
	{
		this.defaultPositionX = this.transform.position.x;
		// Example: x 10 and moveDistance 3 give endpoints 10 and 7.
		this.endPositionX = this.transform.position.x - this.moveDistance;
	}

	/// <summary>MoveEnter</summary>
	private void MoveEnter()
	{
		this.elapsedTime = 0f;
		// PingPong covers one leg per period, so the period is half the trip time. Example:
		// moveSecondTime 2 gives period 1, reaching the far end at 1 s and returning by 2 s.
		this.period = this.moveSecondTime * 0.5f;
		// gap shifts the phase. Example: gap 0.5 with period 1 starts halfway toward the end
		// point.
		this.start = Time.time - this.gap;
	}

	/// <summary>MoveUpdate</summary>
	private void MoveUpdate()
	{
		// 磁力中はこのステートを終了しない.
		if (this.ferromagnetism.activeMagnetic)
		{
			return;
		}

		var position = this.transform.position;
		// The phase comes from Time.time, so time spent magnetised is not subtracted; when
		// magnetism ends, x resumes at its clock-based phase.
		position.x = Easing.Apply(this.defaultPositionX, this.endPositionX,
			Mathf.PingPong(Time.time - this.start, period) / period, Easing.Type.Linear);
		this.transform.position = position;
	}
}
