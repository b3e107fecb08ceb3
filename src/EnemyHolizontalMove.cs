/*
 * Gives an enemy a constant horizontal speed derived from the ground's speed, starting after a
 * delay. Init polls RefCache for the GroundController each tick until one exists, then stores its
 * velocityX minus moveReferenceX. Wait zeroes the Rigidbody2D velocity and counts delayTime. Move
 * sets the x velocity once and leaves physics to carry it. Stop, reachable from other code through
 * StopMove, zeroes only the x velocity, so vertical motion continues.
 */
using UnityEngine;
using UnityEngine.Events;

// 横方向の移動クラス
public class EnemyHolizontalMove : MonoBehaviourExtends
{
	// State定義
	private enum State
	{
		Init,
		Wait,
		Move,
		Stop,
	}

    public float delayTime;
    // グランドの速度から差し引く値
    public float moveReferenceX;
    // 移動に使う速度
    private float moveVelocityX;
    private float elapsedTime;

    private StateMachine<State> stateMachine;
    private Vector2 defaultVelocity = new Vector2(0.0f, 0.0f);

    private void Awake()
    {
        // ステートマシーンの設定
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Init, null, this.InitUpdate, null);
        this.stateMachine.Add(State.Wait, this.WaitEnter, this.WaitUpdate, null);
        this.stateMachine.Add(State.Move, this.MoveEnter, null, null);
        this.stateMachine.Add(State.Stop, this.StopEnter, null, null);
        this.stateMachine.SetState(State.Wait);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // ポーズ／再生直後など来ないタイミングでの誤検知防止
        if (this.stateMachine == null) return;

        // Each enable goes through Init, so the speed is read from the ground again when a pooled
        // enemy returns.
        this.stateMachine.SetState(State.Init);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnDisable()
    {
        // 自身で更新を行う
        UpdateProxy.Remove(UpdateImpl);
    }

    // 自身の更新
    private void UpdateImpl()
    {
        if (Time.deltaTime > 0.0f) this.stateMachine.Update();
    }

    // 外部から動きを止める
    public void StopMove()
    {
        this.stateMachine.SetState(State.Stop);
    }

    // 初期化
    private void InitUpdate()
    {
        // グランドから速度をもらう
        GroundController ground = RefCache.Get<GroundController>("GroundController");
        if (ground == null)
        {
            return;
        }
        // Ground velocityX -5 with moveReferenceX 2 gives a move velocity of -7.
        float velocityX = ground.velocityX;

        // 移動に使う速度velocityXは
        // グランドの速度Xから足し引きして使用する
        moveVelocityX = velocityX - moveReferenceX;
        this.stateMachine.SetState(State.Wait);
    }

    // 移動開始待機
    private void WaitEnter()
    {
        this.elapsedTime = 0.0f;
        this.rigidbody2D.velocity = defaultVelocity;
    }

    private void WaitUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < this.delayTime)
        {
            return;
        }
        this.stateMachine.SetState(State.Move);
    }

    // 画面横移動
    private void MoveEnter()
    {
        // Only x is replaced, so any vertical velocity already on the body is kept.
        Vector2 velocity = GetComponent<Rigidbody2D>().velocity;
        velocity.x = moveVelocityX;
        this.rigidbody2D.velocity = velocity;
    }

    // 停止
    private void StopEnter()
    {
        Vector2 velocity = this.rigidbody2D.velocity;
        velocity.x = 0.0f;
        this.rigidbody2D.velocity = velocity;
    }
}
