/*
 * Builds the largest localized atlas list of these settings: eighteen resource paths, each paired
 * with L10n.Get of the path's last segment. It also builds per-bundle maps, but for cosplay and
 * supporter bundles only. Cosplay bundles get the main, _Gr and icon atlases, and supporter
 * bundles get the main and icon atlases. The adult bundle types are not handled here and fall
 * through to null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownloadAtlasSettings : AtlasLoaderBase
{
    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Paths must be unique because Add throws on a repeat, so any new line needs a path not
        // already listed.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/Loading_jp", L10n.Get("Loading_jp"));
        atlasList.Add("Atlas/L10n/UserRegistJp", L10n.Get("UserRegistJp"));
        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        atlasList.Add("Atlas/L10n/jp2", L10n.Get("jp2"));
        atlasList.Add("Atlas/L10n/jp3", L10n.Get("jp3"));
        atlasList.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
        atlasList.Add("Atlas/L10n/MainMenuJp", L10n.Get("MainMenuJp"));
        atlasList.Add("Atlas/L10n/MainMenuJp2", L10n.Get("MainMenuJp2"));
        atlasList.Add("Atlas/L10n/ModalMenuJp", L10n.Get("ModalMenuJp"));
        atlasList.Add("Atlas/L10n/ModalMenuJp2", L10n.Get("ModalMenuJp2"));
        atlasList.Add("Atlas/L10n/ModalMenuJp3", L10n.Get("ModalMenuJp3"));
        atlasList.Add("Atlas/L10n/Battle/Battle_jp", L10n.Get("Battle_jp"));
        atlasList.Add("Atlas/L10n/Mission/MissionJp", L10n.Get("MissionJp"));
        atlasList.Add("Atlas/L10n/Ranking/RankingClass", L10n.Get("RankingClass"));
        atlasList.Add("Atlas/L10n/Session/BattleTutorial", L10n.Get("BattleTutorial"));
        atlasList.Add("Atlas/L10n/Skill/Icon_Skill", L10n.Get("Icon_Skill"));
        atlasList.Add("Atlas/L10n/Skill/skill_jp", L10n.Get("skill_jp"));
        atlasList.Add("Atlas/L10n/Yell/Yell_help_jp", L10n.Get("Yell_help_jp"));
        return atlasList;
    }

    protected override Loader LoaderFactory(AssetBundleVersion abv)
    {
        switch (abv.type_id)
        {
            case AssetBundleVersion.TYPE.CosplayImage:
                // Example for abv.no 12: Cosplay_12 and Cosplay_12_Gr both map to cosplay_12, and
                // Cosplay_12_Ico maps to cosplay_12_ico.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Cosplay/Cosplay_{0}", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Gr", abv.no), string.Format("cosplay_{0}", abv.no) },
                        { string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.SupporterImage:
                // Supporter bundles here get their full atlas, Supporter_{0}, as well as the icon.
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Supporter/Supporter_{0}", abv.no), string.Format("supporter_{0}", abv.no) },
                        { string.Format("Atlas/Supporter/Supporter_{0}_Ico", abv.no), string.Format("supporter_{0}_ico", abv.no) }
                    }
                );
        }
        // Every type except cosplay and supporter reaches here, including the adult types, so
        // those get null rather than an empty loader.
        return null;
    }
}
