/*
 * Routes log text into an on-screen console that survives scene loads. A lazily created single
 * instance finds or creates the "DeviceConsole__" object, attaches a DisplayConsole to it and
 * sizes it. The static Log, LogWarning and LogError entry points all go through Logout, which
 * keeps a rolling buffer of recent lines and rewrites the console text in full on every call.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public class DeviceDebug
{
	// コンソールの管理クラス
	private DisplayConsole console;


	// コンソールにバインドする文字列
	Queue<string> textBuffer = new Queue<string>();

	// シングルトンなので私的コンストラクタ
	private DeviceDebug()
	{
		GameObject obj = GameObject.Find("DeviceConsole__") ?? new GameObject("DeviceConsole__");

		console = obj.AddComponent<DisplayConsole>();

		console.width = 520f;
		console.height = 632f;
		console.ResetRect();
		console.show = true;

		GameObject.DontDestroyOnLoad(obj);
	}

	/// <summary>
	/// Singleton instance definition.
	/// </summary>
	static object syncRoot__ = new object();
	private static volatile DeviceDebug instance__;
	/// <summary>
	/// Double-checked locking: the outer null test skips the lock once the instance exists, and the
	/// inner test stops two threads that both passed the outer one from building two consoles.
	/// </summary>
	public static DeviceDebug instance
	{
		get
		{
			if (instance__ == null)
			{
				lock(syncRoot__)
				{
					if (instance__ == null)
					{
						instance__ = new DeviceDebug();
					}
				}
			}

			return instance__;
		}
	}

	public static void Log(string message)
	{
		instance.Logout(message);
	}

	public static void LogWarning(string message)
	{
		instance.Logout(string.Format("<Warning>{0}</Warning>", message));
	}

	public static void LogError(string message)
	{
		instance.Logout(string.Format("<Error>{0}</Error>", message));
	}

	public static void Show()
	{
		instance.console.ResetRect();
		instance.console.show = true;
	}

	public static void Hidden()
	{
		instance.console.show = false;
	}

	private void Logout(string message)
	{
		message = message.Replace("\r\n", "\n");
		message = message.Replace('\r', '\n');
		message = message.Replace("\n\0", "\n");
		message = message.Replace('\0', '\n');
		string[] lines = message.Split('\n');

		for (int i = 0, len =  lines.Length; i<len; i++)
		{
			string line = lines[i];
			// A 150-character line is enqueued as chunks of 64, 64 and 22 characters, and an empty
			// line still enqueues one empty entry.
			while(line.Length > 64)
			{
				textBuffer.Enqueue(line.Substring(0, 64));
				line = line.Remove(0, 64);
			}
			textBuffer.Enqueue(line);
		}

		// Only the newest 40 entries survive, so a long message can push out all earlier output.
		while(textBuffer.Count > 40)
		{
			textBuffer.Dequeue();
		}

		StringBuilder sb = new StringBuilder();
		foreach (string line in textBuffer)
		{
		    sb.AppendLine(line);
		}

		console.text = sb.ToString();
	}
}
