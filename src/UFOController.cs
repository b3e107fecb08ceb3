/*
 * Flies an object across the view along a straight, camera-relative path from beginPosition to
 * endPosition over dulation seconds, bobbing and swaying, and then destroys it. Construct waits
 * until the camera and an initialized scene exist and caches the camera transform. Run then moves
 * the object on every frame that is not paused.
 */
using UnityEngine;

/// <summary>
/// UFO制御クラス
/// </summary>
public class UFOController : MonoBehaviourExtends {
	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		Construct,	///< 構築
		Run,		///< 実行
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake() {
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate);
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
	/// 構築時更新処理
	/// </summary>
	private void ConstructUpdate() {
		if (Util.AnyNull(RunCommon.camera, RunCommon.scene)) {
			return;
		}
		if (!RunCommon.scene.initialized) {
			return;
		}
		this.cameraTransform = RunCommon.camera.transform;	//カメラに依存しているのでここで追加するとAwake関数の実行順序に影響を受けないようにする
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>
	/// 実行時開始処理
	/// </summary>
	private void RunEnter() {
		this.elapsed = 0.0f;
	}

	/// <summary>
	/// 実行時更新
	/// </summary>
	private void RunUpdate() {
		// While time is paused, both the flight and its elapsed time freeze.
		if (Time.timeScale == 0.0f) {
			return;
		}
		// With dulation 4, after 2 seconds the base point is halfway, at (0, 0) with the default
		// endpoints. A 1 Hz sine then adds up to ±0.5 on y.
		Vector3 position = Vector3.Lerp(this.beginPosition, this.endPosition, this.elapsed / this.dulation);
		position.x += this.cameraTransform.position.x;
		position.y += this.cameraTransform.position.y + Mathf.Sin(Time.time * Mathf.PI * 2.0f) * 0.5f;
		this.transform.position = position;
		// The object sways up to ±12 degrees about Z, at 4 radians per second.
		this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 12.0f * Mathf.Cos(Time.time * 4.0f));
		this.elapsed += Time.deltaTime;
		// The object is destroyed rather than deactivated, so each instance flies only once.
		if (this.elapsed >= this.dulation) {
			Destroy(this.gameObject);
		}
	}

	private StateMachine<State> stateMachine;		///< 状態機械
	private Transform cameraTransform;				///< カメラのTransform
	private float elapsed;							///< 経過時間
	public Vector3 beginPosition = new Vector3(-24.0f, -8.0f, 0.0f);	///< 開始位置
	public Vector3 endPosition = new Vector3(24.0f, 8.0f, 0.0f);		///< 終了地点
	public float dulation = 4.0f;										///< 持続時間(秒)
}
