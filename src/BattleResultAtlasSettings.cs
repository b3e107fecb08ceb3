/*
 * Builds the atlas lists for the battle result screen: nine localized atlases from resources, plus
 * a per-bundle map chosen by the bundle's type. Cosplay bundles get three atlases and supporter
 * bundles get an empty map. Each adult type gets one icon atlas whose path puts a fixed number for
 * that type ahead of the bundle number.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleResultAtlasSettings : AtlasLoaderBase
{
    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Each key must be unique, because Dictionary.Add throws on a duplicate path.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        atlasList.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
        atlasList.Add("Atlas/L10n/MainMenuJp", L10n.Get("MainMenuJp"));
        atlasList.Add("Atlas/L10n/Battle/Battle_jp", L10n.Get("Battle_jp"));
        atlasList.Add("Atlas/L10n/Battle/Garapon_jp", L10n.Get("Garapon_jp"));
        atlasList.Add("Atlas/L10n/Battle/Session_jp", L10n.Get("Session_jp"));
        atlasList.Add("Atlas/L10n/Result/Result_jp", L10n.Get("Result_jp"));
        atlasList.Add("Atlas/L10n/Skill/Icon_Skill", L10n.Get("Icon_Skill"));
        atlasList.Add("Atlas/L10n/Skill/skill_jp", L10n.Get("skill_jp"));
        return atlasList;
    }

    protected override Loader LoaderFactory(AssetBundleVersion abv)
    {
        switch (abv.type_id)
        {
            case AssetBundleVersion.TYPE.CosplayImage:
                // The _Gr path maps to the same value as the plain path, cosplay_{0}; only the
                // keys must differ. For abv.no 4, both Cosplay_4 and Cosplay_4_Gr map to
                // cosplay_4.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Cosplay/Cosplay_{0}", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Gr", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.SupporterImage:
                // A loader is still created for supporter bundles, just with no atlases listed.
                return CreateLoader(abv, new Dictionary<string, string>());
            case AssetBundleVersion.TYPE.AdultHiroshiImage:
                // The first format argument is a fixed 1000 here, and 2000 and 3000 in the next
                // two cases. With abv.no 3 this gives Atlas/Adult/AdultAtlas_1000_3_Ico, mapped to
                // adult_1000_3_ico.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", 1000, abv.no), string.Format("adult_{0}_{1}_ico", 1000, abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.AdultMisaeImage:
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", 2000, abv.no), string.Format("adult_{0}_{1}_ico", 2000, abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.AdultActionKamenImage:
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico", 3000, abv.no), string.Format("adult_{0}_{1}_ico", 3000, abv.no) }
                    }
                );
        }
        // Unlisted type_id values get null.
        return null;
    }
}
