/*
 * Holds one bargain point campaign row and builds the point text shown for it. A text supplied in
 * the record wins; otherwise the text is generated from the point range plus an optional daily-cap
 * note.
 */
using System;
using System.Collections.Generic;

public class BargainPoint : RecordBase<BargainPoint>{
	public BargainPoint(Dictionary<string,string> record){
		this.type			= int.Parse ( record ["type"] );
		this.title			= record ["title"];
		// DateTime.Parse uses the current culture, so the date text must be in a form that culture
		// accepts.
		this.start_at		= DateTime.Parse ( record ["start_at"] );
		this.end_at			= DateTime.Parse ( record ["end_at"] );
		this.min_point		= int.Parse ( record ["min_point"] );
		this.max_point		= int.Parse ( record ["max_point"] );
		this.daily_limit	= int.Parse ( record ["daily_limit"] );
		this.point_text		= record.ContainsKey("point_text") ? record ["point_text"] : null;
	}
	public int type												{ get; private set; }
	public string title											{ get; private set; }
	public DateTime start_at									{ get; private set; }
	public DateTime end_at										{ get; private set; }
	public int min_point										{ get; private set; }
	public int max_point										{ get; private set; }
	public int daily_limit										{ get; private set; }
	public string point_text									{ get; private set; }

	public enum PointType
	{
		GachaPremium		= 1,	// プレミアムガチャ
		GachaNormal			= 13,	// 通常ガチャ
	}

	public static implicit operator BargainPoint (Dictionary<string,string> record) {
		return new BargainPoint (record);
	}

	public string PointText()
	{
		// Only a missing point_text column leads here. A present but empty value is returned as
		// is, without the daily-cap note.
		if( point_text == null )
		{
			string pt;
			if( min_point == max_point )
			{
				pt = string.Format("{0}pt", min_point.ToString());
			}
			else
			{
				pt = string.Format("{0}～{1}pt", min_point.ToString(), max_point.ToString());
			}
			return pt + DailyLimitText();
		}

		return point_text;
	}

	/// <summary>
	/// 1日の付与限界ポイント
	/// </summary>
	/// <returns>The limit point text.</returns>
	public string DailyLimitText()
	{
		if(daily_limit > 0)
		{
			// The cap uses the larger bound: min 10, max 30 and daily_limit 2 give 30 * 2 = 60. A
			// daily_limit of 0 or less adds nothing.
			int point = min_point > max_point ? min_point : max_point;
			return string.Format("(1日{0}ptまで)", (point * daily_limit));
		}
		return string.Empty;
	}
}
