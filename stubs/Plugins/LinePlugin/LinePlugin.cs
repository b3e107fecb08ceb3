// Stand-in for the native LINE share bridge. There is no LINE app to hand the message to here:
// it is printed and nothing is shared.
using UnityEngine;

public class LinePlugin
{
    public static bool LineStart(string message)
    {
        Debug.Log("LinePlugin: no LINE app; not shared: " + message);
        return false;
    }
}
