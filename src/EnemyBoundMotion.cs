/*
 * Bobs an enemy up and down after a fixed delayTime, with timing set in the inspector rather than
 * derived from ground speed. Wait counts the delay and records the low and high y on exit, and
 * Move ping-pongs between them. Dead has no handlers, so the motion stops in place, and OnEnable
 * restarts from Wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵を跳ねさせたり、下から出てきたりする動きを付きさせる
/// </summary>
public class EnemyBoundMotion : MonoBehaviourExtends
{
    private enum State
    {
        Wait,
        Move,
        Dead,
    }

    public float delayTime;
    public float moveSecondTime;
    public float moveDistanceY;
    
    private float elapsedTime;
    private float defaultPositionY;
    private float returnPositionY;

    public float gap;
    private float period;
    private float start;

    private StateMachine<State> stateMachine;

    void Awake()
    {
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, WaitExit);
        this.stateMachine.Add(State.Move, MoveEnter, MoveUpdate);
        this.stateMachine.Add(State.Dead);
        this.stateMachine.SetState(State.Wait);

        UpdateProxy.Add(UpdateImpl);
    }

    void OnEnable()
    {
        if (this.stateMachine == null)
        {
            return;
        }
        this.stateMachine.SetState(State.Wait);
        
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
        // Captured on leaving Wait, so the bob is anchored at the height the object has when Move
        // starts.
        this.defaultPositionY = this.transform.position.y;
        this.returnPositionY = this.transform.position.y + this.moveDistanceY;
    }

    void MoveEnter()
    {
        this.elapsedTime = 0.0f;
        this.period = this.moveSecondTime * 0.5f;
        // Subtracting gap advances the phase. With moveSecondTime 1 the period is 0.5, and a gap
        // of 0.25 starts the eased rise halfway through.
        this.start = Time.time - gap;
    }

    void MoveUpdate()
    {
        Vector3 position = this.transform.position;
        // PingPong / period goes from 0 to 1 and back, easing y from the recorded low point up by
        // moveDistanceY and down again.
        position.y = Easing.Apply(this.defaultPositionY, this.returnPositionY, Mathf.PingPong(Time.time - this.start, this.period) / this.period, Easing.Type.OutCubic);
        this.transform.position = position;
    }

    public void EnemyDead()
    {
        this.stateMachine.SetState(State.Dead);
    }    

}
