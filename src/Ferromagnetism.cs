/*
 * Moves an object toward the player once the player can attract its sweet type and is within
 * validDistance, easing from where the object was to the player's current position over duration
 * seconds. A state machine ticked through UpdateProxy waits for the scene and player in Construct,
 * waits again around a resurrection in Refresh, resets in Initialize, polls distance in Wait and
 * moves in Action until it reaches Stop. activeMagnetic turns true when the pull starts;
 * DropSweetsController reads it to pause its own fall. Disabling forces Stop, moves the object to
 * the origin and deactivates its GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// @file Ferromagnetism.cs
/// @brief Ferromagnetism.cs

public class Ferromagnetism : MonoBehaviourExtends
{
    /// <summary>
    /// Which sweet kind this object is; matched against the player's accepted types in WaitUpdate.
    /// </summary>
    public SweetsType sweetType;

    enum State
    {
        Construct,
        Refresh,
        Initialize,
        Wait,
        Action,
        Stop
    }

    //!< instances

    public float validDistance = 16;
    /// <summary>
    /// Seconds for the eased pull from startPosition to the player.
    /// </summary>
    public float duration = 0.25f;

    StateMachine<State> stateMachine;
    bool constructed;
    /// <summary>
    /// Time spent in Action; zeroed by InitializeEnter.
    /// </summary>
    float elapsedTime;

    /// <summary>
    /// Captured in WaitExit so the easing has a fixed origin while its target keeps moving.
    /// </summary>
    Vector3 startPosition = Vector3.zero;

    public bool activeMagnetic { get; private set; }

    private bool refreshed;

    //!< FuncStart
    private void Awake()
    {
        stateMachine = new StateMachine<State>();
        stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
        stateMachine.Add(State.Refresh, null, RefreshUpdate, null);
        stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate, null);
        stateMachine.Add(State.Wait, null, WaitUpdate, WaitExit);
        stateMachine.Add(State.Action, null, ActionUpdate, null);
        stateMachine.Add(State.Stop, null, null, null);
        stateMachine.SetState(State.Construct);

        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // Re-enabled objects restart from Refresh, which repeats the scene and player checks
        // before the Initialize reset.
        if (stateMachine != null) { stateMachine.SetState(constructed ? State.Refresh : State.Construct); UpdateProxy.Add(UpdateImpl); }
    }

    private void OnDisable()
    {
        stateMachine.SetState(State.Stop);
        stateMachine.Update();

        UpdateProxy.Remove(UpdateImpl);
        transform.position = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        UpdateProxy.Remove(UpdateImpl);

        // OnEnable tests stateMachine for null, so nulling it here leaves the handler doing
        // nothing after destruction.
        stateMachine.Clear();
        stateMachine = null;
    }

    //!< MethodStart
    private void UpdateImpl()
    {
        stateMachine.Update();
    }

    //!< StateMachine
    private void ConstructUpdate()
    {
        if (Util.AnyNull(new object[]{
            RunCommon.scene,
            RunCommon.player == false
        }))
        {
            return;
        }

        stateMachine.SetState(State.Refresh);
    }
    private void ConstructExit()
    {
        constructed = true;
    }

    private void RefreshUpdate()
    {
        // After a resurrection this holds one extra frame: the first pass sets refreshed once a
        // player exists and returns, the next pass skips this block and moves on to Initialize.
        if ( !refreshed && RunCommon.scene != null && RunCommon.scene.resurrected ) {
            refreshed = RunCommon.player != null;
            return;
        }

        if (Util.AnyNull(new object[]{
            RunCommon.scene,
            RunCommon.player
        }))
        {
            return;
        }

        stateMachine.SetState(State.Initialize);
    }

    private void InitializeEnter()
    {
        activeMagnetic = false;
        elapsedTime = 0;
    }

    private void InitializeUpdate()
    {
        stateMachine.SetState(State.Wait);
    }

    private void WaitUpdate()
    {
        if (Util.AnyNull(new object[]{
            RunCommon.scene, RunCommon.player
        }))
        {
            return;
        }

        PlayerController player = RunCommon.player;
        // Attraction needs either global magnet mode on the player or the player accepting this
        // particular sweetType.
        if (!player.isMagnetMode && !player.CheckSweetsMagnetType(this.sweetType)) {
            return;  
        }
        
        // Full 3D distance, so any z difference counts toward validDistance.
        float distance = Vector3.Distance(this.transform.position, player.transform.position);
        if (-validDistance <= distance && distance <= validDistance)
        {
            activeMagnetic = true;
            // activeMagnetic stays true through Action and Stop until the next InitializeEnter
            // clears it.
            stateMachine.SetState(State.Action);
        }
    }

    private void WaitExit()
    {
        startPosition = transform.position;
    }

    private void ActionUpdate()
    {
        if (Util.AnyNull(new object[] {
            RunCommon.scene, RunCommon.player 
        }))
        {
            return;
        }
        
        if ( Time.timeScale == 0f )
        {
            return;
        }

        // A dead player ends the pull where the object currently is.
        if ( RunCommon.player.IsDead() )
        {
            this.stateMachine.SetState( State.Stop );
            return;
        }

        this.elapsedTime +=  Time.deltaTime;
        
        // Clamped fraction of duration: with 0.25 s and 0.1 s elapsed, rate1 is 0.4; the target is
        // read each frame, so the object follows a moving player.
        float rate1 = Mathf.Min( this.elapsedTime / this.duration, 1.0f );
        
        this.transform.position = Easing.Apply( this.startPosition, RunCommon.player.transform.position, rate1, Easing.Type.InQuad );
        
        // The clamp makes rate1 exactly 1.0 once elapsedTime reaches duration, so Stop is always
        // reached.
        if ( rate1 == 1.0f ) {
            this.stateMachine.SetState( State.Stop );
        }
    }

    /// <summary>
    /// Single-bit values so several kinds can be combined into one mask.
    /// </summary>
    public enum SweetsType
	{
		None      = 0,

		Confetties = 1 << 0,
		Candys     = 1 << 1,
		Cookies    = 1 << 2,
		Donuts     = 1 << 3,
		Cakes      = 1 << 4,
		Chocobi    = 1 << 5,
		CottonCandy= 1 << 6,
		Macaron    = 1 << 7,
		Curry      = 1 << 8,
		Medal      = 1 << 9,
	}
}
