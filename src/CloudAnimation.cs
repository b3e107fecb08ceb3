/*
 * Squashes and stretches a cloud's Y scale while it is on screen. Awake builds a two-state machine
 * and registers UpdateImpl with UpdateProxy. The Construct state captures the two target scales
 * and moves straight to Run, which blends between them on one frame in four. OnBecameVisible and
 * OnBecameInvisible set the visibled flag that RunUpdate checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudAnimation : MonoBehaviourExtends
{
	public float defaultScaleY = 1.1f;
	public float animeScaleY = 0.9f;
	public float intervalTime = 0.25f;

	/// <summary>
	/// Holds 1 / intervalTime and is recomputed in ConstructEnter. The initial 4 matches the
	/// default intervalTime of 0.25.
	/// </summary>
	private float reciprocal = 4f;
	private Vector3 defaultScale = new Vector3(1f, 1f, 1f);
	private Vector3 animeScale = new Vector3(1f, 1f, 1f);
	private bool visibled = true;

	// ステートマシン.
	private StateMachine<State> stateMachine;		// ステートマシン.

	// 状態
	private enum State
	{
		Construct,		// リソース構築待ち.
		Run,			// 実行.
	}

	//-------------------------------------
	// 初期化.
	//-------------------------------------
	void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, this.ConstructEnter, this.ConstructUpdate, null);
		this.stateMachine.Add(State.Run, null, this.RunUpdate, null);
		this.stateMachine.SetState(State.Construct);

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}
	
	//-------------------------------------
	// Visible
	//-------------------------------------
	private void OnBecameVisible()
	{
		this.visibled = true;
	}
	//-------------------------------------
	// Invisible
	//-------------------------------------
	private void OnBecameInvisible()
	{
		this.visibled = false;
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	void OnEnable()
	{
		if (this.stateMachine != null)
		{
			//------------------
			//処理登録.
			UpdateProxy.Add(this.UpdateImpl);
		}
	}

	//-------------------------------------
	// 無効化.
	//-------------------------------------
	void OnDisable()
	{
		//------------------
		//処理登録解除.
		UpdateProxy.Remove(this.UpdateImpl);
	}
	
	//-------------------------------------
	// 更新処理.
	//-------------------------------------
	private void UpdateImpl()
	{
		// 状態の更新.
		this.stateMachine.Update();
	}

	//-------------------------------------
	// 参照構築開始.
	//-------------------------------------
	private void ConstructEnter()
	{
		// With intervalTime 0.25, reciprocal is 4, so PingPong output in [0, 0.25] maps to a lerp
		// factor in [0, 1]. A zero intervalTime would make it infinite.
		this.reciprocal = 1f / this.intervalTime;
		// X and Z keep the transform's current scale; only Y is replaced by the configured values.
		this.defaultScale = new Vector3(this.transform.localScale.x, this.defaultScaleY, this.transform.localScale.z);
		this.animeScale = new Vector3(this.transform.localScale.x, this.animeScaleY, this.transform.localScale.z);
	}
	private void ConstructUpdate()
	{
		// 参照取得.
		this.stateMachine.SetState(State.Run);
	}

	//-------------------------------------
	// 実行
	//-------------------------------------
	private void RunUpdate()
	{
		// カメラ内にいなければ何もしない 
		// 4フレームに一回更新して負荷を軽減する 
		if (!this.visibled || (Time.frameCount & 3) != 2) 
		{ 
			// Time.frameCount & 3 equals 2 only on frames 2, 6, 10 and so on. A hidden cloud is
			// never rescaled.
			return;
		}
		
		// Example: Time.time 0.35 with intervalTime 0.25 gives PingPong 0.15, and times 4 that is
		// 0.6. Y then lies 60% of the way from defaultScaleY to animeScaleY.
		this.transform.localScale = Vector3.Lerp(this.defaultScale, this.animeScale, Mathf.PingPong(Time.time, this.intervalTime) * this.reciprocal);
	}
}
