// Stand-in for the native Twitter share bridge. There is no Twitter app to hand the message to
// here: it is printed and nothing is shared.
using UnityEngine;

public class TwitterPlugin
{
    public static bool TwitterStart(string message)
    {
        Debug.Log("TwitterPlugin: no Twitter app; not shared: " + message);
        return false;
    }
}
