// Shared by the service stand-ins in this assembly (ads, offer wall, sign-in): runs their
// callbacks on the next frame on the frame loop's thread, as the real SDKs report their results
// asynchronously. It is a hidden DontDestroyOnLoad object made on first use.
using System;
using System.Collections.Concurrent;
using UnityEngine;

internal class PluginDispatcher : MonoBehaviour
{
    static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
    static PluginDispatcher instance;

    /// <summary>Runs the action in the next frame's Update.</summary>
    public static void Post(Action action)
    {
        if (instance == null)
        {
            var go = new GameObject("PluginDispatcher");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<PluginDispatcher>();
        }
        queue.Enqueue(action);
    }

    void Update()
    {
        int count = queue.Count;
        Action action;
        while (count-- > 0 && queue.TryDequeue(out action)) action();
    }
}
