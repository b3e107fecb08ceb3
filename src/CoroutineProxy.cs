/*
 * Runs coroutines for callers that have no MonoBehaviour of their own. They run on one hidden
 * GameObject that is created on first use and kept across scene loads, and Cancel stops a
 * coroutine through that same object.
 */
using UnityEngine;
using System.Collections;

public class CoroutineProxy : MonoBehaviour
{
    private static GameObject self;
    private static CoroutineProxy proxy;
    private const string selfObjectName = "CoroutineProxy__";

    public CoroutineProxy()
    {
    }

    public static Coroutine Execution(IEnumerator enumerator)
    {
        // Checking self alone is enough because self and proxy are only ever assigned together
        // here.
        if (self == null)
        {
            self = new GameObject(selfObjectName);
            proxy = self.AddComponent<CoroutineProxy>();
            UnityEngine.Object.DontDestroyOnLoad(self);
        }

        return proxy.CallStartCoroutine(enumerator);
    }

    public static void Cancel(Coroutine coroutine)
    {
        if (proxy != null)
        {
            proxy.CallStopCoroutine(coroutine);
        }
    }

    private Coroutine CallStartCoroutine(IEnumerator enumerator)
    {
        return StartCoroutine(enumerator);
    }

    private void CallStopCoroutine(Coroutine coroutine)
    {
        StopCoroutine(coroutine);
    }
}
