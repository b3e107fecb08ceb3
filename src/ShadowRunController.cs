/*
 * Replays the player's recorded movement and animation a fixed number of log slots behind, as a
 * shadow that keeps near the player's current x. Awake builds a two-state machine ticked from
 * Unity's Update and finds the child PlayerEffectController. Construct caches animator state names
 * built from the object name, waits for the player and an animator, and on exit sets the sprite's
 * sorting order and turns the barrier effect off. Run installs PhysicsUpdate, which reads the
 * player's position and animation logs at the lagged slot each frame, and starts the appear
 * effect. The player reference is static and shared by all instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// @file Run.cs
/// @brief ShadowRunController.cs

public class ShadowRunController : MonoBehaviourExtends
{
    public int sortingOrder;
    public GameObject appearEffectPrefabs;
    public GameObject disappearEffectPrefabs;
    public Vector3 appearEffectPosition;
    public Vector3 disappearEffectPosition;

    private PlayerEffectController   effect;
    private StateMachine<State>      stateMachine;
    /// <summary>
    /// Null until RunEnter, so RunUpdate does nothing before Run.
    /// </summary>
    private System.Action            physicsAction;

    /// <summary>
    /// Horizontal lag subtracted from the logged x, kept within 0 to 12 and moved in steps of
    /// 0.0625 per frame.
    /// </summary>
    private float delayX = 12f;

    private Dictionary<string, string> animationNameCache =
        new Dictionary<string, string> ();

    /// <summary>
    /// Shared across instances and cleared in OnDestroy.
    /// </summary>
    private static PlayerController player = null;

    private delegate void PhysicsAction ();

    private enum State
    {
        Construct,
        Run,
    }


    private void Awake ()
    {
        stateMachine = new StateMachine<State> ();
        stateMachine.Add (State.Construct, ConstructEnter, ConstructUpdate, ConstructExit);
        stateMachine.Add (State.Run,       RunEnter,       RunUpdate,       null);
        stateMachine.SetState (State.Construct);

        effect = transform.Find ("PlayerEffectController").GetComponent<PlayerEffectController> ();
    }


    /// <summary>
    /// How many log slots behind the player's newest entry the shadow reads.
    /// </summary>
    public int frameOffset     = 5;
    /// <summary>
    /// Added to the player's live x to place the shadow.
    /// </summary>
    public float offsetPositionX = 2;
    private void Update ()
    {
        stateMachine.Update ();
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

        // "(Clone)" is stripped, so an object named Shade(Clone) maps "@run" to Shade@run.
        animationNameCache["@run"]   = string.Format("{0}@run", gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@fever"] = string.Format("{0}@fever", gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@hurry"] = string.Format("{0}@hurry", gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@dash"]  = string.Format("{0}@dash", gameObject.name.Replace("(Clone)", string.Empty));

        animationNameCache["@jump"]       = string.Format("{0}@jump",       gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@hop"]        = string.Format("{0}@hop",        gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@fall"]       = string.Format("{0}@fall",       gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@doubleJump"] = string.Format("{0}@doubleJump", gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@rolling"]    = string.Format("{0}@rolling",    gameObject.name.Replace("(Clone)", string.Empty));

        animationNameCache["@holdOn"]  = string.Format("{0}@holdOn",  gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@spin"]    = string.Format("{0}@spin",    gameObject.name.Replace("(Clone)", string.Empty));

        animationNameCache["@dead"]    = string.Format("{0}@dead",    gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@invincible"] = string.Format("{0}@invincible", gameObject.name.Replace("(Clone)", string.Empty));
        animationNameCache["@otherPlayer"] = string.Format("{0}@otherPlayer", gameObject.name.Replace("(Clone)", string.Empty));
    }

    private void ConstructUpdate ()
    {
        player = RefCache.Get<PlayerController> ("PlayerController");
        // The Unity object bool test also treats a destroyed player as missing.
        if (!player || animator == null)
        {
            return;
        }

        stateMachine.SetState (State.Run);
    }

    private void ConstructExit ()
    {
        var sprite = gameObject.transform.Find ("SpriteBase/Sprite").GetComponent<SpriteRenderer> ();
        sprite.sortingOrder = sortingOrder;
        effect.SetBarrier (false);
    }

    private void RunEnter ()
    {
        gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
        // Forces animator layer 3 to full weight, setting it only when it differs.
        if (animator.GetLayerWeight (3) != 1f) {
            animator.SetLayerWeight (3, 1f);
        }

        physicsAction = PhysicsUpdate;

        StartShadowAnimation ();
    }

    private void RunUpdate ()
    {
        if (physicsAction != null)
        {
            physicsAction ();
        }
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
        int SubFrame = SubFrameCount(player.logFrameCount, frameOffset, maxLogFrameCount);
        Vector3 shadowPos = player.positionLog[SubFrame];
        // delayX is adjusted below, after this use, so each change shows on the following frame.
        shadowPos.x -= this.delayX;
        this.transform.position = shadowPos;

        // When both start times are non-zero, the lag snaps straight back to 12.
        if ( 0f != player.GetStartDashTime() && 0f != player.GetStartGigantTime() ) {
            this.delayX = 12f;
        
        } else if ( player.isDashMode ) {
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
            // Outside dash and gigantic modes the lag shrinks toward 0; from 12 it reaches 0 after
            // 192 frames.
            this.delayX -= 0.0625f;
            if ( this.delayX < 0f ) {
                this.delayX = 0f;
            }
        }
        
        // A dead player overrides the logged state; an empty entry leaves the current animation
        // playing.
        string state = player.animationLogForShadow[SubFrame];
        if (player.IsDead())
        {
            state = "@dead";
        }

        if ( !string.Equals(state, string.Empty) )
        {
            // A non-empty state must be a key cached in ConstructEnter, or the lookup throws;
            // playing only on change keeps the clip from restarting each frame.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationNameCache[state]))
            {
                animator.Play(animationNameCache[state]);
            }
        }

        var pos = this.transform.position;
        // x is replaced by the player's live x plus offsetPositionX, so the log supplies only y
        // and z to the final position.
        pos.x = player.transform.position.x;
        pos.x += offsetPositionX;
        gameObject.transform.position = pos;
    }

    /// <summary>
    /// Adding modulo before subtracting keeps the index non-negative: count 2, offset 5, length 60
    /// gives (2+60-5)%60 = 57.
    /// </summary>
    private int SubFrameCount(int lhs, int rhs, int modulo) {
        return (lhs + modulo - rhs) % modulo;
    }

    public void StartShadowAnimation ()
    {
        effect.SetShadowAppear (true);
        effect.SetBarrier (false);
    }

    public void EndShadowAnimation()
    {
        effect.SetShadowDisappear(true);
    } 

    public void AppearBurstEffect ()
    {
        if (!appearEffectPrefabs)
        {
            return;
        }

        // Spawns from a pool at this position plus the configured offset; nothing happens without
        // a prefab.
        var burst = PoolContainer
            .GetPool (appearEffectPrefabs)
            .AllocateInstance ();
        burst.transform.position = transform.position + appearEffectPosition;
    }

    public void DisappearBurstEffect ()
    {
        if (!disappearEffectPrefabs)
        {
            return;
        }

        var burst = PoolContainer
            .GetPool (disappearEffectPrefabs)
            .AllocateInstance ();
        burst.transform.position = transform.position + disappearEffectPosition;
    }
}
