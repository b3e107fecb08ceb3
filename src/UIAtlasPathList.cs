/*
 * Holds a fixed list of atlas paths, all under Atlas/L10n, as a public static array that other
 * code can read by index or iterate.
 */
using UnityEngine;

public class UIAtlasPathList
{
	/// <summary>
	/// The array is neither readonly nor copied on access, so any caller can change its entries for
	/// every other reader.
	/// </summary>
	public static string[] pathList =  new string[]
	{
		"Atlas/L10n/Loading_jp",
		"Atlas/L10n/MainMenuJp",
		"Atlas/L10n/MainMenuJp2",
		"Atlas/L10n/ModalMenuJp",
		"Atlas/L10n/ModalMenuJp2",
		"Atlas/L10n/ModalMenuJp3",
		"Atlas/L10n/UserRegistJp",
		"Atlas/L10n/jp1",
		"Atlas/L10n/jp2",
		"Atlas/L10n/jp3",
		"Atlas/L10n/jp4",
		"Atlas/L10n/Bargain/BargainDoor",
		"Atlas/L10n/Battle/Animations",
		"Atlas/L10n/Battle/Battle_jp",
		"Atlas/L10n/Battle/Garapon_jp",
		"Atlas/L10n/Battle/Session_jp",
		"Atlas/L10n/EventUfo/Ufo_jp1",
		"Atlas/L10n/EventUfo/Ufo_jp3",
		"Atlas/L10n/Gacha/GachaAnimation_jp",
		"Atlas/L10n/Mission/MissionJp",
		"Atlas/L10n/Ranking/RankingClass",
		"Atlas/L10n/Result/Result_jp",
		"Atlas/L10n/Session/BattleTutorial",
		"Atlas/L10n/Skill/Icon_Skill",
		"Atlas/L10n/Skill/skill_jp",
		"Atlas/L10n/Yell/Yell_help_jp",
	};
}
