/*
 * Tutorial trigger zone: when a Player-tagged collider enters (if actionEntry) or leaves (if
 * actionExit), it writes one of three sprite names, chosen by actionKamenNo, into the
 * TutorialController's supporterViewSpriteName. That controller is found by object name in Start.
 */
using UnityEngine;

public class ActionKamenController : MonoBehaviour
{

    public int actionKamenNo = 1;
    public bool actionEntry = true;
    public bool actionExit;

    private string[] actionKamenSprite = new string[] { "tutorial_action_1", "tutorial_action_2", "tutorial_action_3" };
    private TutorialController tutorial;
    /// <summary>
    /// Entry and exit latch separately, so each fires at most once per instance even if the player
    /// crosses the zone again.
    /// </summary>
    private bool entryTrigger;
    private bool exitTrigger;

    // Use this for initialization
    private void Start()
    {
        tutorial = GameObject.Find("TutorialController").GetComponent<TutorialController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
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
            entryTrigger = true;
            // actionKamenNo is 1-based, so 1 selects index 0; any value outside 1 to 3 throws
            // IndexOutOfRangeException.
            tutorial.supporterViewSpriteName = actionKamenSprite[actionKamenNo - 1];
        }
    }

    private void OnTriggerExit2D(Collider2D other)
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
            exitTrigger = true;
            tutorial.supporterViewSpriteName = actionKamenSprite[actionKamenNo - 1];
        }
    }
}
