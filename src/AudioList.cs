using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Audio table (Resources/AudioXLS/*): sheets "bgm", "se" and "voice", each row naming a clip
/// (name), where it loads from (path) and its asset-bundle version and checksum. Version 0 means
/// the clip is loaded from Resources at path, not downloaded.
/// </summary>
public class AudioList : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param
	{
		public string name;
		public string path;
		public int version;
		public int checksum_android;
	}
}
