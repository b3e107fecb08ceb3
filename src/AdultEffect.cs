/*
 * Holds one adult item row parsed from string fields and derives display data from it: sprite
 * names keyed by rarity and character, the level cap, and a formatted duration text. effect_up_flg
 * chooses which of two parameter sets drives the level math: 1 selects the effect_param_* set, and
 * 0 selects the effect_param_time_* set. Each level past the first adds the set's step to its
 * base, and the set's limit caps the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdultEffect : RecordBase<AdultEffect> {
	public AdultEffect (Dictionary<string, string> record){
		this.adult_id					= int.Parse(record["adult_id"]);
		this.item_id					= int.Parse(record["item_id"]);
		// effect_id is cast to EffectBase.Type without a range check. Every other numeric field
		// goes through int.Parse, which throws on empty or non-numeric text.
		this.effect_id					= (EffectBase.Type)int.Parse(record["effect_id"]);
		this.rare						= int.Parse(record["rare"]);
		this.item_name					= record["item_name"];
		this.item_text					= record["item_text"];
		this.effect_text				= record["effect_text"];
		this.effect_up_flg				= int.Parse (record["effect_up_flg"]);
		this.effect_param_base			= int.Parse (record["effect_param_base"]);
		this.effect_param_up			= int.Parse (record["effect_param_up"]);
		this.effect_param_limit			= int.Parse (record["effect_param_limit"]);
		this.effect_param_time_base		= int.Parse (record["effect_param_time_base"]);
		this.effect_param_time_up		= int.Parse (record["effect_param_time_up"]);
		this.effect_param_time_limit	= int.Parse (record["effect_param_time_limit"]);
		this.item_limit_medal			= int.Parse (record["item_limit_medal"]);
		this.new_flg					= int.Parse (record["new_flg"]);
		this.index_atlas				= int.Parse (record["index_atlas"]);
		this.index_image				= int.Parse (record["index_image"]);
		this.released					= int.Parse (record["released"]);
	}

	public int adult_id						{ get; private set; }
	public int item_id						{ get; private set; }
	public EffectBase.Type effect_id		{ get; private set; }
	public int rare							{ get; private set; }
	public string item_name					{ get; private set; }
	public string item_text					{ get; private set; }
	public string effect_text				{ get; private set; }
	public int effect_up_flg				{ get; private set; }
	public int effect_param_base			{ get; private set; }
	public int effect_param_up				{ get; private set; }
	public int effect_param_limit			{ get; private set; }
	public int effect_param_time_base		{ get; private set; }
	public int effect_param_time_up			{ get; private set; }
	public int effect_param_time_limit		{ get; private set; }
	public int item_limit_medal				{ get; private set; }
	public int new_flg						{ get; private set; }
	public int index_atlas					{ get; private set; }
	public int index_image					{ get; private set; }
	public int released						{ get; private set; }

	public string imgRare					{
		get { return this.RareImgPath(); }
	}

	public string iconChara					{
		get { return this.IconCharaPath(); }
	}

	public string yellChara					{
		get { return this.YellCharaPath(); }
	}

	public string yellBg					{
		get { return this.YellBgPath(); }
	}

	public static implicit operator AdultEffect (Dictionary<string,string> record) {
		return new AdultEffect (record);
	}

	public enum Rare
	{
		N		=	1,
		R		=	2,
		SR		=	3,
		SSR		=	4,
		SP		=	9,
	}

	public int AdultId()
	{
		return this.adult_id;
	}

	public int ItemId()
	{
		return this.item_id;
	}

	private string RareImgPath()
	{
		// Unknown rarity values, including ones outside the enum, fall back to the N sprite.
		switch ((Rare)this.rare) {
		case Rare.SP:
			return "rare_sp_jp";
		case Rare.SSR:
			return "rare_ssr_jp";
		case Rare.SR:
			return "rare_sr_jp";
		case Rare.R:
			return "rare_r_jp";
		default:
			return "rare_n_jp";
		}
	}

	private string IconCharaPath()
	{
		switch ((AdultBase.AdultChara)this.adult_id) {
		case AdultBase.AdultChara.Hiroshi:
			return "otona_icon_chr1";
		
		case AdultBase.AdultChara.Misae:
			return "otona_icon_chr2";
		
		case AdultBase.AdultChara.ActionK:
			return "otona_icon_chr3";
		default:
			return string.Empty;
		}
	}

	private string YellCharaPath()
	{
		switch ((AdultBase.AdultChara)this.adult_id) {
		case AdultBase.AdultChara.Hiroshi:
			return "yell_box1";
		
		case AdultBase.AdultChara.Misae:
			return "yell_box2";
		
		case AdultBase.AdultChara.ActionK:
			return "yell_box3";
		
		default:
			return "mod_22";
		}
	}

	private string YellBgPath()
	{
		switch ((AdultBase.AdultChara)this.adult_id) {
		case AdultBase.AdultChara.Hiroshi:
			return "mod_19";
		
		case AdultBase.AdultChara.Misae:
			return "mod_20";
		
		case AdultBase.AdultChara.ActionK:
			return "mod_21";
		
		default:
			return "mod_22";
		}
	}

	public int IndexAtlas()
	{
		return this.index_atlas;
	}

	public int IndexImage()
	{
		return this.index_image;
	}
			
	public bool LimitAdultCheck(int level)
	{
		// Reports whether the given level's value has reached the cap. For example, with base 100,
		// step 50 and limit 300, level 5 gives 100 + 50 * 4 = 300, so it returns true. A flag
		// other than 0 or 1 returns false.
		if (effect_up_flg == 1) {
			int num = effect_param_base + (effect_param_up * (level - 1));
			if (num >= effect_param_limit) {
				return true;
			}
		} else if (effect_up_flg == 0) {
			int num = effect_param_time_base + (effect_param_time_up * (level - 1));
			if (num >= effect_param_time_limit) {
				return true;
			}
		}
		return false;
	}

	public int GetAdultMaxLevel()
	{
		int result = 9999;

		// The subtraction and division are integer operations, so the quotient is already floored
		// before FloorToInt; with limit 300, base 100 and step 50 this gives 200 / 50 + 1 = 5. A
		// step of 0 makes the integer division throw, and a flag other than 0 or 1 leaves 9999.
		if (effect_up_flg == 1) {
			result = Mathf.FloorToInt(((this.effect_param_limit - this.effect_param_base) / this.effect_param_up))+1;
		} else if (effect_up_flg == 0) {
			result = Mathf.FloorToInt((this.effect_param_time_limit - this.effect_param_time_base) / this.effect_param_time_up)+1;
		}
		return result;
	}

	public string GetAdultTimeValue(int level)
	{
		string text = string.Empty;
		int num = 0;
		// Unlike the two methods above, any flag other than 1 takes the time set here, and the
		// value is clamped to its limit.
		if (effect_up_flg == 1){
			num = effect_param_base + (effect_param_up * (level-1));
			if (num > effect_param_limit) {
				num = effect_param_limit;
			}
		} else {
			num = effect_param_time_base + (effect_param_time_up * (level-1));
			if (num > effect_param_time_limit) {
				num = effect_param_time_limit;
			}
		}

		// The value is counted in hundredths of a second, 6000 per minute and 100 per second. For
		// example, 12550 gives 2 minutes, and the remainder 550 splits into 5 and 50, formatted as
		// 5.50.
		int num2 = num / 6000;
		if (num2 != 0) {
			// L10n.Format first looks the format string up as a translation key and falls back to
			// the string itself, then applies String.Format.
			text += L10n.Format ("{0}分", num2);
		}
		if (num % 6000 != 0) {
			int num3 = Mathf.FloorToInt ((num % 6000) / 100);
			int num4 = (num % 6000) % 100;
			text += L10n.Format ("{0}.{1:D2}", num3, num4);
			// Trailing zeros and then a bare dot are stripped, so 5.50 becomes 5.5 and 5.00
			// becomes 5. For 10.00 the stripping stops at the dot, so the tens digit survives.
			while (text.EndsWith("0")) {
				text = text.Substring (0, text.Length - 1);
			}
			if (text.EndsWith (".")) {
				text = text.Substring (0, text.Length - 1);
			}

			text += L10n.Get ("秒");
		}
		return text;
	}
	
	public bool IsNew()
	{
		return this.new_flg == 1;
	}

	/// <summary>
	/// Equipped sheets use the same per-character sprites as YellBgPath, but an unknown id falls
	/// back to the first character's sprite. Unequipped sheets always use one shared sprite.
	/// </summary>
	public string SheetSpriteName(bool equip = false)
	{
		if (equip) {
			switch ((AdultBase.AdultChara)adult_id) {
			case AdultBase.AdultChara.Hiroshi:
				return "mod_19";
			case AdultBase.AdultChara.Misae:
				return "mod_20";
			case AdultBase.AdultChara.ActionK:
				return "mod_21";
			default:
				return "mod_19";
			}
		}
		else {
			return "mod_22";
		}
	}
}
