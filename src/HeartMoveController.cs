/*
 * Flies the object across the view from a randomised start to a randomised goal over dulation
 * seconds, adds a wobble, and deactivates it at the end. Positions are offsets from the
 * CameraController fetched through RefCache, so the path moves with the camera. Construct waits
 * for the camera and fetches an optional Ferromagnetism. Initialize picks the endpoints, and Run
 * moves the object. Run holds while magnetism is active or the time scale is zero. Re-enabling
 * restarts from Initialize with fresh endpoints.
 */
using UnityEngine;

/// <summary>HeartMoveController</summary>
public class HeartMoveController
	: MonoBehaviourExtends
{
	/// <summary>Stateの一覧。</summary>
	private enum State
	{
		Construct,
		Initialize,
		Run,
	}

	/// <summary>ステートマシン。</summary>
	private StateMachine<State> stateMachine;

	/// <summary>コンストラクト済みか。</summary>
	private bool constructed;

	/// <summary>ランにかかる時間。</summary>
	public float dulation = 4f;
	/// <summary>スタート位置。</summary>
	public Vector3 startPosition = new Vector3(24f, 16f, 0f);
	/// <summary>ゴール位置。</summary>
	public Vector3 goalPosition = new Vector3(-24f, -16f, 0f);
	/// <summary>スタート位置のゆらぎ幅。</summary>
	public float startPositionBlur = 4f;
	/// <summary>ゴール位置のゆらぎ幅。</summary>
	public float goalPositionBlur = 4f;

	private Vector3 start = Vector3.zero;
	private Vector3 goal = Vector3.zero;
	private float elapsed;
	private float intervalBlur;

	/// <summary>磁力。</summary>
	private Ferromagnetism ferromagnetism;

	/// <summary>ラン用のカメラ。</summary>
	private CameraController runCamera__;
	/// <summary>ラン用のカメラ。</summary>
	private CameraController runCamera
	{
		// Looks the camera up on demand and caches the first non-null result. While the lookup
		// returns null, every access tries again.
		get
		{
			if (this.runCamera__ == null)
			{
				this.runCamera__ = RefCache.Get<CameraController>("CameraController");
			}
			return this.runCamera__;
		}
	}

	////////////////////////////////////////////////////////////////

	/// <summary>Awake</summary>
	private void Awake()
	{
		// ステートマシン準備.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.Construct, null, this.ConstructUpdate, null);
		this.stateMachine.Add(State.Initialize, null, this.InitializeUpdate, null);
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
		this.stateMachine.SetState(this.constructed ? State.Initialize : State.Construct);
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
		// カメラの取得を待つ.
		if (this.runCamera == null)
		{
			return;
		}

		// 磁力の取得.
		this.ferromagnetism = this.GetComponent<Ferromagnetism>();

		this.constructed = true;
		this.stateMachine.SetState(State.Initialize);
	}

	/// <summary>InitializeUpdate</summary>
	private void InitializeUpdate()
	{
		// 始点を決定.
		var startPositionBlur = (Vector2)Random.insideUnitCircle * this.startPositionBlur;
		// The x offset is doubled, so the blur area is an ellipse twice as wide as it is tall.
		// Example: blur 4 and a unit-circle sample (0.5, 0.5) give offset (4, 2), so start is (28,
		// 18).
		this.start.x = this.startPosition.x + startPositionBlur.x * 2f;
		this.start.y = this.startPosition.y + startPositionBlur.y;

		// ゴール点を決定.
		var goalPositionBlur = (Vector2)Random.insideUnitCircle * this.goalPositionBlur;
		this.goal.x = this.goalPosition.x + goalPositionBlur.x * 2f;
		this.goal.y = this.goalPosition.y + goalPositionBlur.y;
		this.stateMachine.SetState(State.Run);
	}

	/// <summary>RunEnter</summary>
	private void RunEnter()
	{
		// Gives each run its own wobble phase, so hearts started together do not sway in step.
		this.intervalBlur = Random.Range(0f, 1f);	// サインカーブのゆらぎ.
		this.elapsed = 0f;
	}

	/// <summary>RunUpdate</summary>
	private void RunUpdate()
	{
		// ポーズ中.
		if (Time.timeScale == 0f)
		{
			return;
		}

		// カメラ取得の待ち.
		if (this.runCamera == null)
		{
			return;
		}

		// 磁力中はこのステートを終了しない.
		if (this.IsEnabledFerromagnetism())
		{
			return;
		}

		// ratio grows from 0 to 1 over the run. Example: dulation 4 and elapsed 1 give 0.25, a
		// quarter of the way from start to goal.
		float ratio = this.elapsed / this.dulation;
		float moment = Time.time + this.intervalBlur;

		// 位置を計算.
		var position = Easing.Apply(this.start, this.goal, ratio, Easing.Type.Linear)
			+ this.runCamera.transform.position;
		// PingPong(moment, 1) swings back and forth once per second. The eased value is centred by
		// subtracting 0.5 and then scaled by 8 on x and 1 on y, so the sideways sway is eight
		// times the vertical one.
		position.x += (Easing.Interpolation(Mathf.PingPong(moment, 1f), Easing.Type.InOutQuad) - 0.5f) * 8f;
		position.y += (Easing.Interpolation(Mathf.PingPong(moment, 1f), Easing.Type.InOutSine) - 0.5f) * 1f;
		// z is forced to 0 so the camera's z does not carry into the heart's position.
		position.z = 0f;

		// 位置更新.
		this.transform.position = position;

		// 終了.
		this.elapsed += Time.deltaTime;
		// Deactivating fires OnDisable, which unregisters the update. The next enable starts a new
		// run from Initialize.
		if (this.elapsed >= this.dulation)
		{
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>磁力があるか。</summary>
	/// <returns>evaluate.</returns>
	private bool IsEnabledFerromagnetism()
	{
		if (this.ferromagnetism == null)
		{
			return false;
		}
		// Without a Ferromagnetism component, magnetism counts as off.
		return this.ferromagnetism.activeMagnetic;
	}
}
