/*
 * Gives the language selection screen just two localized atlases and, per bundle, only icon
 * atlases: cosplay icons and one adult icon for each adult type. Supporter bundles get an empty
 * map.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageSelectAtlasSettings : AtlasLoaderBase
{
	protected override Dictionary<string, string> GetAtlasFromResources()
	{
		// Both values come from L10n.Get with the last segment of the matching path.
		var atlasList = new Dictionary<string, string>();

		atlasList.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
		atlasList.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
		return atlasList;
	}
	
	protected override Loader LoaderFactory(AssetBundleVersion abv)
	{
		switch (abv.type_id)
		{
			case AssetBundleVersion.TYPE.CosplayImage:
				return CreateLoader(abv, new Dictionary<string, string>
				{
					{ string.Format("Atlas/Cosplay/Cosplay_{0}_Ico", abv.no), string.Format("cosplay_{0}_ico", abv.no) }
				}
				);
			case AssetBundleVersion.TYPE.SupporterImage:
				return CreateLoader(abv, new Dictionary<string, string>() );
			case AssetBundleVersion.TYPE.AdultHiroshiImage:
				// The fixed 1000, 2000 and 3000 in these three cases give each adult type distinct
				// paths even when bundle numbers match. For example, abv.no 2 gives
				// AdultAtlas_1000_2_Ico, AdultAtlas_2000_2_Ico or AdultAtlas_3000_2_Ico.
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
		// Other type_id values get null.
		return null;
	}
}
