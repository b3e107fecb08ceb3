/*
 * Animates a sweet along a camera-relative path: it rises and spins, hovers briefly with its
 * magnet and hit collider switched on, then falls and spins the other way until it deactivates
 * itself. Awake builds a state machine and registers UpdateImpl with UpdateProxy so the machine is
 * ticked every frame. Positions are stored as offsets from the run camera and the camera's
 * position is added back each frame, so the sweet travels with the camera. While the
 * Ferromagnetism component reports an active pull, the fall stops moving the sweet. The supporter
 * reference is static, so all instances share it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @file DropSweetsController.cs
/// @brief DropSweetsController.cs

public class DropSweetsController : MonoBehaviourExtends
{
    private enum State
    {
        Construct,
        Refresh,
        Initialize,
        Rise,
        Wait,
        Fall,
    }

    public Ferromagnetism ferromagnetism;
    public Collider2D hitCollider;

    /// <summary>
    /// Static cache filled by InitializeUpdate and shared by every instance; OnDestroy on any
    /// instance clears it, so the next Initialize looks it up again through RefCache.
    /// </summary>
    private static SupporterRunController supporter = null;
          StateMachine<State> stateMachine;
          bool constructed;

    float   elapsed;
    /// <summary>
    /// Phase lengths in seconds; elapsed counts time within the current phase.
    /// </summary>
    float   riseDuration = 1.00f;
    float   waitDuration = 0.50f;
    float   fallDuration = 1.50f;

    Vector3 start   = Vector3.zero;
    /// <summary>
    /// Camera-relative hover point where the rise ends and the fall begins.
    /// </summary>
    Vector3 turning = new Vector3( 24.0f, 8.0f, 0.0f );
    /// <summary>
    /// Camera-relative end of the fall; InitializeUpdate overwrites it fully when a supporter
    /// exists and otherwise changes only its y.
    /// </summary>
    Vector3 goal    = new Vector3(-24.0f, 0.0f, 0.0f );

    /// <summary>
    /// Fetched through RefCache on every access rather than stored, which is why each state checks
    /// it for null before use.
    /// </summary>
    private static CameraController runCamera
    {
        get
        {
            return RefCache.Get<CameraController>("CameraController");
        }
    }

    private void Awake()
    {
        stateMachine = new StateMachine<State>();
        stateMachine.Add(State.Construct, null,   ConstructUpdate, ConstructExit);
        stateMachine.Add(State.Initialize,null,   InitializeUpdate, null);
        stateMachine.Add(State.Rise,      null,   RiseUpdate,       RiseExit);
        stateMachine.Add(State.Wait,      WaitEnter,       WaitUpdate,       WaitExit);
        stateMachine.Add(State.Fall,      null,   FallUpdate,       null);
        stateMachine.SetState(State.Construct);

        UpdateProxy.Add(UpdateImpl);
    }

    private void OnEnable()
    {
        // A re-enabled sweet skips Construct once it has finished, so a reused instance restarts
        // its path from wherever it currently sits.
        if ( stateMachine != null ) { stateMachine.SetState(constructed ? State.Initialize : State.Construct); UpdateProxy.Add(UpdateImpl); }
    }

    private void OnDisable()
    {
        UpdateProxy.Remove(UpdateImpl);
        // Resets position and turns the magnet and collider off so the next activation starts
        // inert until the hover phase.
        transform.position = Vector3.zero;
        ferromagnetism.enabled = false;
        hitCollider.enabled = false;
        gameObject.SetActive(false);
    }

    private void OnDestroy ()
    {
        supporter = null;
    }
    
    private void UpdateImpl ()
    {
        stateMachine.Update();
    }

    //========================================================================//
    //!< FuncStart
    //========================================================================//
    private void ConstructUpdate ()
    {
        // Stays in Construct until the camera exists; ConstructExit then records that construction
        // is done.
        if (runCamera == null)
        {
            return;
        }

        stateMachine.SetState( State.Initialize);
    }

    private void ConstructExit ()
    {
        constructed = true;
    }

    //!< StateMachine
    private void InitializeUpdate ()
    {
        if (runCamera == null) {
            gameObject.SetActive(false);
            return;
        }

        ferromagnetism.enabled = false;
        hitCollider.enabled = false;
        // Reuses the shared supporter if any instance already found it.
        supporter = supporter != null ? supporter : RefCache.Get<SupporterRunController>("SupporterRunController");
        // The current world position becomes a camera-relative start point with z flattened to 0.
        start = transform.position - runCamera.transform.position;
        start.z = 0;
        if ( supporter != null ) {
            goal = supporter.transform.position - runCamera.transform.position;
            // Pushes the goal a quarter of the turning-to-supporter vector past the supporter:
            // supporter offset (-10,2,0) and turning (24,8,0) give (-34,-6,0)*0.25 =
            // (-8.5,-1.5,0), so goal = (-18.5,0.5,0).
            goal += (goal - turning) * 0.25f;
        } else {
            // With no supporter, goal keeps its current x and z and only y is randomized within
            // [-4, 4].
            goal.y = UnityEngine.Random.Range( -4.0f, 4.0f );
        }
        elapsed = 0;
        stateMachine.SetState(State.Rise);
    }

    private void RiseUpdate ()
    {
        if ( runCamera == null ) {
            gameObject.SetActive(false);
            return;
        }

        // A paused game freezes the sweet without advancing elapsed.
        if ( Time.timeScale == 0f ) {
            return;
        }

        Vector3 localPosition = transform.position;
        // rate is taken before elapsed advances, so the first frame draws exactly at start; 1080
        // degrees is three full turns over the rise.
        float rate            = elapsed / this.riseDuration;
        localPosition         = Vector3.Lerp( this.start, this.turning, rate ) + runCamera.transform.position;
        localPosition.z       = 0;
        this.transform.position = localPosition;
        this.transform.rotation = Quaternion.Euler( 0, 0, 1080 * rate );

        elapsed += Time.deltaTime;
        if ( elapsed >= riseDuration ) {
            stateMachine.SetState( State.Wait );
        }
    }

    private void RiseExit ()
    {
        // Carries the overshoot into the next phase: elapsed 1.02 becomes 0.02, so Wait starts
        // with the leftover time instead of losing it.
        elapsed -= riseDuration;
    }

    private void WaitEnter ()
    {
        if (runCamera == null) {
            gameObject.SetActive(false);
            return;
        }

        // The sweet becomes collectable and attractable only once it reaches the hover point.
        ferromagnetism.enabled = true;
        hitCollider.enabled = true;
        Vector3 localPosition = turning + runCamera.transform.position;
        localPosition.z = 0;

        this.transform.position = localPosition;
        // Clears the spin left over from the rise.
        this.transform.rotation = Quaternion.identity;
    }

    private void WaitUpdate ()
    {
        if (runCamera == null) {
            gameObject.SetActive(false);
            return;
        }

        if ( Time.timeScale == 0f ) {
            return;
        }

        // Keeps the sweet pinned to the hover point while the camera moves.
        Vector3 localPosition = turning + runCamera.transform.position;
        localPosition.z       = 0;
        transform.position = localPosition;
        elapsed += Time.deltaTime;
        if ( elapsed >= waitDuration ) {
            stateMachine.SetState( State.Fall );
        }
    }

    private void WaitExit ()
    {
        // Same carry-over as RiseExit, handing leftover time to Fall.
        elapsed -= waitDuration;
    }

    private void FallUpdate ()
    {
        if (runCamera == null) {
            gameObject.SetActive(false);
            return;
        }

        if ( Time.timeScale == 0f ) {
            return;        
        }
    
        // While the magnet pulls, Ferromagnetism moves the transform instead, and elapsed does not
        // advance, so the fall does not progress during the pull.
        if ( ferromagnetism.activeMagnetic ) {
            return;
        }

        float rate = elapsed / fallDuration;
        Vector3 localPosition = Vector3.Lerp(this.turning, this.goal, rate) + runCamera.transform.position;
        localPosition.z = 0;
        this.transform.position = localPosition;
    
        // Spins in the opposite direction to the rise, again three turns over the full fall.
        this.transform.rotation = Quaternion.Euler( 0, 0, -1080 * rate );

        elapsed += Time.deltaTime;
        if ( elapsed >= fallDuration ) {
            // Deactivating triggers OnDisable, which resets position, magnet and collider for
            // reuse.
            gameObject.SetActive(false);
        }
    }
}
