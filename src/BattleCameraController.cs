/*
 * Moves a 2D camera rigidbody along x to keep the player at a fixed horizontal offset, dragging
 * the background along. Update waits until a player is found. It then either copies the player's
 * velocityX or stands still until the player reaches the offset point. The IsPlayerDelayed methods
 * report how far a following, non-dashing player lags.
 */
using UnityEngine;

public class BattleCameraController : MonoBehaviour
{
    public Transform background;
    public float playerRelativePositionX;
    public GameObject killZonePrefab;

    private Vector3 backgroundRelativePosition;

    private float velocityX = 0;
    private bool moving = false;
    private bool innerAwaked;
    private BattlePlayerController player;

    public FadeController fade { get; private set; }

    // Use this for initialization
    void Start()
    {
        // The offset is captured once, and Update reapplies it every frame to keep the background
        // fixed relative to the camera.
        backgroundRelativePosition = background.transform.position - transform.position;
        fade = transform.Find("Board").GetComponent<FadeController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The lookup retries every frame until a player exists, and that frame does nothing else.
        if (!innerAwaked)
        {
            InnerAwake();
            return;
        }

        if (player == null)
            return;

        background.transform.position = transform.position + backgroundRelativePosition;

        // Positive when the player is behind the target point: camera x 10, offset -2, player x
        // 7.9 gives 0.1.
        var relativePositionX = transform.position.x + playerRelativePositionX - player.transform.position.x;

        if (player.IsDead())
            velocityX = 0;
        else
        {
            if (player.isDashMode && !moving)
                moving = true;

            velocityX = player.velocityX;

            // A lagging player stops the camera so the player can catch up.
            if (relativePositionX > 0)
                moving = false;
        }

        if (moving)
        {
            if (GetComponent<Rigidbody2D>().velocity.x != velocityX)
                GetComponent<Rigidbody2D>().velocity = new Vector2(velocityX, 0);
        }
        else
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Once the player reaches the target point, the camera snaps so the player sits
            // exactly at the offset, then resumes following.
            if (relativePositionX <= 0)
            {
                var ret = transform.position;
                ret.x = player.transform.position.x - playerRelativePositionX;
                transform.position = ret;
                moving = true;
            }
        }
    }

    void InnerAwake()
    {
        player = player ?? RefCache.Get<BattlePlayerController>("PlayerController");

        if (!player)
            return;

        innerAwaked = true;
    }

    public bool IsPlayerDelayedLittle()
    {
        if (!moving || player.isDashMode)
            return false;

        var relativePositionX = transform.position.x + playerRelativePositionX - player.transform.position.x;

        // With the example value 0.1 this is true, while IsPlayerDelayed's 0.125 threshold is not
        // met.
        return relativePositionX > 0.075f;
    }

    public bool IsPlayerDelayed()
    {
        if (!moving || player.isDashMode)
            return false;

        var relativePositionX = transform.position.x + playerRelativePositionX - player.transform.position.x;

        return relativePositionX > 0.125f;
    }

    public bool IsPlayerDelayedVery()
    {
        if (!moving || player.isDashMode)
            return false;

        var relativePositionX = transform.position.x + playerRelativePositionX - player.transform.position.x;

        return relativePositionX > 3f;
    }
}
