/*
 * Builds one box-gacha prize row from a map of column names to text values and works out which id
 * it grants. The box, card, rarity and rate columns are required and int-parsed, so a missing key
 * or non-numeric text throws, while the four optional columns fall back to 0. GetConvertId returns
 * card_id when it is set, and otherwise the id produced by ItemType.convertItemIdFromKind.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaBoxPrize : RecordBase<GachaBoxPrize>
{
    // コンストラクタ
    public GachaBoxPrize(Dictionary<string, string> record) : base(record)
    {
		box_gacha_id	=	int.Parse(record["box_gacha_id"]);
		card_id			=	int.Parse(record["card_id"]);
		rare			=	int.Parse(record["rare"]);
		rate			=	int.Parse(record["rate"]);
		// For optional columns an absent key gives 0, but a key that is present must still hold an
		// integer.
		item_id			=	record.ContainsKey("item_id")	? int.Parse(record["item_id"])	: 0;
		kind			=	record.ContainsKey("kind")		? int.Parse(record["kind"])		: 0;
		item_num		=	record.ContainsKey("item_num")	? int.Parse(record["item_num"])	: 0;
		recommend      	=	record.ContainsKey("recommend")	? int.Parse(record["recommend"])	: 0;
	}


    public int box_gacha_id { get; private set; }
    public int card_id { get; private set; }
    public int rare { get; private set; }
    public int rate { get; private set; }
    public int item_id { get; private set; }
    public int kind { get; private set; }
    public int item_num { get; private set; }
    public int recommend { get; private set; }

	public static implicit operator GachaBoxPrize(Dictionary<string, string> record) {
		return new GachaBoxPrize(record);
	}

	/// <summary>
	/// Example: card_id 0, item_id 100123 and kind 5 (Cosplay) give 123. Any nonzero card_id is
	/// returned unchanged, whatever the item fields hold.
	/// </summary>
	public int GetConvertId() {
		if(card_id != 0) {
			return card_id;
		}
		return ItemType.convertItemIdFromKind( item_id, kind );
	}
}
