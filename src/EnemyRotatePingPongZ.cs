/*
 * Rocks an object about z between defaultAngleZ and returnAngleZ. Move resets the rotation to
 * zero, then each tick sets z from a ping-pong of elapsed time with length 1, so each swing takes
 * one second. Awake starts directly in Move, while every later enable goes through Wait first and
 * counts delayTime. Stop leaves the current angle in place, and ticks are skipped while
 * Time.deltaTime is zero.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

//Z軸回転の往復運動クラス
public class EnemyRotatePingPongZ : MonoBehaviourExtends
{
    //State定義
    private enum State
    {
        Wait,
        Move,
        Stop,
    }

    public float delayTime;
    public float moveSecondTime;
    public float defaultAngleZ = -10.0f;
    public float returnAngleZ = 10.0f;
    private Vector3 defaultAngles = new Vector3(0.0f, 0.0f, 0.0f);
    public float moveDistanceZ;

    private float elapsedTime;

    //動き方を他の敵と揃える用
    public float gap;

    private StateMachine<State> stateMachine;

    private void Awake()
    {
        //ステートマシーンの設定
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, null);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate, null);
        this.stateMachine.Add(State.Stop, null, null, null);

        this.stateMachine.SetState(State.Move);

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

    // 外部から動きを止める
    public void StopMove()
    {
        this.stateMachine.SetState(State.Stop);
    }

    // 自身の更新
    private void UpdateImpl()
    {
        if (Time.deltaTime > 0.0f) this.stateMachine.Update();
    }

    private void WaitEnter()
    {
        this.elapsedTime = 0.0f;
        this.transform.eulerAngles = this.defaultAngles;
    }

    private void WaitUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < this.delayTime) return;
        this.stateMachine.SetState(State.Move);
    }

    private void MoveEnter()
    {
        this.elapsedTime = 0.0f;
        this.transform.eulerAngles = this.defaultAngles;
    }

    //移動処理
    private void MoveUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        Vector3 angles = this.transform.eulerAngles;
        // An elapsed time of 1.5 gives a ping-pong value of 0.5, which is halfway through the
        // swing back toward defaultAngleZ.
        angles.z = Easing.Apply(defaultAngleZ, returnAngleZ, Mathf.PingPong(this.elapsedTime, 1.0f), Easing.Type.Linear);
        this.transform.eulerAngles = angles;
    }
}
