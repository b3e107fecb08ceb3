/*
 * Trigger zone that calls ForceJump on the player once when a Player-tagged collider enters
 * (actionEntry, off by default) and once when it leaves (actionExit, on by default). The player is
 * looked up by tag in Start.
 */
using UnityEngine;

public class ForceJumpController : MonoBehaviour
{

    public bool actionEntry = false;
    public bool actionExit = true;

    private PlayerController player;
    /// <summary>
    /// Each latch is set only after its jump, so each direction fires at most once per instance.
    /// </summary>
    private bool entryTrigger = false;
    private bool exitTrigger = false;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (entryTrigger == true)
        {
            return;
        }

        if (other.tag != "Player")
        {
            return;
        }

        if (actionEntry == true)
        {
            player.ForceJump();
            entryTrigger = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (exitTrigger == true)
        {
            return;
        }

        if (other.tag != "Player")
        {
            return;
        }

        if (actionExit == true)
        {
            player.ForceJump();
            exitTrigger = true;
        }
    }
}
