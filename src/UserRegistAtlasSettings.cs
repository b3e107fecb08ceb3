/*
 * Supplies the atlas mappings a shared loader base needs for the user registration screen.
 * GetAtlasFromResources maps three bundled resource atlas paths to names fetched through L10n.
 * LoaderFactory maps each asset bundle version of a known image type to an atlas path and name
 * built from its number.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserRegistAtlasSettings : AtlasLoaderBase {
	protected override Dictionary<string, string> GetAtlasFromResources () {
		Dictionary<string, string> list = new Dictionary<string, string>();
		
		// Keys are resource paths; values come from L10n using the matching short key.
		list.Add("Atlas/L10n/UserRegistJp", L10n.Get("UserRegistJp"));
		list.Add("Atlas/L10n/jp1", L10n.Get("jp1"));
		list.Add("Atlas/L10n/jp4", L10n.Get("jp4"));
		
		return list;
	}
	protected override AtlasLoaderBase.Loader LoaderFactory(AssetBundleVersion abv){
		// A CosplayImage with no 5 maps "Atlas/Cosplay/Cosplay_5_Ico" to "cosplay_5_ico". The
		// three adult types share one pattern and differ only in the fixed number placed before
		// abv.no. SupporterImage gets an empty map.
		switch(abv.type_id){
		case AssetBundleVersion.TYPE.CosplayImage:
			return CreateLoader(abv,new Dictionary<string, string>{
				{string.Format("Atlas/Cosplay/Cosplay_{0}_Ico",abv.no),string.Format("cosplay_{0}_ico",abv.no)},
			});
		case AssetBundleVersion.TYPE.SupporterImage:
			return CreateLoader(abv,new Dictionary<string, string>{
			});
		case AssetBundleVersion.TYPE.AdultHiroshiImage:
			return CreateLoader(abv,new Dictionary<string, string>{
				{string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico",1000,abv.no),string.Format("adult_{0}_{1}_ico",1000,abv.no)},
			});
		case AssetBundleVersion.TYPE.AdultMisaeImage:
			return CreateLoader(abv,new Dictionary<string, string>{
				{string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico",2000,abv.no),string.Format("adult_{0}_{1}_ico",2000,abv.no)},
			});
		case AssetBundleVersion.TYPE.AdultActionKamenImage:
			return CreateLoader(abv,new Dictionary<string, string>{
				{string.Format("Atlas/Adult/AdultAtlas_{0}_{1}_Ico",3000,abv.no),string.Format("adult_{0}_{1}_ico",3000,abv.no)},
			});
		// Any type not listed gets a null loader.
		default:
			return null;
		}
	}
}
