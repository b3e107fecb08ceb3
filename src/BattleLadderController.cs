/*
 * Shows the ladder's sprites and colliders while any player known to PlayersManager is in ladder
 * mode, and hides them otherwise. While shown, the sprites blink by toggling every 0.15 seconds
 * until some ladder-mode player's GetLadderTime exceeds 1, which stops the blinking and forces
 * everything on. Update needs InnerAwake to find the renderers, colliders and manager, and then
 * Initialize to hide the ladder, before any of this runs.
 */
using UnityEngine;

public class BattleLadderController : MonoBehaviour {
    bool innerAwaked = false;
    bool initialized = false;
    bool activeTrigger = false;
    SpriteRenderer[] renderers;
    Collider2D[] colliders;
    PlayersManager manager;
    float blinkTimer;
    bool blinkFlg;
    bool laddarActiveFlg;
    void OnEnable()
    {
        initialized = false;
    }
    void Update()
    {
        if (!innerAwaked)
        {
            InnerAwake();
            return;
        }
        if (!initialized)
        {
            Initialize();
            return;
        }
        // Both flags are rebuilt from all players every frame; blinkFlg stays true unless at least
        // one ladder-mode player is past the time threshold.
        laddarActiveFlg = false;
        blinkFlg = true;
        foreach (var key in manager.playerControllers.Keys)
        {
            var ctrl = manager.playerControllers[key];
            if (ctrl == null) continue;
            if (ctrl.isLadderMode)
            {
                Active();
                laddarActiveFlg = true;
                if (ctrl.GetLadderTime() > 1)
                {
                    blinkFlg = false;
                    // The first renderer and collider are checked as a sample; if either is off,
                    // every renderer and collider is switched back on.
                    if (renderers[0].enabled != true || colliders[0].enabled != true)
                    {
                        foreach(var rend in renderers) rend.enabled = true;
                        foreach (var coll in colliders) coll.enabled = true;
                    }
                }
            }
        }
        if (activeTrigger && blinkFlg)
        {
            blinkTimer += Time.deltaTime;
            if (blinkTimer >= 0.15f)
            {
                blinkTimer = 0;
                SwitchRenderer();
            }
        }
        // With no player in ladder mode, Inactive hides everything and clears activeTrigger, so
        // the next Active call turns it all on again.
        if (activeTrigger && !laddarActiveFlg) Inactive();
    }
    void InnerAwake()
    {
        // The ?? keeps arrays found on an earlier attempt; InnerAwake is retried every frame until
        // PlayersManager.instance exists.
        renderers = renderers ?? gameObject.GetComponentsInChildren<SpriteRenderer>();
        if (renderers == null)
            return;
        colliders = colliders ?? gameObject.GetComponents<Collider2D>();
        if (colliders == null)
            return;
        manager = PlayersManager.instance;
        if (manager == null)
            return;
        innerAwaked = true;
    }
    void Initialize()
    {
        activeTrigger = false;
        blinkTimer = 0;
        Inactive();
        initialized = true;
    }
    void Active()
    {
        // The guard makes Active force everything on only at the start of an activation, so later
        // calls each frame do not undo blink toggles.
        if (activeTrigger) return;
        activeTrigger = true;
        foreach (var rend in renderers) rend.enabled = true;
        foreach (var coll in colliders) coll.enabled = true;
    }
    void SwitchRenderer()
    {
        // Each renderer is flipped on its own, so they stay in step only if they started in the
        // same state.
        foreach (var rend in renderers) rend.enabled = !rend.enabled;
    }
    void Inactive()
    {
        activeTrigger = false;
        foreach (var rend in renderers) rend.enabled = false;
        foreach (var coll in colliders) coll.enabled = false;
    }
}
