/*
 * Bobs an object up and down, timing the bob from the ground's scroll speed so that it lines up
 * with the object reaching the player. Init polls RefCache on each update until both ground and
 * camera exist, then turns the distance to the player into seconds. Wait then counts delayTime,
 * WaitExit records the low and high y, and Move ping-pongs between them. Dead has no handlers, so
 * the motion stops where it is, and OnEnable restarts from Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ナスビの原っぱのための跳ね回る感じのやつ.
/// </summary>
public class EggPlantBoundMotion : MonoBehaviourExtends
{
    private enum State
    {
        Init,
        Wait,
        Move,
        Dead,
    }

    public enum MotionType
    {
        Normal,    // y=0、から上下する
        Wait,      // y=最大値、でスタートして下に行ってから上がる
    }

    public enum HitType
    {
        None,
        Hit,       // moveSecondの最初の半分（地面に潜り込んでからスタートする）
    }

    private float delayTime;
    public float moveSecondTime;
    public float moveDistanceY;

    private float elapsedTime;
    private float defaultPositionY;
    private float returnPositionY;

    private float gap;
    private float period;
    private float start;

    // DelayTimeが固定ではなく、地面のスピードに影響を受ける
    public MotionType motionType;
    public HitType hitType;

    private StateMachine<State> stateMachine;

    void Awake()
    {
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Init, null, InitUpdate);
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, WaitExit);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate, null);
        this.stateMachine.Add(State.Dead);
        this.stateMachine.SetState(State.Init);

        UpdateProxy.Add(UpdateImpl);
    }

    void OnEnable()
    {
        // Guards against a missing state machine. Otherwise each re-enable restarts from Init, so
        // the timing is recomputed from the current positions.
        if (this.stateMachine == null)
        {
            return;
        }

        this.stateMachine.SetState(State.Init);
        UpdateProxy.Add(UpdateImpl);
    }

    void OnDisable()
    {
        UpdateProxy.Remove(UpdateImpl);
    }

    private void UpdateImpl()
    {
        if (Time.deltaTime > 0.0f)
        {
            this.stateMachine.Update();
        }
    }

    void InitUpdate()
    {
        GroundController ground = RefCache.Get<GroundController>(RefCacheKey.GroundController);
        if (ground == null) { return; }

        // カメラ取得
        CameraController cameraController = RefCache.Get<CameraController>(RefCacheKey.CameraController);
        if (cameraController == null) { return; }

        // 岩が原っぱを登場するまでの時間
        float velocityX = ground.velocityX;                    // 移動速度
        float playerPositionX = cameraController.playerRelativePositionX;          // プレイヤーの位置を取得
        float cameraPositionX = cameraController.transform.position.x; // カメラの位置を取得
        float targetDiffX = this.transform.position.x - (cameraPositionX + playerPositionX); // 岩までの距離を取得
        // Example: 20 units to the player at velocityX 10 is 2 seconds, and with moveSecondTime 1
        // that gives time 1.5. A velocityX of 0 yields an infinite float rather than an exception.
        float time = (targetDiffX / velocityX) - (this.moveSecondTime / 2f); // 実際にStartする位置は上がりきったところ

        switch (this.motionType)
        {
            // Normal stores time as gap, a phase shift for the ping-pong, and does not set
            // delayTime, which starts at 0, so Move begins on the next update. Wait stores time as
            // delayTime instead. Hit takes off another half cycle, turning 1.5 into 1.0 in the
            // example.
            case MotionType.Normal:
                this.gap = time;

                if (hitType == HitType.Hit)
                {
                    this.gap -= (this.moveSecondTime / 2f);
                }

                break;
            case MotionType.Wait:
                this.delayTime = time;

                if (hitType == HitType.Hit)
                {
                    this.delayTime -= (this.moveSecondTime / 2f);
                }

                break;
            default:
                this.gap = time;

                if (hitType == HitType.Hit)
                {
                    this.gap -= (this.moveSecondTime / 2f);
                }

                break;
        }

        this.stateMachine.SetState(State.Wait);

    }

    void WaitEnter()
    {
        this.elapsedTime = 0.0f;
    }

    void WaitUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        if (this.elapsedTime < delayTime)
        {
            return;
        }
        this.stateMachine.SetState(State.Move);
    }

    void WaitExit()
    {
        this.defaultPositionY = this.transform.position.y;
        // Recorded on leaving Wait, so the bob is anchored at whatever height the object has when
        // Move begins.
        this.returnPositionY = this.transform.position.y + this.moveDistanceY;
    }

    void MoveEnter()
    {
        this.elapsedTime = 0.0f;
        // Each leg up or down lasts half of moveSecondTime. Adding gap to start makes Time.time -
        // start begin at -gap, which PingPong folds into a phase offset.
        this.period = this.moveSecondTime * 0.5f;
        this.start = Time.time + gap;
    }

    void MoveUpdate()
    {
        Vector3 position = this.transform.position;
        // PingPong / period runs from 0 to 1 and back, eased between the low and high y.
        position.y = Easing.Apply(this.defaultPositionY, this.returnPositionY, Mathf.PingPong(Time.time - this.start, this.period) / this.period, Easing.Type.OutCubic);
        this.transform.position = position;
    }

    public void EnemyDead()
    {
        this.stateMachine.SetState(State.Dead);
    }

}
