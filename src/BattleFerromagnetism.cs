/*
 * Moves this object along an ease-in curve from a stored start position toward the player's
 * current position while magnetism is active. Update does staged setup: it waits for the player
 * lookup to succeed, resets state on a later frame, and only moves the object after that. Movement
 * is skipped while the game is paused.
 */
using UnityEngine;

/// <summary>
/// Eases this object towards the player while magnetism is active.
/// </summary>
public class BattleFerromagnetism : MonoBehaviour
{
    //
    // Properties

    public bool activeMagnetic { get; private set; }

    //
    // Variables

    private float elapsedTime;

    private bool initialized;

    private bool innerAwake;

    private BattlePlayerController player;

    public float validDistance = 16F;

    public float duration = 0.25F;

    private Vector3 startPosition = Vector3.zero;

    //
    // Unity Methods
    private void OnEnable()
    {
        // Clearing this makes the next Update rerun Initialize, so each re-enable starts again
        // with magnetism off and elapsed time at zero.
        initialized = false;
    }

    private void OnDisable()
    {
        transform.position = Vector3.zero;

        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (!innerAwake)
        {
            InnerAwake();
            return;
        }

        if (!initialized)
        {
            Initialize();
            return;
        }

        if (Time.timeScale == 0)
        {
            return;
        }

        if (activeMagnetic)
        {
            elapsedTime += Time.deltaTime;
            // Clamping keeps t at 1 once the time is up. With duration 0.25 and 0.5 seconds
            // elapsed, 2 becomes 1, and the object sits on the player and follows it.
            float t = Mathf.Min(elapsedTime / duration, 1F);
            transform.position = Easing.Apply(startPosition, player.transform.position, t, Easing.Type.InQuad);
        }
    }

    //
    // Methods

    private void InnerAwake()
    {
        // Keeps a player that was already found. Otherwise it asks the cache again on each frame
        // until a player is returned.
        player = player ?? RefCache.Get<BattlePlayerController>("PlayerController");

        // Wait until the player is available.
        if (!player)
        {
            return;
        }

        innerAwake = true;
    }

    private void Initialize()
    {
        activeMagnetic = false;
        elapsedTime = 0F;

        initialized = true;
    }
}
