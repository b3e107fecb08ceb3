/*
 * Times the expanding and shrinking of a field object and deactivates the object once a shrink
 * completes. ActiveField turns the object on or reverses a shrink, and InactiveField turns an
 * expand into a shrink.
 */
using UnityEngine;

public class MagneticFieldController : MonoBehaviour
{
    public float animationTime = 0.5f;

    bool action = false;
    bool expand = false;
    float elapsedTime;

    void FixedUpdate()
    {
        if (action == false)
        {
            if (!expand)
            {
                // Reached when a shrink finishes, because action is then cleared while expand
                // stays false.
                gameObject.SetActive(false);
            }
            return;
        }

        var currentProgress = elapsedTime / animationTime;

        if (currentProgress > 1.0f)
        {
            currentProgress = 1.0f;
            action = false;
        }

        elapsedTime += Time.deltaTime;
    }

    void OnEnable()
    {
        elapsedTime = 0f;
        expand = true;
        action = true;
    }

    void OnDisable()
    {
        expand = false;
        action = false;
        elapsedTime = 0;
    }

    public void ActiveField()
    {
        if(gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
            return;
        }

        if (expand == false)
        {
            // Mirroring keeps the animation continuous: with animationTime 0.5, a shrink that is
            // 0.2 seconds in becomes an expand that is 0.3 seconds in.
            elapsedTime = animationTime - elapsedTime;
            expand = true;
            action = true;
        }
    }

    public void InactiveField()
    {
        if(action == true && expand == false)
        {
            return;
        }

        elapsedTime = animationTime - elapsedTime;
        expand = false;
        action = true;
    }
}
