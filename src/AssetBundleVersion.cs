/*
 * Describes one downloadable asset bundle (its category, name, version and checksum), built either
 * from a string record or directly from three values. The two Is... methods match a bundle to a
 * card or character id by checking the category and an exact generated name.
 */
using System.Collections.Generic;

public class AssetBundleVersion : RecordBase<AssetBundleVersion>{
	public AssetBundleVersion (Dictionary<string, string> record){
		this.type_id		= (TYPE)int.Parse( record["type_id"] );
		this.no				= int.Parse ( record["no"] );
		this.download_type	= int.Parse ( record["download_type"] );
		this.bundle_name	= record ["bundle_name"];
		this.version		= int.Parse ( record["version"] );
		this.priority		= int.Parse ( record["priority"] );
		// The checksum comes from the checksum_android column, and no other checksum column is
		// read.
		this.checksum		= int.Parse ( record ["checksum_android"] );
	}

	/// <summary>
	/// This form sets only the name, version and checksum. type_id stays at the enum's zero value,
	/// which matches no TYPE member, so both Is... checks return false; no, download_type and
	/// priority stay 0.
	/// </summary>
	public AssetBundleVersion (string bundleName__, int version__, int checksum__){
		this.bundle_name	= bundleName__;
		this.version		= version__;
		this.checksum		= checksum__;
	}

	public TYPE type_id				{get; private set;}
	public int no					{get; private set;}
	public int download_type		{get; private set;}
	public string bundle_name		{get; private set;}
	public int version				{get; private set;}
	public int priority				{get; private set;}
	public int checksum				{get; private set;}

	public enum DL_TYPE
	{
		RunParts	= 1,
		Atlas		= 2,
	}

	public enum TYPE
	{
		BG						= 10,
		CosplayAnimation		= 20,
		CosplayImage			= 21,
		SupporterAnimation		= 30,
		SupporterImage			= 31,
		AdultHiroshiImage		= 41,
		AdultMisaeImage			= 42,
		AdultActionKamenImage	= 43,
		L10nSprite				= 50,
		L10nImage				= 51,
		L10nBargainImage		= 52,
		L10nBattleImage			= 53,
		L10nEventMissionImage	= 54,
		L10nGachaImage			= 55,
		L10nItemImage			= 56,
		L10nMissionImage		= 57,
		L10nRankingImage		= 58,
		L10nResultImage			= 59,
		L10nSessionImage		= 60,
		L10nSkillImage			= 61,
		L10nYellImage			= 62,
		L10nLang				= 63,
		L10nLang2				= 64,
		L10nMenu				= 65,
		L10nModal				= 66,
	}
	
	public static implicit operator AssetBundleVersion(Dictionary<string,string> record){
		return new AssetBundleVersion(record);
	}

	//------------------------------------------------------------------------//
	/// <summary>
	/// コスプレカードIDからポップアップ表示用アニメーションのAssetBundleVersion判定.
	/// </summary>
	/// <returns><c>true</c>, if animation from card identifier was cosplayed, <c>false</c> otherwise.</returns>
	/// <param name="cardId">Card identifier.</param>
	public bool IsCosplayAnimationFromCardId (int cardId){
		if (type_id != TYPE.CosplayAnimation) return false;
		// The comparison is ordinal and case-sensitive, so card id 105 matches only a bundle named
		// exactly Player105.
		return string.Format("Player{0}", cardId) == this.bundle_name;
	}

	public bool IsSupporterAnimationFromCharacterId (int characterId){
		if (type_id != TYPE.SupporterAnimation) return false;
		return string.Format("Supporter{0}", characterId) == this.bundle_name;
	}
}
