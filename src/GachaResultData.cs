using System.Collections.Generic;

/// <summary>
/// One prize of a gacha result: the cosplay drawn ("cosplayId"), its level before and after
/// ("level", "levelAfter") and whether it is new ("isNew": a bool, "true"/"1" or 1). Name, rarity,
/// level cap and pictures come from the cosplay_base master row.
/// </summary>
public class GachaResultData
{
	public int cosplayId { get; private set; }
	public int level { get; private set; }
	public int levelAfter { get; private set; }
	public bool isNew { get; private set; }

	public CosplayBase.Rare rare { get; private set; }
	/// <summary>Name on two lines, for the result cards.</summary>
	public string cosplayName { get; private set; }
	/// <summary>Name on one line, for sentences and lists.</summary>
	public string cosplayNameDef { get; private set; }
	/// <summary>Already at the level cap before the draw.</summary>
	public bool isLevelMax { get; private set; }
	/// <summary>Reached the level cap with this draw.</summary>
	public bool isLevelMaxAfter { get; private set; }

	public string assetBundleName { get; private set; }
	public string textureName { get; private set; }
	public string spriteName { get; private set; }
	public string assetBundleNameIcon { get; private set; }
	public string textureNameIcon { get; private set; }
	public string spriteNameIcon { get; private set; }

	public GachaResultData(Dictionary<string, object> data)
	{
		cosplayId	= data["cosplayId"].ToInt();
		level		= data["level"].ToInt();
		levelAfter	= data["levelAfter"].ToInt();
		isNew		= data["isNew"].ToBool();

		var id = cosplayId.ToString();
		CosplayBase cosplayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"] == id);
		rare			= (CosplayBase.Rare)cosplayBase.rare;
		cosplayName		= string.IsNullOrEmpty(cosplayBase.name2) ? cosplayBase.name1 : string.Format("{0}\n{1}", cosplayBase.name1, cosplayBase.name2);
		cosplayNameDef	= cosplayBase.name;
		int maxLevel	= cosplayBase.GetMaxLevel();
		isLevelMax		= !isNew && level >= maxLevel;
		isLevelMaxAfter	= !isLevelMax && levelAfter >= maxLevel;

		assetBundleName		= cosplayBase.AssetBundleName();
		textureName			= cosplayBase.TextureName();
		spriteName			= cosplayBase.SpriteName();
		assetBundleNameIcon	= cosplayBase.AssetBundleNameIcon();
		textureNameIcon		= cosplayBase.TextureNameIcon();
		spriteNameIcon		= cosplayBase.SpriteNameIcon();
	}
}
