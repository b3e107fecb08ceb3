using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ground settings of a run (Resources/SettingsXLS/Game/{prefix}GroupSettings): sheets "First",
/// "Main" (one row per level), "Fire" (one row per level), "FromFire" and "Extra". A row gives the
/// scroll speed of its level and what the next level needs.
/// </summary>
public class GroupSettings : ScriptableObject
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
		public int needScore;
		public int needSweetsCount;
		public float needMileage;
		public float baseVelocityX;
		/// <summary>How many ground groups are chosen for this setting.</summary>
		public int requiredCount;
	}
}
