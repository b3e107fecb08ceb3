/*
 * Pulses the object's local scale between defaultScale and animeScale, but only while it is
 * visible to a camera. Construct precomputes the reciprocal of intervalTime once, and Run then
 * lerps the scale on its driven frames. Re-enabling an already constructed object resumes directly
 * in Run.
 */
using UnityEngine;

/// <summary>HeartAnimation</summary>
public class HeartAnimation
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

	/// <summary>アニメの基本の大きさ。</summary>
	public Vector3 defaultScale = new Vector3(1.125f, 1.125f, 1f);
	/// <summary>アニメで拡縮する大きさ。</summary>
	public Vector3 animeScale = new Vector3(0.875f, 0.875f, 1f);
	/// <summary>アニメにかかる時間。</summary>
	public float intervalTime = 0.5f;

	/// <summary>コンストラクト済みか。</summary>
	private bool constructed;

	/// <summary>可視化。</summary>
	private bool visibled = true;

	/// <summary>一回分の時刻を計算する代わり。</summary>
	private float reciprocal = 2.0f;

	////////////////////////////////////////////////////////////////

	/// <summary>Awake</summary>
	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate, null);
		this.stateMachine.Add(State.Run, null, this.RunUpdate, null);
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

	/// <summary>OnBecameVisible</summary>
	private void OnBecameVisible()
	{
		this.visibled = true;
	}

	/// <summary>OnBecameInvisible</summary>
	private void OnBecameInvisible()
	{
		this.visibled = false;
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
		// Example: intervalTime 0.5 gives reciprocal 2.
		this.reciprocal = 1.0f / this.intervalTime;
		this.constructed = true;
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>RunUpdate</summary>
	private void RunUpdate()
	{
		// 画面外だと更新しない.
		if (this.visibled == false)
		{
			return;
		}

		// 間引く.
		if ((Time.frameCount & 0x03) != 1)
		{
			return;
		}

		// Example: intervalTime 0.5 and Time.time 0.7 give PingPong 0.3, times 2 is 0.6. The scale
		// is then 1.125 + (0.875 - 1.125) * 0.6 = 0.975 on x and y.
		this.transform.localScale = Vector3.Lerp(
			this.defaultScale
		,	this.animeScale
		,	Mathf.PingPong(Time.time, this.intervalTime) * this.reciprocal);
	}
}
