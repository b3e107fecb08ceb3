/*
 * Lists the atlases one screen needs: a fixed set of localized atlases keyed by resource path,
 * and, for each downloaded bundle, a small map of atlas paths built from the bundle's number.
 * Cosplay bundles get their full atlas only when their number matches equipCardAtlasID. Other
 * cosplay bundles and all supporter bundles get just the icon atlas, and the three adult types get
 * an empty map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAtlasSettings : AtlasLoaderBase
{
    /// <summary>
    /// Compared as text against abv.no.ToString(), so it must hold the number exactly as ToString
    /// prints it, for example "1" with no padding or spaces. It is public and can be changed before
    /// LoaderFactory runs.
    /// </summary>
    public string equipCardAtlasID = "1";

    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Keys are resource paths and values are whatever L10n.Get returns for the matching name.
        // Add throws on a repeated key, so each path may appear only once.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/Loading_jp", L10n.Get("Loading_jp"));
        atlasList.Add("Atlas/L10n/UserRegistJp", L10n.Get("UserRegistJp"));
        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        atlasList.Add("Atlas/L10n/MainMenuJp", L10n.Get("MainMenuJp"));
        atlasList.Add("Atlas/L10n/ModalMenuJp3", L10n.Get("ModalMenuJp3"));
        atlasList.Add("Atlas/L10n/Battle/Animations", L10n.Get("Animations"));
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
                // Example with the default "1": abv.no 1 gives Cosplay_1 and Cosplay_1_Ico, mapped
                // to cosplay_1 and cosplay_1_ico. abv.no 7 takes the else branch and gets only
                // Cosplay_7_Ico.
                if (equipCardAtlasID.Equals(abv.no.ToString()))
                {
                    return CreateLoader(abv, new Dictionary<string, string>
                        {
                            { string.Format("Atlas/Cosplay/Cosplay_{0}", abv.no), string.Format("cosplay_{0}", abv.no) },
                            { string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
                        }
                    );
                }
                else
                {
                    return CreateLoader(abv, new Dictionary<string, string>
                        {
                            { string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
                        }
                    );
                }
            case AssetBundleVersion.TYPE.SupporterImage:
                return CreateLoader(abv, new Dictionary<string, string>
                    {
                        { string.Format("Atlas/Supporter/Supporter_{0}_Ico", abv.no), string.Format("supporter_{0}_ico", abv.no) }
                    }
                );
            case AssetBundleVersion.TYPE.AdultHiroshiImage:
                // These types still get a loader, but with an empty map.
                return CreateLoader(abv, new Dictionary<string, string>());
            case AssetBundleVersion.TYPE.AdultMisaeImage:
                return CreateLoader(abv, new Dictionary<string, string>());
            case AssetBundleVersion.TYPE.AdultActionKamenImage:
                return CreateLoader(abv, new Dictionary<string, string>());
        }
        // Any type_id not listed reaches here and gets null instead of a loader.
        return null;
    }
}
