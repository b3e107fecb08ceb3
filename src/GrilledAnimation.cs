/*
 * Rocks the object's local rotation back and forth between defaultRotate and animeRotate, one full
 * swing out and back every 2 × intervalTime seconds. The state machine is ticked through
 * UpdateProxy; Construct computes the reciprocal of intervalTime once, then Run applies the
 * rotation. Work is skipped while the renderer is off screen, tracked through OnBecameVisible and
 * OnBecameInvisible, and on three of every four frames.
 */
using UnityEngine;
using System.Collections.Generic;

/// @file GrilledAnimation.cs
/// @brief GrilledAnimation.cs

public class GrilledAnimation : MonoBehaviourExtends
{
    enum State
    {
        Construct,
        Run
    }

    /// <summary>
    /// Euler angles at the two ends of the swing, interpolated component by component.
    /// </summary>
    public Vector3 defaultRotate = new Vector3(0, 0, 10.0f);
    public Vector3 animeRotate = new Vector3(0, 0, -10.0f);
    public float intervalTime = 0.5f;

    //!< instances
    StateMachine<State> stateMachine;
    bool constructed;

    //!< variables
    bool visibled = true;
    /// <summary>
    /// Holds 1 / intervalTime so PingPong's 0..intervalTime range maps to 0..1; the default 2
    /// matches the default interval of 0.5.
    /// </summary>
    float reciprocal = 2;

    //!< MethodStart
    private void Awake()
    {
        stateMachine = new StateMachine<State>();
        stateMachine.Add(State.Construct, null, ConstructUpdate, null);
        stateMachine.Add(State.Run,       null, RunUpdate,       null);
        stateMachine.SetState(State.Construct);

        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        if ( stateMachine != null ) { stateMachine.SetState(constructed ? State.Run : State.Construct); UpdateProxy.Add(UpdateImpl); }
    }

    private void OnDisable()
    {
        UpdateProxy.Remove(UpdateImpl);
    }

    private void OnBecameVisible()
    {
        visibled = true;
    }

    private void OnBecameInvisible()
    {
        visibled = false;
    }

    //========================================================================//
    //!< MethodStart
    //========================================================================//
    private void UpdateImpl()
    {
        stateMachine.Update();
    }

    //========================================================================//
    //!< StateMachine
    //========================================================================//
    private void ConstructUpdate()
    {
        // intervalTime is read only here, so reciprocal keeps the value it had at construction.
        reciprocal = 1f / intervalTime;
        constructed = true;
        stateMachine.SetState(State.Run);
    }

    private void RunUpdate()
    {
        // frameCount & 3 equals 1 on frames 1, 5, 9 and so on, so rotation updates one frame in
        // four.
        if (!visibled || ((Time.frameCount & 3) != 1))
        {
            return;
        }

        // With interval 0.5 at time 0.25, PingPong gives 0.25, times 2 is 0.5, so z sits midway
        // between 10 and -10 at 0.
        transform.localEulerAngles = Vector3.Lerp(defaultRotate, animeRotate, Mathf.PingPong(Time.time, intervalTime) * reciprocal);
    }
}
