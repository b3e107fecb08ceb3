/*
 * Moves a dropped sweet along a timed two-part path that starts from the spot where it was
 * enabled, then deactivates it. Update spends one frame marking itself awake and one more
 * capturing the start position and a random goal height. After that, while time is not paused, it
 * spins the sweet out to the turning point over the first second. It then holds the sweet there
 * with magnetism and the hit collider on until 1.5 seconds, and spins it back toward the goal
 * unless the magnetism reports it is actively attracting. Disabling resets the position and
 * switches both components off.
 */
using UnityEngine;

public class BattleDropSweetsController : MonoBehaviour {
    public BattleFerromagnetism ferromagnetism;
    public Collider2D hitCollider;
    bool innerAwaked = false;
    bool initialized = false;
    float elapsed;
    float duration = 4f;
    Vector3 start = Vector3.zero;
    /// <summary>
    /// turning and goal are offsets added to start, not world positions; goal.y is replaced on
    /// every Initialize.
    /// </summary>
    Vector3 turning = new Vector3(64f, 8f, 0f);
    Vector3 goal = new Vector3(48f, 0f, 0f);
    void OnEnable()
    {
        initialized = false;
    }
    void OnDisable()
    {
        transform.position = Vector3.zero;
        ferromagnetism.enabled = false;
        hitCollider.enabled = false;
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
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
        if (Time.timeScale == 0)
        {
            return;
        }
        Vector3 position = transform.position;
        Quaternion rotation = transform.rotation;
        if (elapsed < 1f)
        {
            // t runs from 0 to 1 over the first second, giving three full turns; at elapsed 0.5
            // the sweet sits at start + (32, 4, 0), rotated 540 degrees.
            float t = elapsed / 1f;
            rotation = Quaternion.Euler(0f, 0f, 1080f * t);
            position = Vector3.Lerp(Vector3.zero, turning, t) + start;
        }
        else if (elapsed < 1.5f)
        {
            if (!ferromagnetism.enabled)
            {
                ferromagnetism.enabled = true;
            }
            if (!hitCollider.enabled)
            {
                hitCollider.enabled = true;
            }
            position = turning + start;
            rotation = Quaternion.identity;
        }
        else
        {
            // While activeMagnetic is true, position and rotation keep the values just read from
            // the transform.
            if (!ferromagnetism.activeMagnetic)
            {
                // t runs from 0 to 1 over the remaining 2.5 seconds with the default duration of
                // 4; elapsed 2.75 gives t 0.5, and the spin runs the opposite way.
                float t = (elapsed - 1.5f) / (duration - 1.5f);
                position = Vector3.Lerp(turning, goal, t) + start;
                rotation = Quaternion.Euler(0f, 0f, -1080f * t);
            }
        }
        position.z = 0f;
        transform.position = position;
        transform.rotation = rotation;
        // elapsed advances after placement, so the first moving frame is drawn at t 0.
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            gameObject.SetActive(false);
        }
    }
    void InnerAwake()
    {
        innerAwaked = true;
    }
    void Initialize()
    {
        ferromagnetism.enabled = false;
        hitCollider.enabled = false;
        start = transform.position;
        start.z = 0f;
        // Each enable picks a new goal height between 3 and 7 units below start.
        goal.y = Random.Range(-7f, -3f);
        elapsed = 0f;
        initialized = true;
    }
}
