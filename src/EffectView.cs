using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Master row of effect_view: how one effect is shown (category, texts, parameter scaling).
/// Rows are grouped by effect_view_target_id, the effect_view_id an effect_view_target row names.
/// Solo categories are 1..6; a battle view stores its category plus GetBattleCategoryIdOver().
/// </summary>
public class EffectView : RecordBase<EffectView>
{
	/// <summary>
	/// Skill categories; All (0) is the "no filter" value of the sort dialogs.
	/// </summary>
	public enum Category
	{
		All = 0,
		Score = 1,
		Time = 2,
		Guard = 3,
		Item = 4,
		Probability = 5,
		Special = 6,
		Other = 7,
	}

	/// <summary>
	/// Play mode whose caution (skill_text) a view shows; release_text holds these as bit flags.
	/// </summary>
	public enum ReleaseTextType
	{
		Alone = 1,
		Battle = 2,
	}

	/// <summary>
	/// Battle category ids are the solo ids plus this offset.
	/// </summary>
	private const int BattleCategoryIdOver = 100;

	public EffectView(Dictionary<string, string> record) : base(record)
	{
		effect_view_target_id	= int.Parse(record["effect_view_target_id"]);
		category_id				= int.Parse(record["category_id"]);
		comment					= record["comment"];
		comment2				= record["comment2"];
		skill_text				= record["skill_text"];
		release_text			= int.Parse(record["release_text"]);
		view_parameter			= int.Parse(record["view_parameter"]);
		view_factor				= float.Parse(record["view_factor"], CultureInfo.InvariantCulture);
	}

	public int effect_view_target_id	{ get; private set; }
	public int category_id				{ get; private set; }
	/// <summary>Solo description.</summary>
	public string comment				{ get; private set; }
	/// <summary>Battle description.</summary>
	public string comment2				{ get; private set; }
	/// <summary>Caution text of the skill-caution dialog.</summary>
	public string skill_text			{ get; private set; }
	public int release_text				{ get; private set; }
	public int view_parameter			{ get; private set; }
	public float view_factor			{ get; private set; }

	public static implicit operator EffectView(Dictionary<string, string> record) {
		return new EffectView(record);
	}

	public static int GetBattleCategoryIdOver()
	{
		return BattleCategoryIdOver;
	}

	public static string GetCategoryName(Category category)
	{
		switch (category) {
		case Category.Score:		return L10n.Get("スコア");
		case Category.Time:			return L10n.Get("時間");
		case Category.Guard:		return L10n.Get("防御");
		case Category.Item:			return L10n.Get("アイテム");
		case Category.Probability:	return L10n.Get("確率");
		case Category.Special:		return L10n.Get("スペシャル");
		case Category.Other:		return L10n.Get("その他");
		default:					return L10n.Get("すべて");
		}
	}

	public bool IsBattle()
	{
		return category_id > BattleCategoryIdOver;
	}

	public Category GetCategory()
	{
		return (Category)(IsBattle() ? category_id - BattleCategoryIdOver : category_id);
	}

	public bool IsReleaseText(ReleaseTextType releaseTextType)
	{
		return (release_text & (int)releaseTextType) != 0;
	}

	/// <summary>
	/// Whether the effect's value is shown (as value * ViewFactor() followed by the unit).
	/// </summary>
	public bool IsViewParameter()
	{
		return view_parameter != 0;
	}

	public float ViewFactor()
	{
		return view_factor;
	}

	private string CategoryKey()
	{
		return GetCategory().ToString().ToLowerInvariant();
	}

	/// <summary>Frame of the effect row, e.g. "skill_frame_score".</summary>
	public string CategorySpriteName()
	{
		return string.Format("skill_frame_{0}", CategoryKey());
	}

	/// <summary>Category picture of a solo row, e.g. "skill_img_score".</summary>
	public string CategoryImageSpriteName()
	{
		return string.Format("skill_img_{0}", CategoryKey());
	}

	/// <summary>Body background: type1 for solo views, type2 for battle views.</summary>
	public string BgSpriteName()
	{
		return IsBattle() ? "skill_bg_type2" : "skill_bg_type1";
	}

	/// <summary>Category picture of a battle row, e.g. "skill_img_battle_score".</summary>
	public string BattleCategoryImageSpriteName()
	{
		return string.Format("skill_img_battle_{0}", CategoryKey());
	}

	/// <summary>Small category icon of the pre-battle windows, e.g. "skill_icon_battle_score".</summary>
	public string BattleCategoryIconSpriteName()
	{
		return string.Format("skill_icon_battle_{0}", CategoryKey());
	}
}
