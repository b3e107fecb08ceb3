/*
 * On the first Player-tagged entry, calls ForcePauseQuick on the PauseButton object's controller
 * and then ignores further contacts.
 */
using UnityEngine;

public class ForcePauseController : MonoBehaviour
{

    private bool trigger;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (trigger)
        {
            return;
        }

        if (other.tag == "Player")
        {
            GameObject.Find("PauseButton").GetComponent<PauseButtonController>().ForcePauseQuick();
            trigger = true;
        }
    }

}
