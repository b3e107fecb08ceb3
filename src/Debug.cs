/*
 * Wraps UnityEngine.Debug under the global name Debug, so that log, break and draw calls made
 * through it disappear unless DEVELOPMENT_BUILD is defined where they are called. Most log methods
 * also check at run time that the player is a debug build before forwarding. The draw helpers skip
 * that check, and the two LogException overloads forward with neither gate.
 */
using UnityEngine;
using System.Diagnostics;
using System;

/// <summary>
/// extend Unity.Debug class
/// use always UnityEngine.Debug.isDebugBuild,
/// </summary>
public static class Debug
{
    /// <summary>
    /// Copied once when the class is first initialised; IsEnable reads
    /// UnityEngine.Debug.isDebugBuild directly rather than this field.
    /// </summary>
    public static bool isDebugBuild = UnityEngine.Debug.isDebugBuild;

    /// <summary>
    /// With Conditional, when DEVELOPMENT_BUILD is undefined at a call site the whole call is
    /// removed, including evaluation of its arguments, so arguments must not carry side effects the
    /// caller relies on.
    /// </summary>
    [Conditional("DEVELOPMENT_BUILD")]
    public static void Break()
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Break();
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void Log(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Log(message);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void Log(object message, UnityEngine.Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogFormat(string format, params object[] args)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogFormat(format, args);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogFormat(context, format, args);
        }
    }

    /// <summary>
    /// Run-time gate shared by the log and break methods; calls that survive the Conditional check
    /// still print nothing when UnityEngine.Debug.isDebugBuild is false.
    /// </summary>
    static bool IsEnable()
    {
        return UnityEngine.Debug.isDebugBuild;
    }

    #region Common

    /// <summary>
    /// Forwards without the IsEnable check; a duration of 0 draws the line for one frame, and
    /// depthTest true lets scene geometry hide it.
    /// </summary>
    [Conditional("DEVELOPMENT_BUILD")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(object message, UnityEngine.Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    /// <summary>
    /// Neither Conditional nor gated by IsEnable, so exceptions are logged in every build.
    /// </summary>
    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    public static void LogException(Exception exception, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogException(exception, context);
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    public static void LogAssertion(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogAssertion(message);
        }
    }

    #endregion
}
