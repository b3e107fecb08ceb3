// Stand-in for the native alert-dialog bridge. There is no OS dialog here: the alert is printed.
using UnityEngine;

public class Binding
{
    public static void AlertView(string title, string body)
    {
        Debug.Log("AlertView: " + title + "\n" + body);
    }
}
