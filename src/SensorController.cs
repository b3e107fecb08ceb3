/*
 * Places a needle from a pool near this object once the camera comes within range. The first touch
 * by an object tagged targetTag then plays the needle's start animation. Construct waits for the
 * camera and scene. Initialize clears the hit callback and waits until the scene is initialized
 * and this object is at most 42 units right of the camera, then spawns the needle. Wait arms the
 * hit callback; Stop has no handlers. Disabling the object or calling ClearNeedle deactivates the
 * needle.
 */
using System;
using UnityEngine;

/// <summary>
/// 注射針製御クラス
/// </summary>
public class SensorController : MonoBehaviourExtends {
	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		Construct,	///< 構築
		Initialize,	///< 初期化
		Wait,		///< 待機
		Stop,		///< 停止
	}

	/// <summary>
	/// 状態機械の構築、接触コールバックの登録
	/// </summary>
	private void Awake() {
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate);
		this.stateMachine.Add(State.Initialize, this.InitializeEnter, this.InitializeUpdate);
		this.stateMachine.Add(State.Wait, this.WaitEnter);
		this.stateMachine.Add(State.Stop);
		this.stateMachine.SetState(State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
		EnemyContainers.Add(this);
	}

	/// <summary>
	/// 接触コールバックの実行
	/// </summary>
	/// <param name="other">接触オブジェクト</param>
	private void OnTriggerEnter2D(Collider2D other) {
		// hitAction is null outside Wait and after the first matching hit, so touches at those
		// times are ignored.
		if (this.hitAction != null) {
			this.hitAction.Invoke(other);
		}
	}

	/// <summary>
	/// オブジェクトアクティブ時
	/// </summary>
	private void OnEnable() {
		if (this.stateMachine == null) {
			return;
		}
		this.stateMachine.SetState(this.constructed ?	State.Initialize: State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
		EnemyContainers.Add(this);
	}

	/// <summary>
	/// オブジェクト非アクティブ時
	/// </summary>
	private void OnDisable() {
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();
		UpdateProxy.Remove(this.UpdateImpl);
		EnemyContainers.Remove(this);
		// The needle is deactivated only if it is still parented here. If it has moved under
		// another parent, it is left alone, but the reference is dropped in either case.
		if (this.instance != null && this.instance.transform.parent == this.transform) {
			this.instance.SetActive(false);
		}
		this.instance = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateImpl() {
		this.stateMachine.Update();
	}

	/// <summary>
	/// 構築時の更新
	/// </summary>
	private void ConstructUpdate() {
		if (Util.AnyNull(RunCommon.camera, RunCommon.scene)) {
			return;
		}
		this.constructed = true;
		this.stateMachine.SetState(State.Initialize);
	}

	/// <summary>
	/// 初期化時の開始処理
	/// </summary>
	private void InitializeEnter() {
		this.hitAction = null;
	}

	/// <summary>
	/// 初期化時の更新
	/// </summary>
	private void InitializeUpdate() {
		if (Util.AnyNull(RunCommon.camera, RunCommon.scene)) {
			return;
		}
		if (!RunCommon.scene.initialized) {
			return;
		}
		// For example, with the camera at x 100, spawning waits until this object's x is 142 or
		// less.
		if (this.transform.position.x - RunCommon.camera.transform.position.x > 42.0f) {
			return;
		}
		this.Spawn();
		this.stateMachine.SetState(State.Wait);
	}

	/// <summary>
	/// 待機時の開始処理
	/// </summary>
	private void WaitEnter() {
		this.hitAction = this.HitOtherObject;
	}

	/// <summary>
	/// 対象オブジェクトとの接触時の動作
	/// </summary>
	/// <param name="other">接触オブジェクト</param>
	private void HitOtherObject(Collider2D other) {
		if (!other.tag.Equals(this.targetTag)) {
			return;
		}
		if (this.instance == null) {
			return;
		}
		Animator animator = this.instance.GetComponent<Animator>();
		if (animator != null) {
			animator.Play("Needle@start");
		}
		// Clearing the callback means the animation starts only once per spawn.
		this.hitAction = null;
	}

	/// <summary>
	/// 注射針の生成
	/// </summary>
	private void Spawn() {
		this.instance = PoolContainer.GetPool(this.prefabs).AllocateInstance();
		// The needle sits 13 right and 1.8 up from this object and becomes its child, so it moves
		// with it.
		this.instance.transform.position = this.transform.position + relativePosition;
		this.instance.transform.parent = this.transform;
	}

	/// <summary>
	/// 注射針のクリア
	/// </summary>
	public void ClearNeedle() {
		if (this.instance != null) {
			this.instance.SetActive(false);
		}
		this.instance = null;
		// After this, the sensor stays in Stop until the object is re-enabled, so no new needle
		// spawns.
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();
	}

	public string targetTag;
	public GameObject prefabs;
	private StateMachine<State> stateMachine;	///< 状態機械
	private Action<Collider2D> hitAction;		///< 接触コールバック
	private bool constructed;					///< 構築済みがどうか
	private GameObject instance;				///< 生成された注射針
	private Vector3 relativePosition = new Vector3(13.0f, 1.8f, 0.0f);	///< 生成された注射針の位置
}
