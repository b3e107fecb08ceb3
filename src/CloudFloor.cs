/*
 * Switches a cloud's child floor collider between a passable trigger and a solid platform, based
 * on the player's height and dash mode. Construct waits for the child "InvisibleFloor[Player]"
 * with a BoxCollider2D and for the shared RunCommon references. Refresh then waits out a
 * resurrection and branches on isDashMode. During a dash the floor stays a trigger. In normal
 * running it turns solid once the player's ground check is above the cloud, and turns back to a
 * trigger half a unit below it. Only PlayerRun installs hitAction, which lets trigger contacts
 * push the player upward.
 */
using System;
using UnityEngine;

//-------------------------------------
//! 雲の足場.
//-------------------------------------
public class CloudFloor : MonoBehaviourExtends
{
	private StateMachine<State> stateMachine;		// ステートマシン.
	private Action<Collider2D> hitAction;

	// 状態.
	private enum State
	{
		Construct,		// シーン初期化待ち.
		Refresh,		// ゲーム途中からのリスポーン待ち.
		PlayerDash,		// プレイヤーダッシュ中.
		PlayerRun,		// プレイヤー通常中.
	}

	// コンストラクトフラグ.
	private bool constructed = false;

	// リフレッシュフラグ.
	private bool refreshed = false;

	private Transform playerFloor;
	private BoxCollider2D floorCollider;

	void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, this.ConstructEnter, this.ConstructUpdate, this.ConstructExit);
		this.stateMachine.Add(State.Refresh, this.RefreshEnter, this.RefreshUpdate, null);
		this.stateMachine.Add(State.PlayerDash, this.PlayerDashEnter, this.PlayerDashUpdate, null);
		this.stateMachine.Add(State.PlayerRun, this.PlayerRunEnter, this.PlayerRunUpdate, null);
		this.stateMachine.SetState(State.Construct);

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}

	/// <summary>
	/// Forwards every trigger-stay contact to the handler set by the current state; states that
	/// clear hitAction ignore contacts.
	/// </summary>
	void OnTriggerStay2D(Collider2D other)
	{
		if (this.hitAction != null)
		{
			this.hitAction(other);
		}
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	void OnEnable()
	{
		if (this.stateMachine != null)
		{
			// After the first successful construction, re-enabling skips the child lookup and
			// resumes from Refresh.
			this.stateMachine.SetState((this.constructed) ? State.Refresh : State.Construct);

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
	// 構築開始.
	//-------------------------------------
	private void ConstructEnter()
	{
		this.hitAction = null;
	}
	//-------------------------------------
	// 構築処理.
	//-------------------------------------
	private void ConstructUpdate()
	{
		// 初期化.
		this.playerFloor = this.transform.Find("InvisibleFloor[Player]");
		// While the child or any reference is missing, the method returns and the state stays
		// Construct, so the lookup retries on the next update.
		if (this.playerFloor == null)
			return;

		this.floorCollider = this.playerFloor.GetComponent<BoxCollider2D>();
		if (this.floorCollider == null)
			return;

		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.player))
			return;

		// トリガー処理の有効化.
		this.floorCollider.isTrigger = true;
		// Leaving Construct runs ConstructExit, which sets constructed so that later enables start
		// at Refresh.
		this.stateMachine.SetState(State.Refresh);
	}
	//-------------------------------------
	// 構築完了.
	//-------------------------------------
	private void ConstructExit()
	{
		this.constructed = true;
	}

	//-------------------------------------
	// リフレッシュ開始.
	//-------------------------------------
	private void RefreshEnter()
	{
		this.hitAction = null;
	}
	//-------------------------------------
	// リフレッシュ処理.
	//-------------------------------------
	private void RefreshUpdate()
	{
		// まだリフレッシュしていないならリフレッシュします.
		if (this.refreshed == false && RunCommon.scene.resurrected)
		{
			// refreshed turns true only once a player exists. Until then, every update after a
			// resurrection returns here without changing state.
			this.refreshed = (RunCommon.player != null);
			return;
		}

		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.player))
			return;

		// 状態を切り替えます.
		this.stateMachine.SetState((RunCommon.player.isDashMode) ? State.PlayerDash : State.PlayerRun);
	}

	//-------------------------------------
	// プレイヤーダッシュ開始.
	//-------------------------------------
	private void PlayerDashEnter()
	{
		this.hitAction = null;
		// Makes the floor a trigger for the whole dash, so the player passes through the cloud.
		this.SetCloudFloor(false);
	}
	//-------------------------------------
	// プレイヤーダッシュ処理.
	//-------------------------------------
	private void PlayerDashUpdate()
	{
		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.player))
			return;
		if (RunCommon.player.isDashMode)
			return;

		// 状態を通常状態にします.
		this.stateMachine.SetState(State.PlayerRun);
	}

	//-------------------------------------
	// プレイヤー通常開始.
	//-------------------------------------
	private void PlayerRunEnter()
	{
		// Only in this state does OnTriggerStay2D act on contacts.
		this.hitAction = HitOtherObject;
	}
	//-------------------------------------
	// プレイヤー通常処理.
	//-------------------------------------
	private void PlayerRunUpdate()
	{
		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.player))
			return;

		// 状態の更新.
		if (RunCommon.player.isDashMode)
		{
			this.stateMachine.SetState(State.PlayerDash);
		}
		else if(this.OverTheCloud())
		{
			// Between the two thresholds (player Y from cloud Y - 0.5 up to cloud Y), neither
			// branch runs and the floor keeps its last mode.
			this.SetCloudFloor(true);
		}
		else if (this.UnderTheCloud())
		{
			this.SetCloudFloor(false);
		}
	}

	//--------------------------
	// ほかのオブジェクトが接触.
	//--------------------------
	private void HitOtherObject(Collider2D other)
	{
		if (other.tag.Equals("Player") == false)
			return;

		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.camera, RunCommon.player))
			return;

		//------------------
		// カメラ位置把握.
		Transform cameraTransform = RunCommon.camera.transform;
		Transform playerTransform = RunCommon.player.transform;
		// Positive when the camera is ahead of the player on X.
		float camera_distance_x = cameraTransform.position.x - playerTransform.position.x;

		const float CAMERA_RANGE = 14f;
		// Example: camera x 30 and player x 15 give 15, which is above 14, so the player is lifted
		// by 1 unit. At 14 or less nothing happens.
		if (camera_distance_x <= CAMERA_RANGE)
			return;

		// プレイヤーを押し出す.
		Vector3 waPos = playerTransform.position;
		waPos.y += 1f;
		playerTransform.position = waPos;
	}

	//--------------------------
	// プレイヤーが上に行っているかを判定.
	//--------------------------
	private bool OverTheCloud()
	{
		// Strictly above: equal heights count as not over the cloud.
		if (RunCommon.player.groundCheck.position.y <= this.transform.position.y)
			return false;
		return true;
	}

	//--------------------------
	// プレイヤーが下に行っているかを判定.
	//--------------------------
	private bool UnderTheCloud()
	{
		// The lower threshold sits half a unit below the cloud's origin, leaving a band where the
		// floor mode does not change.
		float cloudPos = this.transform.position.y - 0.5f;

		if (RunCommon.player.groundCheck.position.y >= cloudPos)
			return false;
		return true;
	}

	//--------------------------
	// プラットフォームの設定.
	//--------------------------
	private void SetCloudFloor(bool enabled)
	{
		// 反転状態の場合はトリガー解除
		if(this.floorCollider.isTrigger != enabled)
			return;

		// isTrigger is the inverse of enabled: true makes the collider solid and false makes it a
		// trigger. The check above returns when the collider is already in the requested mode.
		this.floorCollider.isTrigger = !enabled;
	}
}
