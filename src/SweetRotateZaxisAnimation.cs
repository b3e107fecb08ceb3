/*
 * Spins the object about its z axis, one full turn every rotateTime seconds, starting at a phase
 * set by gap. Construct only marks the component ready and moves to Run. Run's enter seeds the
 * elapsed time with gap, so every enable restarts the turn from that offset.
 */
using UnityEngine;

/// <summary>SweetRotateZaxisAnimation</summary>
public class SweetRotateZaxisAnimation
	: MonoBehaviourExtends
{
	/// <summary>Stateの一覧。</summary>
	private enum State
	{
		Construct,
		Run,
	}

	/// <summary>ステートマシン。</summary>
	private StateMachine<State> stateMachine;

	/// <summary>コンストラクト済みか。</summary>
	private bool constructed;

	/// <summary>計算用.</summary>
	private float moveElapsedTime;

	/// <summary>ゆらぎ幅。</summary>
	public float gap;

	/// <summary>一回転にかかる時間。</summary>
	public float rotateTime = 1.0f;

	////////////////////////////////////////////////////////////////

	/// <summary>Awake</summary>
	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate, null);
		this.stateMachine.Add(State.Run, this.RunEnter, this.RunUpdate, null);
		this.stateMachine.SetState(State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>OnEnable</summary>
	private void OnEnable()
	{
		if (this.stateMachine == null)
		{
			return;
		}
		this.stateMachine.SetState(this.constructed ? State.Run : State.Construct);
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
		this.stateMachine.Update();	// ステート更新.
	}

	////////////////////////////////////////////////////////////////

	/// <summary>ConstructUpdate</summary>
	private void ConstructUpdate()
	{
		this.constructed = true;
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>RunEnter</summary>
	private void RunEnter()
	{
		// gap is measured in seconds. With rotateTime 1, a gap of 0.25 starts the turn at 90
		// degrees.
		this.moveElapsedTime = this.gap;
	}

	/// <summary>RunUpdate</summary>
	private void RunUpdate()
	{
		var angle = transform.eulerAngles;
		this.moveElapsedTime += Time.deltaTime;
		// Wraps elapsed back into one period with a single subtraction. Example: rotateTime 1 and
		// elapsed 1.1 give 0.1, which is 36 degrees.
		if (this.moveElapsedTime > this.rotateTime)
		{
			this.moveElapsedTime -= this.rotateTime;
		}
		// Only z is overwritten; the x and y read from the current euler angles are kept.
		angle.z = 360f * (this.moveElapsedTime / this.rotateTime);
		transform.eulerAngles = angle;
	}
}
