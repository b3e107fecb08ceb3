/*
 * Spins an object about z at a constant rate after a start delay. Wait resets the rotation to zero
 * and counts delayTime. Move accumulates time, wraps it by rotateTime and sets z to the matching
 * fraction of 360 degrees, so one turn takes rotateTime seconds. Stop freezes the current angle,
 * and each enable restarts from Wait.
 */
using UnityEngine;
using UnityEngine.Events;

//Z軸の回転運動
public class EnemyRotateZ : MonoBehaviourExtends
{

    //State定義
    private enum State
    {
        Wait,
        Move,
        Stop,
    }

    public float delayTime;
    public float rotateTime;

    private Vector3 defaultAngles = new Vector3(0.0f, 0.0f, 0.0f);

    private float elapsedTime;
    private float moveElapsedTime;

    private StateMachine<State> stateMachine;

    private void Awake()
    {
        // ステートマシーンの設定
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Wait, this.WaitEnter, this.WaitUpdate, null);
        this.stateMachine.Add(State.Move, this.MoveEnter, this.MoveUpdate, null);
        this.stateMachine.Add(State.Stop, null, null, null);
        this.stateMachine.SetState(State.Wait);

        // 自身で更新を行う
        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // ポーズ／再生直後など来ないタイミングでの誤検知防止
        if (this.stateMachine == null) return;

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
        this.transform.eulerAngles = defaultAngles;
    }

    private void WaitUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < this.delayTime) return;
        this.stateMachine.SetState(State.Move);
    }

    private void MoveEnter()
    {
        this.moveElapsedTime = 0.0f;
    }

    //移動処理
    private void MoveUpdate()
    {
        Vector3 angles = this.transform.eulerAngles;
        this.moveElapsedTime += Time.deltaTime;
        if (this.moveElapsedTime > rotateTime)
        {
            // Subtracting rather than resetting keeps the leftover time, so the spin stays even
            // across the wrap. With rotateTime 2 and accumulated time 2.1, the angle becomes 360 *
            // 0.1 / 2 = 18 degrees.
            this.moveElapsedTime -= rotateTime;
        }

        angles.z = 360.0f * (this.moveElapsedTime / rotateTime);

        this.transform.eulerAngles = angles;
    }
}
