/*
 * Keeps a list of presents built from loosely typed rows and answers lookups by position: the
 * entry itself, a sprite name and an item name. Sprite names come from a fixed table or, for ids
 * above 100000 and 300000, from a prefix plus the id's remainder. Item names come from master-data
 * lists. The list is static, so every instance reads and edits the one list made by the latest
 * constructor, and DropPresent removes entries from it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PresentData : RecordBase<PresentData>
{
	public struct Present
	{
		public int		id;
		public int		item_id;
		public int		item_num;
		public string	mes;
	}

	public enum PresentTypeId
	{
		BAG					= 1001,
		GOLD_GIVE			= 2001,
		GOLD_BUY			= 2002,
		MEDAL				= 3001,
		ITEM_DASH			= 4001,
		ITEM_SHELD			= 4002,
		TENSION				= 8001,
		UFOPOINT			= 9001,

		COSPLAY_BORDER		= 100000,
		SUPPORTER_BORDER	= 200000,
		ADULT_BORDER		= 300000,
	};

	static List<Present> presentData;

	static Dictionary<int, string> dict_sprite_name = new Dictionary<int, string>()
	{
		{(int)PresentTypeId.BAG,				"itemico_bag"		},
		{(int)PresentTypeId.GOLD_GIVE,			"itemico_gball"		},
		{(int)PresentTypeId.GOLD_BUY,			"itemico_gball"		},
		{(int)PresentTypeId.MEDAL,				"itemico_medal"		},
		{(int)PresentTypeId.ITEM_DASH,			"itemico_rocket"	},
		{(int)PresentTypeId.ITEM_SHELD,			"itemico_kasdama"	},
		{(int)PresentTypeId.TENSION,			"itemico_misae"		},
		{(int)PresentTypeId.UFOPOINT,			"itemico_ufo"		},
		{(int)PresentTypeId.COSPLAY_BORDER,		"cosplay_"			},
		{(int)PresentTypeId.ADULT_BORDER,		"adult_"			},
	};

	static System.Converter<object, Dictionary<string, object>> ahd;

	public PresentData(List<object> record)
	{
		// The list is reset before the null check, so even a null record leaves an empty list and
		// Length reports 0.
		presentData = new List<Present>();

		if(record == null)
			return;

		List<Dictionary<string, object>> _data = CastArrObjToDictionary(record);
		for(int i = 0; i < _data.Count; i++)
		{
			presentData.Add( DataCreate(_data[i]) );
		}
	}

	Present DataCreate(Dictionary<string, object> record)
	{
		// Values go through ToString before int.Parse, so numbers stored as boxed ints or as text
		// both work; a missing key throws KeyNotFoundException.
		Present result = new Present()
		{
			id		= int.Parse( record["id"].ToString() ),
			item_id	= int.Parse( record["item_id"].ToString() ),
			item_num = int.Parse( record["item_num"].ToString() ),
			mes		= record["mes"].ToString()
		};
		return result;
	}

	public Present GetData(int _n)
	{
		// Out-of-range positions yield a default Present with zero ids and a null mes instead of
		// throwing.
		if(_n < 0 || presentData.Count <= _n)
			return new Present();

		return presentData[_n];
	}

	public string GetSpriteName(int _n)
	{
		if(_n < 0 || presentData.Count <= _n)
			return string.Empty;


		// The borders are checked from the highest down: item_id 300512 gives "adult_512_ico" and
		// 100034 gives "cosplay_34_ico". Smaller ids need an exact key in dict_sprite_name or
		// return an empty string.
		if(presentData[_n].item_id > 300000)
		{
			return string.Format("{0}{1}_ico",
				dict_sprite_name[(int)PresentTypeId.ADULT_BORDER],
				presentData[_n].item_id - 300000);
		}
		else if(presentData[_n].item_id > 100000)
		{
			return string.Format("{0}{1}_ico",
				dict_sprite_name[(int)PresentTypeId.COSPLAY_BORDER],
				presentData[_n].item_id - 100000);
		}
		else if(dict_sprite_name.ContainsKey( presentData[_n].item_id ))
		{
			return dict_sprite_name[presentData[_n].item_id];
		}

		return string.Empty;
	}

	public string GetItemName(int _n)
	{
		if(_n < 0 || presentData.Count <= _n)
			return string.Empty;

		if(presentData[_n].item_id > 300000)
		{
			List<Dictionary<string, string>> _dataAdult =  GameData.masterData.GetList("adult_effect");

			// The adult offset is split into a thousands part and a remainder: item_id 302005
			// gives offset 2005, matched as adult_id "2000" and item_id "5".
			Dictionary<string, string> data = _dataAdult.Find(d =>
				d["adult_id"].ToString() == ((presentData[_n].item_id - 300000) / 1000 * 1000).ToString() &&
				d["item_id"].ToString() == ((presentData[_n].item_id - 300000) % 1000).ToString());

			if(data != null)
				return data["item_name"];
		}
		else if(presentData[_n].item_id > 100000)
		{
			// The cast relies on the implicit conversion from a row; a missing row is null and
			// converts to null.
			CosplayBase data = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(
				d => d["card_id"].ToString() == (presentData[_n].item_id - 100000).ToString());

			if(data != null)
				return data.name;
		}
		else
		{
			List<Dictionary<string, string>> itemNameData = GameData.masterData.GetList("item_type");
			Dictionary<string, string> data = itemNameData.Find(d => d["item_id"].ToString() == presentData[_n].item_id.ToString());
			if(data != null)
				return data["name"];
			else
				return string.Empty;
		}

		return string.Empty;
	}

	public int Length
	{
		get
		{
			return presentData.Count;
		}
	}

	/// <summary>
	/// Removes only the first present whose id matches; an unknown id leaves the list untouched.
	/// </summary>
	public void DropPresent(int _id)
	{
		int n = -1;
		for(int i = 0; i < presentData.Count; i++)
		{
			if(presentData[i].id == _id)
			{
				n = i;
				break;
			}
		}

		if(n >= 0)
			presentData.Remove(presentData[n]);
	}

	List<Dictionary<string, object>> CastArrObjToDictionary (List<object> obj)
	{
		// Uses as, so elements that are not Dictionary<string, object> become null entries rather
		// than throwing here.
		return obj.ConvertAll<Dictionary<string, object>>((o) => o as Dictionary<string, object>);
	}

	// static function

	static public string GetSpriteNameFromItemId(int itemId)
	{
		// Same mapping as GetSpriteName but on a raw item id, so it needs no list; negative ids
		// return an empty string.
		if(itemId < 0)
			return string.Empty;

		if(itemId > 300000)
		{
			return string.Format("{0}{1}_ico",
				dict_sprite_name[(int)PresentTypeId.ADULT_BORDER],
				itemId - 300000);
		}
		else if(itemId > 100000)
		{
			return string.Format("{0}{1}_ico",
				dict_sprite_name[(int)PresentTypeId.COSPLAY_BORDER],
				itemId - 100000);
		}
		else if(dict_sprite_name.ContainsKey( itemId ))
		{
			return dict_sprite_name[itemId];
		}

		return string.Empty;
	}
}
