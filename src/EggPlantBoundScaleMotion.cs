/*
 * Stretches an object's y scale between minScaleY and 1 in a ping-pong, timed from the ground's
 * scroll speed so the cycle lines up with the player's arrival. Init polls RefCache on each update
 * until both ground and camera exist, then turns the distance into seconds. Wait then counts
 * delayTime and Move animates the scale. Dead has no handlers, so the scale freezes at its last
 * value, and OnEnable restarts from Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ナスビの原っぱのための跳ね回る感じのやつ.
/// </summary>
public class EggPlantBoundScaleMotion : MonoBehaviourExtends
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
        Normal,    // y=0、でスタートして、一定の時間経過後、膨らみスタート　つまり下から盛り上がってくる感じ
        Wait,      // y=最大値、でスタートして、一定の時間経過後、スケールスタート　つまり、急に生えてくるにょきっ
    }

    public enum HitType
    {
        None,
        Hit,       // moveSecondの最初の半分（地面に潜り込んでからスタートする）
    }

    private float delayTime;
    public float moveSecondTime;
    public float minScaleY;
    
    private float elapsedTime;
    /// <summary>
    /// Upper end of the eased scale, fixed at 1, while minScaleY is set per object.
    /// </summary>
    private float maxScaleY = 1f;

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
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate);
        this.stateMachine.Add(State.Dead);
        this.stateMachine.SetState(State.Init);

        UpdateProxy.Add(UpdateImpl);
    }

    void OnEnable()
    {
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
        // Seconds until the object reaches the player's x, minus half a cycle. For example, 30
        // units at velocityX 10 with moveSecondTime 2 gives 3 - 1 = 2.
        float time = (targetDiffX / velocityX) - (this.moveSecondTime / 2f); // 実際にStartする位置は上がりきったところ
        
        switch (this.motionType)
        {
            // Normal stores the result as gap, a ping-pong phase shift, so Move begins at once
            // while delayTime is still 0. Wait stores it as delayTime, which keeps the current
            // scale until the delay ends. Hit takes off another half cycle, turning 2 into 1 in
            // the example.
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

    void MoveEnter()
    {
        // Each stretch or shrink lasts half of moveSecondTime. Adding gap to start makes Time.time
        // - start begin at -gap, which PingPong turns into a phase offset.
        this.elapsedTime = 0.0f;
        this.period = this.moveSecondTime * 0.5f;
        this.start = Time.time + gap;
    }

    void MoveUpdate()
    {
        Vector3 scale = this.transform.localScale;
        // Only the y scale changes while x and z keep their current values. The value is eased
        // from minScaleY toward 1 as PingPong / period goes from 0 to 1.
        scale.y = Easing.Apply(this.minScaleY, this.maxScaleY, Mathf.PingPong(Time.time - this.start, this.period) / this.period, Easing.Type.OutCubic);
        this.transform.localScale = scale;
    }

    public void EnemyDead()
    {
        this.stateMachine.SetState(State.Dead);
    }

}
