// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity). The SDK initializes, but
// no one signs in here: LogInWithReadPermissions answers, on the next frame, with a result that
// leaves IsLoggedIn false (as when the user cancels), so the game's own fallback runs. FeedShare
// only prints what it would post.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    class LoginResult : ILoginResult
    {
        public bool Cancelled { get { return true; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            PluginDispatcher.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("Facebook: no one signs in on this machine");
            PluginDispatcher.Post(() => { if (callback != null) callback(new LoginResult()); });
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook: not signed in, nothing shared: " + linkName + " " + link);
        }
    }
}
