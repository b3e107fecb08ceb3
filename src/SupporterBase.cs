/*
 * Holds one supporter character row and derives image names and display text from it. The
 * constructor parses the required columns and falls back to defaults for the optional firstname,
 * index_atlas and index_image. The image properties build names from character_id and rare, and
 * SupporterIdList returns the leading positive supporter ids or the character's own id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupporterBase : RecordBase<SupporterBase>
{
	public enum Rare
	{
		N = 1,
		R = 2,
		SR = 3,
		SSR = 4,
		SP = 9,
	}

	public SupporterBase(Dictionary<string, string> record)
	{
		this.character_id        = int.Parse( record["character_id"] );
		this.name                = record["name"];
		// A row without firstname gets an empty string, which GetNameAll then treats as having no
		// first name.
		this.firstname           = record.ContainsKey("firstname") ? record["firstname"] : string.Empty;
		this.rare                = int.Parse( record["rare"] );
		this.medal_price         = int.Parse( record["medal_price"] );
		this.coin_price          = int.Parse( record["coin_price"] );
		this.summary             = record["summary"];
		this.text                = record["text"];
		this.sort                = int.Parse( record["sort"] );
		this.new_flg             = int.Parse( record["new_flg"] );
		this.supporter_1         = int.Parse( record["supporter_1"] );
		this.supporter_2         = int.Parse( record["supporter_2"] );
		this.supporter_3         = int.Parse( record["supporter_3"] );
		this.supporter_lv_1      = int.Parse( record["supporter_lv_1"] );
		this.supporter_lv_2      = int.Parse( record["supporter_lv_2"] );
		this.supporter_lv_3      = int.Parse( record["supporter_lv_3"] );
		// Rows without index_atlas or index_image default both to 1.
		this.index_atlas         = record.ContainsKey("index_atlas") ? int.Parse( record["index_atlas"] ) : 1;
		this.index_image         = record.ContainsKey("index_image") ? int.Parse( record["index_image"] ) : 1;
	}

	public int character_id { get; private set; }
	public string name { get; private set; }
	public string firstname { get; private set; }
	public int rare { get; private set; }
	public int medal_price { get; private set; }
	public int coin_price { get; private set; }
	public string summary { get; private set; }
	public string text { get; private set; }
	public int sort { get; private set; }
	public int new_flg { get; private set; }
	/// <summary>
	/// Unlike the properties above, these six are public fields that any caller can overwrite after
	/// construction.
	/// </summary>
	public int supporter_1;
	public int supporter_2;
	public int supporter_3;
	public int supporter_lv_1;
	public int supporter_lv_2;
	public int supporter_lv_3;
	public int index_atlas { get; private set; }
	public int index_image { get; private set; }

	// 画像ファイル名
	public string imgChara { get { return string.Format("supporter_{0}", character_id.ToString()); } }
	/// <summary>
	/// For character_id 1000 this gives "supporter_1000_ico".
	/// </summary>
	public string imgIco   { get { return string.Format("supporter_{0}_ico", character_id.ToString()); } }

	// 特殊な名前のキャラを考慮するための特例
	public string imgCharaName { get { return GetImgCharaName(); } }

	// 名前
	public string imgCharaNameAll { get { return GetNameAll(); } }

	// レアリティ画像
	public string imgRare { get { return RareImgPath(); } }

	public static implicit operator SupporterBase( Dictionary<string, string> record )
	{
		return new SupporterBase( record );
	}

	string RareImgPath()
	{
		// Any rare value other than SP, SSR, SR and R, including 1 for N or an unknown 5, falls to
		// the default N image.
		switch((Rare)rare)
		{
		case Rare.SP: return "rare_sp_jp";
		case Rare.SSR: return "rare_ssr_jp";
		case Rare.SR: return "rare_sr_jp";
		case Rare.R:  return "rare_r_jp";
		default:      return "rare_n_jp";
		}
	}

	public int[] SupporterIdList()
	{
		// The checks run on prefixes: supporter_1 = 3, supporter_2 = 0, supporter_3 = 7 returns
		// only {3}, since a gap stops the list. When supporter_1 is not positive, the result is
		// the character's own id.
		if(supporter_1 > 0 && supporter_2 > 0 && supporter_3 > 0)
			return new int[] { supporter_1, supporter_2, supporter_3 };
		else if(supporter_1 > 0 && supporter_2 > 0)
			return new int[] { supporter_1, supporter_2 };
		else if(supporter_1 > 0)
			return new int[] { supporter_1 };
		else
			return new int[] { character_id };
	}

	string GetImgCharaName()
	{
		// These five ids reuse another id's name image; every other id builds "supporter_<id>_jp"
		// from its own number.
		switch(character_id)
		{
		case 12000: return "supporter_6000_jp";
		case 13010: return "supporter_1000_jp";
		case 13020: return "supporter_2000_jp";
		case 13030: return "supporter_3000_jp";
		case 13040: return "supporter_4000_jp";
		default: return string.Format("supporter_{0}_jp", character_id.ToString());
		}
	}

	string GetNameAll()
	{
		// With firstname "A" and name "B" the result is "A B"; an empty or null firstname returns
		// name alone.
		if(string.IsNullOrEmpty(firstname))
			return name;

		return string.Format("{0} {1}", firstname, name);
	}

	public int IndexAtlas()
	{
		return index_atlas;
	}

	public int IndexImage()
	{
		return index_image;
	}
}
