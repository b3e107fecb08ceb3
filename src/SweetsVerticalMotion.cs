/*
 * Moves the object up and down along y, between where it stands when a delay ends and moveDistance
 * above that point, with one round trip every moveSecondTime seconds. Wait counts out delayTime
 * and records both endpoints on exit. Move then computes y from Time.time offset by gap, so the
 * phase depends on the clock rather than on accumulated frames. The state machine is not stepped
 * while Time.deltaTime is zero, and Move freezes while Ferromagnetism reports magnetism.
 * Re-enabling restarts Wait and records new endpoints from the current position.
 */
using UnityEngine;

/// <summary>SweetsVerticalMotion</summary>
public class SweetsVerticalMotion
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
	private float defaultPositionY;
	private float endPositionY;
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
		// SweetsHolizontalMotion は特に大量に配置されるので、意味があるかも。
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
		// Fetched each time Wait begins. MoveUpdate uses it without a null check, so the object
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
		this.defaultPositionY = this.transform.position.y;
		// Example: y 5 and moveDistance 2 give endpoints 5 and 7. A negative distance moves the
		// object downward instead.
		this.endPositionY = this.transform.position.y + this.moveDistance;
	}

	/// <summary>MoveEnter</summary>
	private void MoveEnter()
	{
		this.elapsedTime = 0f;
		// PingPong covers one leg per period, so the period is half the trip time. Example:
		// moveSecondTime 4 gives period 2, reaching the top at 2 s and returning by 4 s.
		this.period = this.moveSecondTime * 0.5f;
		// gap shifts the phase. Example: gap 1 with period 2 starts halfway up.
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
		// The phase comes from Time.time, so a magnetised stretch is not subtracted; afterwards y
		// resumes at its clock-based phase.
		position.y = Easing.Apply(this.defaultPositionY, this.endPositionY,
			Mathf.PingPong(Time.time - this.start, period) / period, Easing.Type.Linear);
		this.transform.position = position;
	}
}
