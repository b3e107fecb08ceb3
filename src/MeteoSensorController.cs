/*
 * Waits for the player to enter a trigger, then shows a warning guide that tracks the camera, and
 * spawns a pooled meteor prefab once the camera reaches a precomputed point. Construct waits for
 * the RunCommon scene, camera and ground. Initialize hides the renderer and guide until the scene
 * reports initialized. Leaving Initialize installs the trigger handler and computes the spawn X
 * from ground speed and appearTime. PreWait idles until a collider tagged targetTag enters, then
 * Wait plays an alert, moves the guide and finally spawns before Stop. While enabled, the sensor
 * is listed in EnemyContainers.
 */
using System;
using UnityEngine;

//-------------------------------------
//! 隕石出現センサー.
//-------------------------------------
public class MeteoSensorController : MonoBehaviourExtends
{
	public GameObject prefabs;
	public Transform guide;
	
	private StateMachine<State> stateMachine;		// ステートマシン.
	private Action<Collider2D> hitAction;

	// 状態.
	private enum State
	{
		Construct,		// 初期化.
		Initialize,		// シーン初期化待ち.
		PreWait,		// 監視開始前.
		Wait,			// 生成待ち.
		Stop,			// 停止.
	}

	public string targetTag = "Player";

	public float appearTime = 1.5f;

	public float guidePositionX = 17.5f;

	/// <summary>
	/// Added to the sensor's X together with the distance the ground covers in appearTime.
	/// </summary>
	private const float SpawnOffsetX = 31f;
	/// <summary>
	/// The meteor spawns once the spawn point is at most this far ahead of the camera on X.
	/// </summary>
	private const float ActivatePositionX = 24f;
	private Vector3 spawnPosition = Vector3.zero;

	// コンストラクトフラグ.
	private bool constructed = false;

	void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, this.ConstructEnter, this.ConstructUpdate, this.ConstructExit);
		this.stateMachine.Add(State.Initialize, this.InitializeEnter, this.InitializeUpdate, this.InitializeExit);
		this.stateMachine.Add(State.PreWait, null, null, null);
		this.stateMachine.Add(State.Wait, this.WaitEnter, this.WaitUpdate, null);
		this.stateMachine.Add(State.Stop, null, null, null);
		this.stateMachine.SetState(State.Construct);

		//------------------
		//処理登録.
		UpdateProxy.Add(this.UpdateImpl);

		//------------------
		EnemyContainers.Add(this);
	}

	//-------------------------------------
	// 接触判定.
	//-------------------------------------
	void OnTriggerEnter2D(Collider2D other)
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
			// Constructed sensors restart from Initialize, which hides the guide again and
			// recomputes the spawn point on exit.
			this.stateMachine.SetState((this.constructed) ? State.Initialize : State.Construct);
			
			//------------------
			//処理登録.
			UpdateProxy.Add(this.UpdateImpl);

			//------------------
			EnemyContainers.Add(this);
		}
	}

	//-------------------------------------
	// 無効化.
	//-------------------------------------
	void OnDisable()
	{
		// Forces Stop and runs one update right away, before UpdateImpl is unregistered.
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();

		//------------------
		//処理登録解除.
		UpdateProxy.Remove(this.UpdateImpl);

		//------------------
		EnemyContainers.Remove(this);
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
		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.ground))
			return;

		// 次のステートへ.
		this.stateMachine.SetState(State.Initialize);
	}
	//-------------------------------------
	// 構築完了.
	//-------------------------------------
	private void ConstructExit()
	{
		this.constructed = true;
	}

	//-------------------------------------
	// 初期化開始.
	//-------------------------------------
	private void InitializeEnter()
	{
		this.hitAction = null;

		// 描画を切る.
		var renderer = this.GetComponent<Renderer>();
		if (renderer != null)
			renderer.enabled = false;

		// ガイドを切る.
		if (this.guide != null)
			this.guide.gameObject.SetActive(false);
	}

	//-------------------------------------
	// 初期化処理.
	//-------------------------------------
	private void InitializeUpdate()
	{
		// 必要な参照が揃っているかを確認します.
		if (RunCommon.scene == null)
			return;
		if (RunCommon.scene.initialized == false)
			return;

		// 次のステートへ.
		this.stateMachine.SetState(State.PreWait);
	}

	//-------------------------------------
	// 開始前処理.
	//-------------------------------------
	private void InitializeExit()
	{
		// 接触処理の設定.
		this.hitAction = this.HitOtherObject;

		// スポーン位置の算出.
		this.spawnPosition = this.transform.position;
		// Example: sensor x 100, ground velocityX 8 and appearTime 1.5 give 100 + 12 + 31 = 143.
		this.spawnPosition.x += RunCommon.ground.velocityX * this.appearTime + SpawnOffsetX;
	}

	//-------------------------------------
	// 待機開始.
	//-------------------------------------
	private void WaitEnter()
	{
		// Cleared so that further contacts cannot re-enter Wait and replay the alert.
		this.hitAction = null;

		AudioPlayer.PlaySE("Alert");
		this.GuidePositionUpdate();
		// Unlike InitializeEnter, this path and GuidePositionUpdate use guide without a null
		// check, so guide must be assigned.
		this.guide.gameObject.SetActive(true);
	}
	//-------------------------------------
	// 待機処理.
	//-------------------------------------
	private void WaitUpdate()
	{
		// 必要な参照が揃っているかを確認します.
		if (Util.AnyNull(RunCommon.scene, RunCommon.camera, RunCommon.ground))
			return;

		// 場所の更新.
		this.GuidePositionUpdate();

		// Example: spawn x 143 with the camera at 115 gives 28, above 24, so the sensor keeps
		// waiting. With the camera at 119 the gap is 24 and the meteor spawns.
		if (this.spawnPosition.x - RunCommon.camera.transform.position.x > ActivatePositionX)
			return;

		// 設置.
		this.Spawn();

		// ガイドの削除.
		this.guide.gameObject.SetActive(false);

		// 停止.
		this.stateMachine.SetState(State.Stop);
	}

	//--------------------------
	// ほかのオブジェクトが接触.
	//--------------------------
	private void HitOtherObject(Collider2D other)
	{
		if (other.tag.Equals(this.targetTag) == false)
			return;

		// プレイヤー検知.
		this.hitAction = null;
		// hitAction is cleared before the switch, so only the first matching contact counts.
		this.stateMachine.SetState(State.Wait);
	}

	//--------------------------
	// ガイドの位置設定.
	//--------------------------
	private void GuidePositionUpdate()
	{
		Vector3 waPos = this.guide.transform.position;
		// The guide stays guidePositionX ahead of the camera at the sensor's height, moving with
		// the camera every Wait update.
		waPos.x = RunCommon.camera.transform.position.x + guidePositionX;
		waPos.y = this.transform.position.y;
		this.guide.transform.position = waPos;

	}

	//-------------------------------------
	// 設置.
	//-------------------------------------
	private void Spawn()
	{
		// The instance is placed at the point computed when Initialize exited; that point is not
		// updated during Wait.
		var spawned = PoolContainer.GetPool(this.prefabs).AllocateInstance();
		spawned.transform.position = spawnPosition;
	}

	/// <summary>
	/// Cancels the sensor from outside: it hides the guide and stops immediately, whether or not a
	/// player was detected.
	/// </summary>
	public void ClearGuide()
	{
		this.hitAction = null;
		this.guide.gameObject.SetActive(false);
		this.stateMachine.SetState(State.Stop);
		this.stateMachine.Update();
	}
}
