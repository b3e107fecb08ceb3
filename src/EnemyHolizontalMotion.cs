/*
 * Moves an object back and forth along x after a start delay. Wait counts delayTime, and on
 * leaving it records the current x and a point moveDistance to its left. Move then maps a
 * ping-pong over half of moveSecondTime onto those two values, so one full trip out and back takes
 * moveSecondTime. Ticks are skipped while Time.deltaTime is zero, and each enable restarts from
 * Wait and records the position again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

//横方向の周期運動クラス
public class EnemyHolizontalMotion : MonoBehaviourExtends
{
    //State定義
    private enum State
    {
        Wait,
        Move,
    }

    public float delayTime;
    public float moveSecondTime;
    public float moveDistance;

    private float elapsedTime;
    private float defaultPositionX;
    private float endPositionX;

    //動き方を他の敵と揃える用
    public float gap;
    private float period;
    private float start;

    private StateMachine<State> stateMachine;

    private void Awake()
    {
        //ステートマシーンの設定
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, WaitExit);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate, null);

        this.stateMachine.SetState(State.Wait);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // ポーズ／再生直後など来ないタイミングでの誤検知防止
        if (this.stateMachine == null)
        {
            return;
        }

        this.stateMachine.SetState(State.Wait);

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

    private void WaitEnter()
    {
        this.elapsedTime = 0.0f;
    }

    private void WaitUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < this.delayTime) return;
        this.stateMachine.SetState(State.Move);
    }

    private void WaitExit()
    {
        defaultPositionX = (transform.position.x);
        // A positive moveDistance moves left, so from x = 5 with moveDistance 2 the motion runs
        // between 5 and 3.
        endPositionX = (transform.position.x - moveDistance);
    }

    private void MoveEnter()
    {
        this.elapsedTime = 0.0f;
        this.period = this.moveSecondTime * 0.5f;
        // Moving start back by gap advances the phase, so enemies with different gaps sit at
        // different points of one cycle. With period 1 and gap 0.5, the first tick is already
        // halfway toward the end point.
        this.start = Time.time - gap;
    }

    //移動処理
    private void MoveUpdate()
    {
        Vector3 pos = this.transform.position;
        pos.x = Easing.Apply(defaultPositionX, endPositionX, Mathf.PingPong(Time.time - start, period) / period, Easing.Type.Linear);
        this.transform.position = pos;
    }
}
