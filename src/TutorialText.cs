using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial texts (Resources/TextXLS/TutorialText): sheet 0 holds the run tutorial's caption
/// pages, sheet 1 the adult (otona) tutorial's pages; each row is one page (words, an L10n key).
/// </summary>
public class TutorialText : ScriptableObject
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
		public string words;
	}
}
