/*
 * Copies text to the operating system's clipboard through Unity's GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

/// <summary>
/// クリップボードへのコピー.
/// </summary>
public static class ClipBoard
{
	public static void SendClipBoard(string text)
	{
		GUIUtility.systemCopyBuffer = text;
	}
}
