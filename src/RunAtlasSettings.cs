/*
 * Sets up the atlases for the run screen: thirteen localized atlases, plus per-bundle maps.
 * Cosplay bundles get the full atlas only when their number matches either equipCardAtlasID or
 * mutateCardAtlasID; otherwise they get just the icon. Supporter bundles get an empty map, and
 * each adult type gets one icon atlas tagged with a fixed number for that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RunAtlasSettings : AtlasLoaderBase
{
    /// <summary>
    /// Both IDs are matched as text against abv.no.ToString(), so they must be written the way
    /// ToString prints the number, for example "1", not "01".
    /// </summary>
    public string equipCardAtlasID = "1";
    /// <summary>
    /// This defaults to the same "1" as equipCardAtlasID, so by default only bundle 1 gets its full
    /// cosplay atlas. Setting the two IDs to different numbers gives two bundles the full atlas.
    /// </summary>
    public string mutateCardAtlasID = "1";

    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Keys must stay unique because Dictionary.Add throws on a repeated path.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/Loading_jp", L10n.Get("Loading_jp"));
        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        atlasList.Add("Atlas/L10n/jp2", L10n.Get("jp2"));
        atlasList.Add("Atlas/L10n/jp3", L10n.Get("jp3"));
        atlasList.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
        atlasList.Add("Atlas/L10n/ModalMenuJp", L10n.Get("ModalMenuJp"));
        atlasList.Add("Atlas/L10n/ModalMenuJp2", L10n.Get("ModalMenuJp2"));
        atlasList.Add("Atlas/L10n/ModalMenuJp3", L10n.Get("ModalMenuJp3"));
        atlasList.Add("Atlas/L10n/Mission/MissionJp", L10n.Get("MissionJp"));
        atlasList.Add("Atlas/L10n/Ranking/RankingClass", L10n.Get("RankingClass"));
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
                // Example: with equipCardAtlasID "3" and mutateCardAtlasID "8", abv.no 3 and
                // abv.no 8 both get Cosplay_{n} and Cosplay_{n}_Ico. abv.no 5 fails both tests and
                // gets only Cosplay_5_Ico.
                if (equipCardAtlasID.Equals(abv.no.ToString()) || mutateCardAtlasID.Equals(abv.no.ToString()))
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
				// Supporter bundles get a loader with no atlases.
				return CreateLoader(abv, new Dictionary<string, string>() );
			case AssetBundleVersion.TYPE.AdultHiroshiImage:
				// With abv.no 4 this is Atlas/Adult/AdultAtlas_1000_4_Ico, mapped to
				// adult_1000_4_ico. The next two cases put 2000 and 3000 in the same slot.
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
		// Any type_id with no case gets null.
		return null;
	}
}
