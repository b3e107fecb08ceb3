/*
 * Makes a supporter character follow the player's recorded path frameOffset log slots behind,
 * trailing by delayX in x and lifted 1.625 above it, while replaying the recorded animation.
 * Update only ticks the state machine; movement runs in FixedUpdate through physicsAction, which
 * RunEnter installs. Construct caches animator state names, waits for the player, an animator and
 * RunCommon.camera, then on exit snaps to the lagged position with the full 12-unit lag.
 * StartFireMode, EndFireMode and RefreshReference repeat that snap, RefreshReference re-fetching
 * the player first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @file SupporterRunController.cs
/// @brief SupporterRunController.cs

public class SupporterRunController : MonoBehaviourExtends
{
    private StateMachine<State>      stateMachine;
    private System.Action            physicsAction;

    /// <summary>
    /// Horizontal lag kept within 0 to 12, moved 0.0625 per physics step.
    /// </summary>
    private float delayX = 12f;

    private Dictionary<string, string> animationNameCache =
        new Dictionary<string, string> ();

    private static PlayerController player = null;
    /// <summary>
    /// Cached camera transform, read by the revive-mode distance check.
    /// </summary>
    private Transform cameraTransform;

    private enum State
    {
        Construct,
        Run,
    }

    private void Awake ()
    {
        stateMachine = new StateMachine<State> ();
        stateMachine.Add (State.Construct, ConstructEnter, ConstructUpdate, ConstructExit);
        stateMachine.Add (State.Run,       RunEnter,       null,            null);
        stateMachine.SetState (State.Construct);
    }

    /// <summary>
    /// Log slots behind the player's newest entry.
    /// </summary>
    public int frameOffset = 12;
    private void Update ()
    {
        stateMachine.Update ();
    }

    private void FixedUpdate ()
    {
        if (physicsAction != null)
        {
            physicsAction ();
        }
    }

    private void OnDestroy ()
    {
        player = null;
    }
    
    //========================================================================//
    //!< StateMachine
    //========================================================================//

    private void ConstructEnter ()
    {
        physicsAction = null;

        // Names use the object name as is, so "@run" maps to the name followed by "@run".
        animationNameCache["@run"]    = string.Format ("{0}@run",    gameObject.name);
        animationNameCache["@jump"]   = string.Format ("{0}@jump",   gameObject.name);
        animationNameCache["@fall"]   = string.Format ("{0}@fall",   gameObject.name);
        animationNameCache["@doubleJump"] = string.Format ("{0}@doubleJump",    gameObject.name);
        animationNameCache["@rolling"]    = string.Format ("{0}@rolling", gameObject.name);
    }

    private void ConstructUpdate ()
    {
        player = RefCache.Get<PlayerController> ("PlayerController");
        if (!player || animator == null)
        {
            return;
        }

        if (Util.AnyNull (new object[] {
            RunCommon.camera,
        }))
        {
            return;
        }
        cameraTransform = RunCommon.camera.transform;

        stateMachine.SetState (State.Run);
    }

    private void ConstructExit ()
    {
        InitializePosition();
    }

    private void RunEnter ()
    {
        physicsAction = PhysicsUpdate;
    }


    //========================================================================//
    //!< Physics
    //========================================================================//
    private void PhysicsUpdate ()
    {
        if ( Time.timeScale == 0f )
        {
            return;
        }
        int maxLogFrameCount = player.positionLog.Length;
        int SubFrame = SubFrameCount(player.logFrameCount, this.frameOffset, maxLogFrameCount);
        Vector3 supporterPos = player.positionLog[SubFrame];
        supporterPos.x -= this.delayX;
        if ( player.isGiganticMode )
        {
            // The nested terms cancel to groundCheckLog.y + defaultDiffPos, so in gigantic mode
            // height follows the recorded ground check: ground 2 and diff 0.5 give 1.625 + 2.5 =
            // 4.125.
            supporterPos.y = 1.625f + 
                        (player.positionLog[SubFrame].y - (player.positionLog[SubFrame].y - (player.groundCheckLog[SubFrame].y + player.defaultDiffPos)));
        }
        else
        {
            supporterPos.y += 1.625f;
        }
        this.transform.position = supporterPos;

        if ( 0f != player.GetStartDashTime() && 0f != player.GetStartGigantTime() ) {
            this.delayX = 12f;
        
        } else if ( player.isReviveMode ) {
            // While reviving, the lag resets to 12 only if the supporter is more than 15 below or
            // 24 to the left of the camera; otherwise it stays as it is.
            if (  cameraTransform.position.y - this.transform.position.y > 15f
               || cameraTransform.position.x - this.transform.position.x > 24f ) {
                this.delayX = 12f;
            }
        
        } else if ( player.isDashMode ) {
            // Dash and gigantic modes grow the lag back toward 12; otherwise it shrinks to 0.
            this.delayX += 0.0625f;
            if ( this.delayX > 12f ) {
                this.delayX = 12f;
            }
        
        } else if ( player.isGiganticMode ) {
            this.delayX += 0.0625f;
            if ( this.delayX > 12f ) {
                this.delayX = 12f;
            }
        
        } else {
            this.delayX -= 0.0625f;
            if ( this.delayX < 0f ) {
                this.delayX = 0f;
            }
        }

        // Death forces the rolling animation; every logged state must be one of the five cached
        // keys, since there is no empty check before the lookup.
        string state = player.animationLog[SubFrame];
        if (player.IsDead())
        {
            state = "@rolling";
        }

        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationNameCache[state]))
        {
            animator.Play(animationNameCache[state]);
        }
    }

    /// <summary>
    /// Non-negative circular index: count 3, offset 12, length 60 gives (3+60-12)%60 = 51.
    /// </summary>
    private int SubFrameCount(int lhs, int rhs, int modulo) {
        return (lhs + modulo - rhs) % modulo;
    }

    private void InitializePosition()
    {
        // Always uses the flat 1.625 lift, even in gigantic mode, and resets the lag to its
        // maximum.
        this.delayX = 12f;
        int maxLogFrameCount = player.positionLog.Length;
        int SubFrame = SubFrameCount(player.logFrameCount, this.frameOffset, maxLogFrameCount);
        Vector3 supporterPos = player.positionLog[SubFrame];
        supporterPos.x -= this.delayX;
        supporterPos.y += 1.625f;
        this.transform.position = supporterPos;
    }

    public void StartFireMode ()
    {
        InitializePosition();
    }

    public void EndFireMode ()
    {
        InitializePosition();
    }

    public void RefreshReference()
    {
        player = RefCache.Get<PlayerController>("PlayerController");
        InitializePosition();
    }
}
