/*
 * Moves an object in a straight line, relative to the run camera, from a randomized start to a
 * randomized goal over dulation seconds, rotating about Z on the way, and then deactivates it. A
 * state machine runs Construct once to find the camera and the optional Ferromagnetism component.
 * It then runs Initialize on each re-enable to pick new blurred endpoints, and then Run. The
 * camera reference is static and shared by every instance.
 */
using System;
using UnityEngine;

/// <summary>
/// 直線移動オブジェクト制御クラス
/// </summary>
public class LinearMoveObjectController : MonoBehaviour {
	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		Construct,	///< 構築
		Initialize,	///< 初期化
		Run,		///< 実行
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake() {
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate);
		this.stateMachine.Add(State.Initialize, null, this.InitializeUpdate);
		this.stateMachine.Add(State.Run, this.RunEnter, this.RunUpdate);
		this.stateMachine.SetState(State.Construct);
	}

	/// <summary>
	/// Update
	/// </summary>
	private void Update() {
		this.stateMachine.Update();
	}

	/// <summary>
	/// アクティブ時
	/// </summary>
	private void OnEnable() {
		if (this.stateMachine == null) {
			return;
		}
		// A re-enabled object that has finished construction goes straight to Initialize, so each
		// reuse gets fresh endpoints.
		this.stateMachine.SetState(this.constructed ? State.Initialize : State.Construct);
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	private void OnDestroy() {
		// Clears the camera shared by all instances; ConstructUpdate, or RunUpdate of a mover
		// already running, looks it up again.
		runCamera = null;
	}

	/// <summary>
	/// 構築時更新処理
	/// </summary>
	private void ConstructUpdate() {
		// Reuses the shared camera if another instance has already found it. While none is
		// available, the object stays in Construct and retries next frame.
		LinearMoveObjectController.runCamera = LinearMoveObjectController.runCamera != null ? LinearMoveObjectController.runCamera : RefCache.Get<CameraController>("CameraController");
		if (LinearMoveObjectController.runCamera == null) {
			return;
		}
		this.ferromagnetism = this.GetComponent<Ferromagnetism>();
		this.constructed = true;
		this.stateMachine.SetState(State.Initialize);
	}

	/// <summary>
	/// 初期化時更新処理
	/// </summary>
	private void InitializeUpdate() {
		// X blur is doubled. With goalPositionBlur 4, the goal x falls within ±8 of goalPosition.x
		// and the goal y within ±4.
		Vector2 startBlur = UnityEngine.Random.insideUnitCircle * this.startPositionBlur;
		this.start.x = this.startPosition.x + startBlur.x * 2.0f;
		this.start.y = this.startPosition.y + startBlur.y;
		Vector2 goalBlur = UnityEngine.Random.insideUnitCircle * this.goalPositionBlur;
		this.goal.x = this.goalPosition.x + goalBlur.x * 2.0f;
		this.goal.y = this.goalPosition.y + goalBlur.y;
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>
	/// 実行時開始処理
	/// </summary>
	private void RunEnter() {
		this.elapsed = 0.0f;
	}

	/// <summary>
	/// 実行時更新処理
	/// </summary>
	private void RunUpdate() {
		// While time is paused, the move freezes and elapsed does not advance.
		if (Time.timeScale == 0.0f) {
			return;
		}
		// While magnetism is active, this controller leaves the transform alone and the move
		// pauses.
		if (this.ferromagnetism != null && this.ferromagnetism.activeMagnetic) {
			return;
		}
		if (LinearMoveObjectController.runCamera == null) {
			LinearMoveObjectController.runCamera = RefCache.Get<CameraController>("CameraController");
			if (LinearMoveObjectController.runCamera == null) {
				return;
			}
		}
		// t runs from 0 toward 1. The path is in camera-relative coordinates, so adding the camera
		// position keeps the object crossing the view as the camera moves. Z is then forced to 0.
		float t = this.elapsed / this.dulation;
		Vector3 currentPosition = Easing.Apply(this.start, this.goal, t, Easing.Type.Linear) + LinearMoveObjectController.runCamera.transform.position;
		currentPosition.z = 0.0f;
		this.transform.position = currentPosition;
		float z = Easing.Apply(this.startRotationZ, this.goalRotationZ, t, Easing.Type.Linear);
		this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, z);
		this.elapsed += Time.deltaTime;
		// The last frame may stop short of the goal, because the check comes after the position is
		// set.
		if (this.elapsed >= this.dulation) {
			this.gameObject.SetActive(false);
		}
	}

	private static CameraController runCamera = null;	///< カメラ

	private StateMachine<State> stateMachine;			///< 状態機械
	private bool constructed = false;					///< 構築完了したかどうか
	private float elapsed;								///< 経過時間
	private Ferromagnetism ferromagnetism;				///< 強磁性制御クラス
	public float dulation = 1.0f;						///< かかる時間(秒)
	public Vector3 startPosition = new Vector3(24.0f, 16.0f, 0.0f);	///< 開始位置
	public float startRotationZ;						///< 開始角度
	public float startPositionBlur = 0.0f;				///< 開始位置のブレ幅
	public Vector3 goalPosition = new Vector3(-24.0f, -16.0f, 0.0f);///< 終了位置
	public float goalRotationZ;							///< 終了角度
	public float goalPositionBlur = 4.0f;				///< 終了位置のブレ幅
	private Vector3 start = Vector3.zero;				///< 実際の開始位置
	private Vector3 goal = Vector3.zero;				///< 実際の終了位置
}
