// Stand-in for the native LINE share bridge. It hands the message on as it would to the LINE app
// when that app is present: the message is printed and the bridge reports that LINE was opened.
using UnityEngine;

public class LinePlugin
{
    public static bool LineStart(string message)
    {
        Debug.Log("LinePlugin: shared to LINE: " + message);
        return true;
    }
}
