/*
 * Supplies the base loader with pairs of atlas path and asset name. GetAtlasFromResources builds a
 * fixed table whose values come from L10n.Get, so they follow the localization active when it
 * runs. LoaderFactory picks pairs by the bundle's type_id, builds them from its number and hands
 * them to CreateLoader along with the bundle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アトラス定義
/// </summary>
public class AtlasSettings : AtlasLoaderBase
{
	protected override Dictionary<string, string> GetAtlasFromResources()
	{
		// Dictionary.Add throws on a repeated key, so each path may be listed only once here.
		var ret = new Dictionary<string, string>();
		// ローディング
		ret.Add("Atlas/L10n/Loading_jp", L10n.Get("Loading_jp"));
		// ログイン
		ret.Add("Atlas/L10n/UserRegistJp", L10n.Get("UserRegistJp"));
		// 汎用
		ret.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
		ret.Add("Atlas/L10n/jp2", L10n.Get("jp2"));
		ret.Add("Atlas/L10n/jp3", L10n.Get("jp3"));
		ret.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
		ret.Add("Atlas/L10n/MainMenuJp", L10n.Get("MainMenuJp"));
		ret.Add("Atlas/L10n/MainMenuJp2", L10n.Get("MainMenuJp2"));
		ret.Add("Atlas/L10n/ModalMenuJp", L10n.Get("ModalMenuJp"));
		ret.Add("Atlas/L10n/ModalMenuJp2", L10n.Get("ModalMenuJp2"));
		ret.Add("Atlas/L10n/ModalMenuJp3", L10n.Get("ModalMenuJp3"));
		// バトル
		ret.Add("Atlas/L10n/Battle/Battle_jp", L10n.Get("Battle_jp"));
		// ミッション
		ret.Add("Atlas/L10n/Mission/MissionJp", L10n.Get("MissionJp"));
		// ランキング-クラスボタン
		ret.Add("Atlas/L10n/Ranking/RankingClass", L10n.Get("RankingClass"));
		// チュートリアル
		ret.Add("Atlas/L10n/Session/BattleTutorial", L10n.Get("BattleTutorial"));
		// スキル
		ret.Add("Atlas/L10n/Skill/Icon_Skill", L10n.Get("Icon_Skill"));
		ret.Add("Atlas/L10n/Skill/skill_jp", L10n.Get("skill_jp"));
		// 応援
		ret.Add("Atlas/L10n/Yell/Yell_help_jp", L10n.Get("Yell_help_jp"));

		return ret;
	}

	/// <summary>
	/// Keys and values are built from abv.no; for CosplayImage with no 5, "Atlas/Cosplay/Cosplay_5"
	/// maps to "cosplay_5".
	/// </summary>
	protected override Loader LoaderFactory(AssetBundleVersion abv)
	{
		switch (abv.type_id)
		{
		// The plain and _Gr paths share the value "cosplay_{no}"; only the _Ico path has a value
		// of its own.
		case AssetBundleVersion.TYPE.CosplayImage:
			// コスプレ
			return CreateLoader(abv, new Dictionary<string, string> {
						{ $"Atlas/Cosplay/Cosplay_{abv.no}", $"cosplay_{abv.no}" },
						{ $"Atlas/Cosplay/Cosplay_{abv.no}_Gr", $"cosplay_{abv.no}" },
						{ $"Atlas/Cosplay/Cosplay_{abv.no}_Ico", $"cosplay_{abv.no}_ico" },
					});

		case AssetBundleVersion.TYPE.SupporterImage:
			// 応援
			return CreateLoader(abv, new Dictionary<string, string> {
						{ $"Atlas/Supporter/Supporter_{abv.no}", $"supporter_{abv.no}" },
						{ $"Atlas/Supporter/Supporter_{abv.no}_Ico", $"supporter_{abv.no}_ico" },
					});

		// The constant is written into both key and value; with no 7 this gives
		// "Atlas/Adult/AdultAtlas_1000_7_Ico" mapped to "adult_1000_7_ico".
		case AssetBundleVersion.TYPE.AdultHiroshiImage:
			return CreateLoader(abv, new Dictionary<string, string> {
						{ $"Atlas/Adult/AdultAtlas_{1000}_{abv.no}_Ico", $"adult_{1000}_{abv.no}_ico" },
						{ $"Atlas/Adult/AdultAtlas_{1000}_{abv.no}_Ico_Gr", $"adult_{1000}_{abv.no}_ico_gr" },
					});

		case AssetBundleVersion.TYPE.AdultMisaeImage:
			return CreateLoader(abv, new Dictionary<string, string> {
						{ $"Atlas/Adult/AdultAtlas_{2000}_{abv.no}_Ico", $"adult_{2000}_{abv.no}_ico" },
						{ $"Atlas/Adult/AdultAtlas_{2000}_{abv.no}_Ico_Gr", $"adult_{2000}_{abv.no}_ico_gr" },
					});

		case AssetBundleVersion.TYPE.AdultActionKamenImage:
			return CreateLoader(abv, new Dictionary<string, string> {
						{ $"Atlas/Adult/AdultAtlas_{3000}_{abv.no}_Ico", $"adult_{3000}_{abv.no}_ico" },
						{ $"Atlas/Adult/AdultAtlas_{3000}_{abv.no}_Ico_Gr", $"adult_{3000}_{abv.no}_ico_gr" },
					});
		}

		// Any type_id not matched above gets no loader and yields null.
		return null;
	}


}
