/*
 * Holds the character atlases and maps a mission category id to an atlas slot and a sprite name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionCharacterYard : MonoBehaviour
{
	public List<UIAtlas> mChar = new List<UIAtlas> {};

	public UIAtlas GetCharaAtlas (int atlasIndex)
	{
		return this.mChar[atlasIndex];
	}

	/// <summary>
	/// Each atlas covers a block of 1000 ids. For example, 1099 gives (10 − 1) / 10 = 0 and 1100
	/// gives (11 − 1) / 10 = 1.
	/// </summary>
	public int GetAtlasIndexFromCategoryId (int categoryId)
	{
		if (categoryId == 0) return 0;
		return ((categoryId / 100) - 1) / 10;
	}

	/// <summary>
	/// Id 0 gives an empty name. Id 1100 gives mission_chr1100_01, or mission_chr1100_02 when
	/// cleared.
	/// </summary>
	public string CharaSpriteName (int categoryId, bool isCleard = false)
	{
		if (categoryId == 0)
			return string.Empty;
		string spriteName = string.Format("mission_chr{0}", categoryId);
		return isCleard ? string.Format("{0}_02", spriteName) : string.Format("{0}_01", spriteName);
	}
}
