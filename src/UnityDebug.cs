/*
 * Assertion helpers whose calls are stripped at compile time unless UNITY_ASSERTIONS is defined; a
 * false condition logs an error prefixed with "Assert > ", and the delegate overload builds its
 * message only on failure.
 */
using System.Diagnostics;
using UnityEngine;

public static class UnityDebug
{
	/// <summary>
	/// UNITY_ASSERTIONSシンボルが定義されている場合のみ呼び出される。
	/// </summary>
	[Conditional("UNITY_ASSERTIONS")]
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			UnityEngine.Debug.LogError("Assert > ");
		}
	}

	[Conditional("UNITY_ASSERTIONS")]
	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			UnityEngine.Debug.LogError("Assert > " + message);
		}
	}

	[Conditional("UNITY_ASSERTIONS")]
	public static void Assert(bool condition, Message message)
	{
		if (!condition)
		{
			UnityEngine.Debug.LogError("Assert > " + message());
		}
	}

	public delegate string Message();
}
