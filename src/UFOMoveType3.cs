/*
 * Moves a UFO along a horizontal line in two legs with a pause between them, publishing the result
 * through the base-class position and completed. Awake builds the state machine, and Update drives
 * it only while Time.timeScale is positive. PrimaryRun picks a random height from 2 to 4 and eases
 * out from x -32 to the midpoint over 4 s. Pause holds at the midpoint for 4 s. SeconduryRun then
 * eases in to x 32 over 2 s, sets completed and stops.
 */
using UnityEngine;

public class UFOMoveType3 : UFOMoveTypeBase
{
	private StateMachine<State> stateMachine;		// ステートマシン.

	// 状態.
	private enum State
	{
		PrimaryRun,		// 最初の移動.
		Pause,			// 停止中.
		SeconduryRun,	// 次の移動.
		Stop,			// 停止.
	}

	private float elapsedTime = 0f;
	private const float PRIMARY_RUN_TIME = 4.0f;
	private Vector3 from = new Vector3(-32f, 3f, 10f);
	private Vector3 to = new Vector3(32f, 3f, 10f);
	private Vector3 mid = Vector3.zero;

	private const float PAUSE_TIME = 4.0f;
	private const float SECONDURY_RUN_TIME = 2.0f;

	// コンストラクタ
	public UFOMoveType3()
	{
	}

	public override void Awake()
	{
		// ステートマシンの構築.
		this.stateMachine = new StateMachine<State>();
		this.stateMachine.Add(State.PrimaryRun, this.PrimaryRunEnter, this.PrimaryRunUpdate, null);
		this.stateMachine.Add(State.Pause,	this.PauseEnter, this.PauseUpdate, null);
		this.stateMachine.Add(State.SeconduryRun, this.SeconduryRunEnter, this.SeconduryRunUpdate, null);
		this.stateMachine.Add(State.Stop, null, null, null);
		this.stateMachine.SetState(State.PrimaryRun);
	}

	public override void Update()
	{
		// ポーズ中、バトルオーバーは何もしない.
		if (Time.timeScale <= 0.0f)
			return;

		this.stateMachine.Update();
	}

	private void PrimaryRunEnter()
	{
		// 各種変数の初期化.
		this.completed = false;
		this.elapsedTime = 0.0f;

		// 高さの初期化、内分する位置の決定.
		this.from.y = this.to.y = UnityEngine.Random.Range(2f, 4f);
		// Example: from.x -32 and to.x 32 give mid.x 0. mid.y equals the random height, since both
		// ends share it.
		this.mid.x = (this.from.x + this.to.x) / 2f;
		this.mid.y = (this.from.y + this.to.y) / 2f;
		this.mid.z = this.from.z;
	}

	private void PrimaryRunUpdate()
	{
		this.position = Easing.Apply(this.from, this.mid, Mathf.Clamp01(this.elapsedTime / UFOMoveType3.PRIMARY_RUN_TIME), Easing.Type.OutSine);
		this.elapsedTime += Time.deltaTime;

		// Time past 4 s is dropped; PauseEnter resets the timer and snaps the position to mid.
		if (this.elapsedTime >= UFOMoveType3.PRIMARY_RUN_TIME)
		{
			this.stateMachine.SetState(State.Pause);
		}
	}

	private void PauseEnter()
	{
		this.elapsedTime = 0f;
		this.position = this.mid;
	}

	private void PauseUpdate()
	{
		this.elapsedTime += Time.deltaTime;
		if (this.elapsedTime >= UFOMoveType3.PAUSE_TIME)
		{
			this.stateMachine.SetState(State.SeconduryRun);
		}
	}

	private void SeconduryRunEnter()
	{
		this.elapsedTime = 0f;
	}

	private void SeconduryRunUpdate()
	{
		this.position = Easing.Apply(this.mid, this.to, Mathf.Clamp01(this.elapsedTime / UFOMoveType3.SECONDURY_RUN_TIME), Easing.Type.InCubic);
		this.elapsedTime += Time.deltaTime;
		// completed stays false through the first leg and the pause, because PrimaryRunEnter
		// clears it.
		this.completed = this.elapsedTime >= UFOMoveType3.SECONDURY_RUN_TIME;

		if (this.completed)
		{
			this.stateMachine.SetState(State.Stop);
		}
	}
}
