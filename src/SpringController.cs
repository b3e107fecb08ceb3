/*
 * Bounces the player when it touches the spring. On the first Player-tagged touch after
 * initialization, it calls Spring with springForce on the cached PlayerController and sets the
 * animator's action flag. After that it ignores touches until it is re-enabled. Construct waits
 * for an animator and a SpriteRenderer, sets sorting order 10, and marks construction done on
 * exit. Initialize resets the animator flags, and Run arms the touch handler.
 */
using System;
using UnityEngine;

/// <summary>
/// バネの制御クラス
/// </summary>
public class SpringController : MonoBehaviourExtends {
	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		Construct,		///< 構築
		Initialize,		///< 初期化
		Run,			///< 動作
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake() {
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, this.ConstructEnter, this.ConstructUpdate, this.ConstructExit);
		this.stateMachine.Add(State.Initialize, this.InitializeEnter, this.InitializeUpdate);
		this.stateMachine.Add(State.Run, this.RunEnter);
		this.stateMachine.SetState(State.Construct);
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>
	/// 接触時の処理
	/// </summary>
	/// <param name="other">接触対象</param>
	private void OnTriggerEnter2D(Collider2D other) {
		if (this.hitAction != null) {
			this.hitAction.Invoke(other);
		}
	}

	/// <summary>
	/// アクティブ開始
	/// </summary>
	private void OnEnable() {
		if (this.stateMachine != null) {
			// Re-enabling after construction goes to Initialize, so the spring resets its
			// animation and can fire again.
			this.stateMachine.SetState(this.constructed ? State.Initialize : State.Construct);
			UpdateProxy.Add(this.UpdateImpl);
		}
	}

	/// <summary>
	/// Disable時にUpdate関数を切る
	/// </summary>
	private void OnDisable() {
		UpdateProxy.Remove(this.UpdateImpl);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateImpl() {
		this.stateMachine.Update();
	}

	/// <summary>
	/// 構築時開始処理
	/// </summary>
	private void ConstructEnter() {
		hitAction = null;
	}

	/// <summary>
	/// 構築時更新処理
	/// </summary>
	private void ConstructUpdate() {
		if (this.animator == null){
			return;
		}
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		// A missing renderer converts to false here, so construction retries next frame.
		if (!spriteRenderer) {
			return;
		}
		spriteRenderer.sortingOrder = 10;
		this.stateMachine.SetState(State.Initialize);
	}

	/// <summary>
	/// 構築時終了処理
	/// </summary>
	private void ConstructExit() {
		// This is set only when leaving Construct, so an object disabled during construction
		// starts from Construct again when re-enabled.
		this.constructed = true;
	}

	/// <summary>
	/// 初期化時開始処理
	/// </summary>
	private void InitializeEnter() {
		this.animator.SetBool("action", false);
		this.animator.SetBool("reset", true);
		// Touches are ignored until Run is entered.
		this.hitAction = null;
	}

	/// <summary>
	/// 初期化時更新処理
	/// </summary>
	private void InitializeUpdate() {
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>
	/// 動作時開始処理
	/// </summary>
	private void RunEnter() {
		this.hitAction = this.HitOtherObject;
	}

	/// <summary>
	/// プレーヤー以外と接触したとき
	/// </summary>
	/// <param name="other">オブジェクト</param>
	private void HitOtherObject(Collider2D other) {
		if (!other.tag.Equals(SpringController.HIT_TARGET_TAG)) {
			return;
		}
		PlayerController playerController = RefCache.Get<PlayerController>(SpringController.PLAYER_CONTROLLER_CACHE_KEY);
		playerController.Spring(springForce);

		this.animator.SetBool("action", true);
		this.animator.SetBool("reset", false);
		// Clearing the handler means one contact gives one bounce; later contacts do nothing until
		// Initialize runs again.
		this.hitAction = null;
	}

	private const string HIT_TARGET_TAG = "Player";
	private const string PLAYER_CONTROLLER_CACHE_KEY = "PlayerController";
	private StateMachine<State> stateMachine;	///< 状態機械
	private Action<Collider2D> hitAction;		///< 接触時の処理
	private bool constructed;					///< 構築が完了したかどうか
	public float springForce = 40.0f;			///< 跳ねる力
}
