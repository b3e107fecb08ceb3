// Stand-in for the native Twitter share bridge. It hands the message on as it would to the Twitter
// app when that app is present: the message is printed and the bridge reports that Twitter was
// opened.
using UnityEngine;

public class TwitterPlugin
{
    public static bool TwitterStart(string message)
    {
        Debug.Log("TwitterPlugin: shared to Twitter: " + message);
        return true;
    }
}
