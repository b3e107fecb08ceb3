/*
 * Launches an object with a random upward velocity scaled from the ground's speed, keeps its hit
 * collider off for displayTime seconds, then enables it and deactivates the object once it drops
 * below y = -24. Construct waits for GroundController and PlayerController via RefCache;
 * Initialize disables any Ferromagnetism on the object, sets the Rigidbody2D velocity and enters
 * Run. OnEnable turns the collider off and restarts from Initialize after the first construction,
 * so each reuse relaunches the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @file GemMoveController.cs
/// @brief GemMoveController.cs

public class GemMoveController : MonoBehaviourExtends
{
    public Collider2D hitCollider;

    private enum State
    {
        Construct,
        Initialize,
        Run,
    }

    private PlayerController player
    {
        get
        {
            // Looked up through RefCache on every access.
            return RefCache.Get<PlayerController>("PlayerController");
        }
    }

    private GroundController groundController__;
    private GroundController groundController
    {
        get
        {
            // Caches only a non-null result, so a missing GroundController is retried on the next
            // access.
            if (groundController__ == null)
            {
                groundController__ = RefCache.Get<GroundController>("GroundController");
            }
            return groundController__;
        }
    }

    StateMachine<State> stateMachine;
    bool constructed;
    float elapsed;
    Ferromagnetism magnet;
    
    /// <summary>
    /// Launch angle range in degrees.
    /// </summary>
    public float minAngle = 30;
    public float maxAngle = 60;
    /// <summary>
    /// Multipliers applied to the ground's horizontal speed.
    /// </summary>
    public float minVelocityRate = 1.5f;
    public float maxVelocityRate = 2.0f;
    /// <summary>
    /// Seconds before the collider and magnet are switched on.
    /// </summary>
    public float displayTime     = 0.5f;

    //!< FuncStart
    private void Awake()
    {
        stateMachine = new StateMachine<State>();
        stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
        stateMachine.Add(State.Initialize, null, InitializeUpdate, null);
        stateMachine.Add(State.Run, RunEnter, RunUpdate, null);
        stateMachine.SetState(State.Construct);

        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        hitCollider.enabled = false;

        if ( stateMachine != null )
        {
            stateMachine.SetState( this.constructed ? State.Initialize : State.Construct );
            UpdateProxy.Add( this.UpdateImpl );
        }
    }

    private void OnDisable()
    {
        UpdateProxy.Remove(UpdateImpl);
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
            groundController, player
        }))
        {
            return;
        }

        stateMachine.SetState(State.Initialize);
    }

    private void ConstructExit()
    {
        constructed = true;
    }

    private void InitializeUpdate()
    {
        magnet = GetComponent<Ferromagnetism>();
        if ( magnet != null ) {
            magnet.enabled = false;
        }
        // The sign follows the ground's velocityX; ground speed 10 with rates 1.5 to 2.0 gives 15
        // to 20.
        var velocityX = groundController.velocityX * UnityEngine.Random.Range( minVelocityRate, maxVelocityRate );
        // Converts degrees to radians: 45 becomes 45*2π/360 ≈ 0.785.
        var angle = UnityEngine.Random.Range( minAngle, maxAngle ) * 2.0f * Mathf.PI / 360;
        
        // Splits the speed by the angle: 20 at 30 degrees gives about (17.3, 10.0).
        this.rigidbody2D.velocity = new Vector2( velocityX * Mathf.Cos( angle ), velocityX * Mathf.Sin( angle ) );
        
        stateMachine.SetState( State.Run );
    }

    private void RunEnter ()
    {
        this.elapsed = 0;
        
        // In dash mode the magnet is on at once, before the collider's delay ends.
        if ( player.isDashMode && null != magnet ) {
            magnet.enabled = true;
        }
    }
    
    private void RunUpdate ()
    {
        if ( Time.timeScale == 0f ) {
            return;
        }

        this.elapsed += Time.deltaTime;
        // The collider check makes this run once per launch, on the first frame past displayTime.
        if ( elapsed > displayTime && false == hitCollider.enabled ) {
            hitCollider.enabled = true;
            if ( magnet != null ) {
                magnet.enabled = true;
            }
        }

        // Falling below y = -24 deactivates the object, which removes UpdateImpl in OnDisable.
        if ( transform.position.y < -24.0f ) {
            
            gameObject.SetActive(false);
        }
    }
}
