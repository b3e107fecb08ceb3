/*
 * Wraps one cosplay card record: it parses the card's columns, derives display and asset names
 * from rare, card_id and the atlas indices, reads the per-rarity level cap from GameData.textData,
 * and pulls the card's effects from the cosplay_effect master list.
 */
using System.Collections.Generic;
using System.Linq;

public class CosplayBase : RecordBase<CosplayBase>
{
	public enum Rare
	{
		N = 1,
		R = 2,
		SR = 3,
		SSR = 4,
		SP = 9
	}

	public int card_id
	{
		get;
		private set;
	}

	public int rare
	{
		get;
		private set;
	}

	public string name1
	{
		get;
		private set;
	}

	public string name2
	{
		get;
		private set;
	}

	public string text
	{
		get;
		private set;
	}

	public int sort
	{
		get;
		private set;
	}

	public int new_flg
	{
		get;
		private set;
	}

	public float dead_duration
	{
		get;
		private set;
	}

	public int sweets_threshold
	{
		get;
		private set;
	}

	public int enemy_threshold
	{
		get;
		private set;
	}

	/// <summary>
	/// Without a name2 the name is name1 alone; otherwise the two are joined by one space.
	/// </summary>
	public string name
	{
		get
		{
			if (string.IsNullOrEmpty(name2))
			{
				return name1;
			}
			return string.Format("{0} {1}", name1, name2);
		}
	}

	/// <summary>
	/// rare is multiplied by 1000, so SR (3) gives "Cosplay3000" and SP (9) gives "Cosplay9000".
	/// </summary>
	public string SprName => $"Cosplay{(rare * 1000).ToString()}";

	public string imgName => $"cosplay_{card_id.ToString()}";

	public string imgNameGr => $"cosplay_{card_id.ToString()}_gr";

	public string imgIco => $"cosplay_{card_id.ToString()}_ico";

	public string imgRare => RareImgPath();

	public int index_atlas
	{
		get;
		private set;
	}

	public int index_image
	{
		get;
		private set;
	}

	public bool isNew => new_flg > 0;

	public CosplayBase(Dictionary<string, string> record)
	{
		card_id = int.Parse(record["card_id"]);
		rare = int.Parse(record["rare"]);
		name1 = record["name1"];
		name2 = record["name2"];
		text = record["text"];
		sort = int.Parse(record["sort"]);
		new_flg = int.Parse(record["new_flg"]);
		// A missing index_atlas or index_image defaults to 1, which SpriteName turns into image
		// slot 0.
		index_atlas = ((!record.ContainsKey("index_atlas")) ? 1 : int.Parse(record["index_atlas"]));
		index_image = ((!record.ContainsKey("index_image")) ? 1 : int.Parse(record["index_image"]));
		// dead_duration is parsed as an int and widened to float, so the column must hold a whole
		// number.
		dead_duration = int.Parse(record["dead_duration"]);
		sweets_threshold = int.Parse(record["sweets_threshold"]);
		enemy_threshold = int.Parse(record["enemy_threshold"]);
	}

	public static implicit operator CosplayBase(Dictionary<string, string> record)
	{
		// Unlike BattleItemRatio, CoinItem and the other conversions shown, a null dictionary
		// converts to null instead of failing in the constructor.
		return record != null ? new CosplayBase(record) : null;
	}

	private string RareImgPath()
	{
		switch ((Rare)rare)
		{
		case Rare.SP:
			return "rare_sp_jp";
		case Rare.SSR:
			return "rare_ssr_jp";
		case Rare.SR:
			return "rare_sr_jp";
		case Rare.R:
			return "rare_r_jp";
		// N and any unlisted rarity share the N badge.
		default:
			return "rare_n_jp";
		}
	}

	public int IndexAtlas()
	{
		return index_atlas;
	}

	public int IndexImage()
	{
		return index_image;
	}

	public int GetMaxLevel()
	{
		switch (rare)
		{
		case 1:
			return GameData.textData.cosplay_data.max_level_n;
		case 2:
			return GameData.textData.cosplay_data.max_level_r;
		case 3:
			return GameData.textData.cosplay_data.max_level_sr;
		case 4:
			return GameData.textData.cosplay_data.max_level_ssr;
		case 9:
			return GameData.textData.cosplay_data.max_level_sp;
		default:
			// Any rarity outside 1, 2, 3, 4 and 9 gets a cap of 99.
			return 99;
		}
	}

	public List<CosplayEffect> GetEffects()
	{
		// Scans the whole cosplay_effect list on every call, keeping rows whose card_id matches,
		// in list order.
		List<Dictionary<string, string>> list = GameData.masterData.GetList("cosplay_effect").FindAll((Dictionary<string, string> d) => d["card_id"].ToInt() == card_id);
		return list.ConvertAll((Dictionary<string, string> e) => (CosplayEffect)e);
	}

	public CosplayEffect GetRecommendEffect()
	{
		// Returns null when the card has no effect rows.
		return GetEffects().FirstOrDefault();
	}

	public string AssetBundleName()
	{
		return $"cosplayatlas_{index_atlas}";
	}

	public string TextureName()
	{
		return $"cosplay_{index_atlas}";
	}

	public string SpriteName()
	{
		// index_image is 1-based in the data but 0-based in sprite names: atlas 2, image 5 gives
		// "cosplay_2_4".
		return $"cosplay_{index_atlas}_{index_image - 1}";
	}

	public string AssetBundleNameIcon()
	{
		return AssetBundleName();
	}

	public string TextureNameIcon()
	{
		return $"cosplay_{index_atlas}_ico";
	}

	public string SpriteNameIcon()
	{
		return $"cosplay_{index_atlas}_ico_{index_image - 1}";
	}
}
