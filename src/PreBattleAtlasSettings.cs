/*
 * Supplies the pre-battle screen with eight localized atlases and, per bundle, the full set of
 * cosplay and supporter atlases. The three adult bundle types still get a loader, but with an
 * empty map, and any other type gets null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreBattleAtlasSettings : AtlasLoaderBase
{
    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Dictionary.Add throws on a repeated path, so each path must be listed once.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        atlasList.Add("Atlas/L10n/MainMenuJp", L10n.Get("MainMenuJp"));
        atlasList.Add("Atlas/L10n/ModalMenuJp3", L10n.Get("ModalMenuJp3"));
        atlasList.Add("Atlas/L10n/Battle/Battle_jp", L10n.Get("Battle_jp"));
        atlasList.Add("Atlas/L10n/Battle/Session_jp", L10n.Get("Session_jp"));
        atlasList.Add("Atlas/L10n/Mission/MissionJp", L10n.Get("MissionJp"));
        atlasList.Add("Atlas/L10n/Skill/Icon_Skill", L10n.Get("Icon_Skill"));
        atlasList.Add("Atlas/L10n/Skill/skill_jp", L10n.Get("skill_jp"));
        return atlasList;
    }

    protected override Loader LoaderFactory(AssetBundleVersion abv)
    {
        switch (abv.type_id)
        {
            case AssetBundleVersion.TYPE.CosplayImage:
                // Every cosplay bundle gets all three atlases here, with no ID check. For abv.no
                // 9, the _Gr path shares the value cosplay_9 with the plain path.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Cosplay/Cosplay_{0}", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Gr", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.SupporterImage:
                // Both supporter atlases are listed, so abv.no 9 maps Supporter_9 to supporter_9
                // and Supporter_9_Ico to supporter_9_ico.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Supporter/Supporter_{0}", abv.no), string.Format("supporter_{0}", abv.no) },
                        { string.Format("Atlas/Supporter/Supporter_{0}_Ico", abv.no), string.Format("supporter_{0}_ico", abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.AdultHiroshiImage:
                // These empty maps mean a loader is created but lists no atlases for these types.
                return CreateLoader(abv, new Dictionary<string, string>());
            case AssetBundleVersion.TYPE.AdultMisaeImage:
                return CreateLoader(abv, new Dictionary<string, string>());
            case AssetBundleVersion.TYPE.AdultActionKamenImage:
                return CreateLoader(abv, new Dictionary<string, string>());
		}
		// Only type_id values outside the five cases above end here.
		return null;
	}
}
