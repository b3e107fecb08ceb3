/*
 * Holds one item master row and maps its item_id to display data, use-API keys, effect values and
 * unit labels, while static helpers translate between kinds and item ids. The per-id tables are
 * built for each instance, so the two explanation texts pass through L10n.Get whenever an ItemType
 * is constructed. Instance lookups return an empty string when there is no entry. The exceptions
 * are apiUseItemKey, apiUseItemMoneyKey, item_effect and item_effect_zero, which throw
 * NullReferenceException.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemType : RecordBase<ItemType>
{
	/// <summary>
	/// Numeric kind codes. The int overloads below cast raw numbers to this enum, so the values
	/// must stay as they are.
	/// </summary>
	public enum Kind{
		None		=	0,
		Bag			=	1,
		GoldBall	=	2,
		Medal		=	3,
		Item		=	4,
		Cosplay		=	5,
		Supporter	=	6,
		Adult		=	7,
		Tension		=	8,
		UfoPoint	=	9,
		Exp			=	19,
		// Usable run items (StartDash, Barrier, 4003) of the menu's item panel.
		RECOVERY_HP	=	Item
	}

	/// <summary>
	/// Item ids used as keys in the per-id tables below.
	/// </summary>
	public enum Item{
		Bag			=	1001,
		GoldBall	=	2001,
		GoldBallPresent	=	2002,
		Medal		=	3001,
		StartDash	=	4001,
		Barrier		=	4002,
		Tension		=	8001,
		UfoPoint	=	9001
	}
    // コンストラクタ
    public ItemType(Dictionary<string, string> record) : base(record)
    {
		// All five columns are required; the int columns throw on missing or non-numeric text.
		this.item_id		= int.Parse( record ["item_id"  ]);
		this.kind			= int.Parse( record ["kind"     ]);
		this.name			=			 record ["name"     ];
		this.buy_medal		= int.Parse( record ["buy_medal"]);
		this.medal_price	= int.Parse( record ["medal_price"]);
	}


	public int item_id 		{ get; private set; }
	public int kind 		{ get; private set; }
	public string name		{ get; private set; }
	public int buy_medal	{ get; private set; }
	public int medal_price	{ get; private set; }
	/// <summary>
	/// Computed from item_id on every read.
	/// </summary>
	public string unit		{ get{ return UnitStr(); } }

	private Dictionary<int,string> dict_explain_text = new Dictionary<int,string>(){
		{(int)Item.StartDash,								L10n.Get( "スタートダッシュするゾ！" )},
		{(int)Item.Barrier,									L10n.Get( "1回だけダメージを防げるゾ！" )}
	};

	private Dictionary<int,string> dict_sprite_name = new Dictionary<int,string>(){
		{(int)Item.Bag,										"bag_on"},
		{(int)Item.GoldBall,								"gball_m"},
		{(int)Item.GoldBallPresent,							"gball_m"},
		{(int)Item.Medal,									"medal_m"},
		{(int)Item.StartDash,								"item_rocket"},
		{(int)Item.Barrier,									"item_shield"},
		{(int)Item.Tension,									"itemico_misae" },
		{(int)Item.UfoPoint,								"itemico_ufo" }
	};

	/// <summary>
	/// Large-size sprite names, chosen by sprite_name("l").
	/// </summary>
	private Dictionary<int,string> dict_sprite_name_l = new Dictionary<int,string>(){
		{(int)Item.Bag,										"bag_xl"},
		{(int)Item.GoldBall,								"gball_l"},
		{(int)Item.GoldBallPresent,							"gball_l"},
		{(int)Item.Medal,									"medal_l"},
		{(int)Item.StartDash,								"item_rocket_l"},
		{(int)Item.Barrier,									"item_shield_l"},
		{(int)Item.Tension,									"item_misae_l" },
		{(int)Item.UfoPoint,								"itemico_ufo" }
	};

	private Dictionary<int,string> dict_ico_name = new Dictionary<int,string>(){
		{(int)Item.Bag,										"itemico_bag"},
		{(int)Item.GoldBall,								"itemico_gball"},
		{(int)Item.GoldBallPresent,							"itemico_gball"},
		{(int)Item.Medal,									"itemico_medal"},
		{(int)Item.StartDash,								"itemico_rocket"},
		{(int)Item.Barrier,									"itemico_kasdama"},
		{(int)Item.Tension,									"itemico_misae" },
		{(int)Item.UfoPoint,								"itemico_ufo" }
	};

	/// <summary>
	/// Effect values are stored as text and parsed by item_effect: StartDash becomes a float and
	/// Barrier an int.
	/// </summary>
	private Dictionary<int,string> dict_item_effect = new Dictionary<int,string>(){
		{(int)Item.StartDash,								"600.0"},
		{(int)Item.Barrier,									"1"}
	};

	public static implicit operator ItemType(Dictionary<string, string> record) {
		return new ItemType(record);
	}

	public string explain_text(){
		
		if (dict_explain_text.ContainsKey(this.item_id)){
			return dict_explain_text[this.item_id];
		}

		return string.Empty;
	}

	/// <summary>
	/// Only "l" selects the large table. Any other value, including the default "m", uses the
	/// medium table.
	/// </summary>
	public string sprite_name(string size="m")
	{
		
		if (size == "l") {

			if (dict_sprite_name_l.ContainsKey(this.item_id)){
				return dict_sprite_name_l[this.item_id];
			}
		} else {
			if (dict_sprite_name.ContainsKey(this.item_id)){
				return dict_sprite_name[this.item_id];
			}
		}
		return string.Empty;
	}

	public string ico_name()
	{
		if (dict_ico_name.ContainsKey(this.item_id)){
			return dict_ico_name[this.item_id];
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps StartDash, Barrier and item 4003 to their use keys; any other id throws
	/// NullReferenceException.
	/// </summary>
	public Api.DataKey apiUseItemKey()
	{
		switch (this.item_id) {
		case (int)Item.StartDash:
			return Api.UseItem.Rocket;
		case (int)Item.Barrier:
			return Api.UseItem.Barrier;
		case 4003:
			return Api.UseItem.LastSpart;
		}
		throw new NullReferenceException();
	}

	/// <summary>
	/// Maps the same three ids as apiUseItemKey to the money variants of the keys.
	/// </summary>
	public Api.DataKey apiUseItemMoneyKey()
	{
		switch (this.item_id) {
		case (int)Item.StartDash:
			return Api.UseItem.RocketMoney;
		case (int)Item.Barrier:
			return Api.UseItem.BarrierMoney;
		case 4003:
			return Api.UseItem.LastSpartMoney;
		}
		throw new NullReferenceException();
	}


	/// <summary>
	/// Returns a boxed value whose type depends on the item, so callers must cast it: float 600.0
	/// for StartDash and int 1 for Barrier. Ids with no entry in dict_item_effect throw.
	/// </summary>
	public System.Object item_effect(){

		if (dict_item_effect.ContainsKey(this.item_id)){
			switch (this.item_id) {
			case (int)Item.StartDash:
				return float.Parse( dict_item_effect[this.item_id] );
			case (int)Item.Barrier:
				return int.Parse( dict_item_effect[this.item_id] );
			case 4003:
				return int.Parse( dict_item_effect[this.item_id] );
			}
		}
		throw new NullReferenceException();
	}

	/**
	 * アイテムの効果を有効にしないための、0を返す。
	 */
	public System.Object item_effect_zero(){
		
		// Zero is returned with the same boxed type item_effect would give (float for StartDash,
		// int for Barrier), and the same ids throw.
		if (dict_item_effect.ContainsKey(this.item_id)){
			switch (this.item_id) {
			case (int)Item.StartDash:
				return float.Parse( "0" );
			case (int)Item.Barrier:
				return int.Parse( "0" );
			case 4003:
				return int.Parse( "0" );
			}
		}
		throw new NullReferenceException();
	}

	/// <summary>
	/// Unit label by item id; ids not listed give an empty string.
	/// </summary>
	private string UnitStr() {

		switch ((Item)this.item_id) {
		case Item.GoldBall	:
		case Item.GoldBallPresent:
		case Item.StartDash	:
		case Item.Barrier	:
		case Item.Bag		:
			return L10n.Get("こ");
		case Item.Medal		:
			return L10n.Get("枚");
		case Item.Tension	:
			return "pt";
		case Item.UfoPoint	:
			return "pt";
		}
		return string.Empty;
	}

	/// <summary>
	/// Unit label by kind. Cosplay and Supporter share one label, and None, Exp and unlisted codes
	/// give an empty string.
	/// </summary>
	public static string UnitKindStr(Kind kind) {

		switch (kind) {
		case Kind.Cosplay:
		case Kind.Supporter:
			return L10n.Get("体");
		case Kind.Bag		:
		case Kind.GoldBall	:
		case Kind.Item		:
			return L10n.Get("こ");
		case Kind.Medal		:
			return L10n.Get("枚");
		case Kind.Adult:
			return L10n.Get("こ");
		case Kind.Tension	:
			return "pt";
		case Kind.UfoPoint:
			return "pt";
		}

		return string.Empty;
	}

	public static string UnitKindStr(int kind) {
		return ItemType.UnitKindStr((ItemType.Kind)kind);
	}

	/// <summary>
	/// Removes the kind-specific id offsets. Cosplay subtracts 100000 and Supporter 200000. Adult
	/// subtracts 300000 and rounds down to a multiple of 1000, so 301005 gives 1000. Other kinds
	/// pass the id through.
	/// </summary>
	public static int convertItemIdFromKind(int itemId, int kind) {

		switch (kind) {

		case (int)Kind.Cosplay:
			return itemId - 100000;

		case (int)Kind.Supporter:
			return itemId - 200000;

		case (int)Kind.Adult:
			return (itemId - 300000) / 1000 * 1000;

		default:
			return itemId;
		}

	}

	/// <summary>
	/// Companion to the Adult case above: 301005 gives 5, the part that conversion drops.
	/// </summary>
	public static int convertAdultSubIdFromItemId(int itemId) {
		return (itemId - 300000) % 1000;
	}

	/// <summary>
	/// The range checks run before the switch: ids above 300000 give Adult, and ids above 100000 up
	/// to 300000 give Cosplay. The remaining ids map through the Item enum, and anything unlisted,
	/// including 4003 and 0, gives Bag.
	/// </summary>
	public static Kind GetKindFromItemId(int itemId){
		
		if (itemId > 300000) {
			return Kind.Adult;
		}
		if (itemId > 100000) {
			return Kind.Cosplay;
		}

		switch ((ItemType.Item)itemId) {

		case Item.Bag		: return Kind.Bag;
		case Item.GoldBall	: return Kind.GoldBall;
		case Item.GoldBallPresent : return Kind.GoldBall;
		case Item.Medal		: return Kind.Medal;
		case Item.StartDash	: return Kind.Item;
		case Item.Barrier	: return Kind.Item;
		case Item.Tension	: return Kind.Tension;
		case Item.UfoPoint	: return Kind.UfoPoint;
		}

		return Kind.Bag;
	}
}
