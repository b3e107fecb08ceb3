/*
 * Same trigger pattern as the page-break zone, but it calls CaptionController.StartPage with no
 * argument. It does so once on Player entry and/or once on exit, as the two flags choose.
 */
using UnityEngine;

public class PageStartController : MonoBehaviour {

    public bool actionEntry = true;
    public bool actionExit;

    private CaptionController caption;
    /// <summary>
    /// Each latch keeps its direction from calling StartPage more than once per instance.
    /// </summary>
    private bool entryTrigger;
    private bool exitTrigger;

    // Use this for initialization
    private void Start()
    {
        caption = GameObject.Find("TutorialController").GetComponent<CaptionController>();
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
            caption.StartPage();
            entryTrigger = true;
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
            caption.StartPage();
            exitTrigger = true;
        }
    }
}
