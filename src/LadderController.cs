/*
 * Keeps a ladder's sprites and colliders hidden until the player enters ladder mode near it.
 * Construct gathers the SpriteRenderers on this object and its children and the Collider2Ds on
 * this object, waiting for the shared RunCommon references. Refresh waits out a resurrection and
 * Initialize disables everything. Ready re-enables all of them once isLadderMode is set and the
 * ladder is at most 64 units ahead of the camera; after that, Wait does nothing. Re-enabling a
 * constructed ladder starts again from Refresh.
 */
using UnityEngine;

public class LadderController : MonoBehaviourExtends
{
	// ステートマシン.
	private StateMachine<State> stateMachine;		// ステートマシン.

	// 状態
	private enum State
	{
		Construct,
		Refresh,
		Initialize,
		Ready,
		Wait,
	}

	// コンストラクトフラグ.
	private bool constructed = false;

	// リフレッシュフラグ.
	private bool refreshed = false;

	// 初期化用の変数.
	private SpriteRenderer[] renderers = null;
	private Collider2D[] colliders = null;
	
	//-------------------------------------
	// 初期化.
	//-------------------------------------
	void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate, null);
		this.stateMachine.Add(State.Refresh, null, this.RefreshUpdate, null);
		this.stateMachine.Add(State.Initialize, null, this.InitializeUpdate, null);
		this.stateMachine.Add(State.Ready, null, this.ReadyUpdate, null);
		// Wait has no callbacks, so the ladder stays shown until the object is re-enabled.
		this.stateMachine.Add(State.Wait, null, null, null);
		this.stateMachine.SetState(State.Construct);

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
	}

	//-------------------------------------
	// 有効化.
	//-------------------------------------
	void OnEnable()
	{
		if (this.stateMachine == null)
			return;

		// Each re-enable passes through Refresh and then Initialize, which hides the ladder again.
		this.stateMachine.SetState(this.constructed ? State.Refresh : State.Construct);

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);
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
		this.stateMachine.Update();
	}

	//-------------------------------------
	// 構築処理.
	//-------------------------------------
	private void ConstructUpdate()
	{
		// 参照取得.
		this.renderers = this.GetComponentsInChildren<SpriteRenderer>();
		this.colliders = this.GetComponents<Collider2D>();

		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.player, RunCommon.camera, this.renderers, this.colliders))
			return;
		// GetComponents calls return empty arrays rather than null when nothing matches, so the
		// check above mostly waits on the RunCommon references.
		this.constructed = true;

		// 状態を切り替えます.
		this.stateMachine.SetState(State.Refresh);
	}

	//-------------------------------------
	// リフレッシュ処理.
	//-------------------------------------
	private void RefreshUpdate()
	{
		// まだリフレッシュしていないならリフレッシュします.
		if(this.refreshed == false && RunCommon.scene.resurrected)
		{
			// refreshed only changes here and latches true once a player exists, so this wait
			// happens at most once per ladder.
			this.refreshed = RunCommon.player != null;
			return;
		}

		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.player, RunCommon.camera))
			return;

		// 状態を切り替えます.
		this.stateMachine.SetState(State.Initialize);
	}

	//-------------------------------------
	// 初期化処理.
	//-------------------------------------
	private void InitializeUpdate()
	{
		// 非表示にしていきます.
		for (int i=0; i<this.renderers.Length; ++i)
		{
			this.renderers[i].enabled = false;
		}
		for(int i=0; i<this.colliders.Length; ++i)
		{
			this.colliders[i].enabled = false;
		}

		// 状態を切り替えます.
		this.stateMachine.SetState(State.Ready);
	}

	//-------------------------------------
	// 登場判定処理.
	//-------------------------------------
	private void ReadyUpdate()
	{
		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.player, RunCommon.camera))
			return;

		// プレイヤーが梯子モードでなければリターンします.
		if(RunCommon.player.isLadderMode == false)
			return;

		// Example: ladder x 100 and camera x 40 give a gap of 60, within 64, so the ladder
		// appears. With the camera at x 30 the gap is 70 and it stays hidden.
		if(this.transform.position.x - RunCommon.camera.transform.position.x > 64f)
			return;

		// 表示をしていきます.
		for (int i=0; i<this.renderers.Length; ++i)
		{
			this.renderers[i].enabled = true;
		}
		for(int i=0; i<this.colliders.Length; ++i)
		{
			this.colliders[i].enabled = true;
		}

		// 状態を切り替えます.
		this.stateMachine.SetState(State.Wait);
	}
}
