/*
 * Gives the tutorial two localized atlases and, per bundle, only icon atlases for cosplay and
 * adult types. Supporter bundles get an empty map, and other types get null.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialAtlasSettings : AtlasLoaderBase
{
    protected override Dictionary<string, string> GetAtlasFromResources()
    {
        // Only two fixed paths are listed; Add would throw if one were repeated.
        var atlasList = new Dictionary<string, string>();

        atlasList.Add("Atlas/L10n/Loading_jp", L10n.Get("Loading_jp"));
        atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
        return atlasList;
    }
	
	protected override Loader LoaderFactory(AssetBundleVersion abv)
	{
		switch (abv.type_id)
		{
			case AssetBundleVersion.TYPE.CosplayImage:
				// For abv.no 10 the single entry is Cosplay_10_Ico, mapped to cosplay_10_ico.
				return CreateLoader(abv, new Dictionary<string, string>
				{
					{ string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
				}
				);
			case AssetBundleVersion.TYPE.SupporterImage:
				return CreateLoader(abv, new Dictionary<string, string>() );
			case AssetBundleVersion.TYPE.AdultHiroshiImage:
				// The fixed 1000 here, and 2000 and 3000 in the cases below, go before abv.no in
				// both the path and the value.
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
		// Any other type_id gets null.
		return null;
	}
}
