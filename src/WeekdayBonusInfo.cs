/*
 * Shows the weekday bonus panel on the final stage. isBonus asks GameData.weekdayBonus with
 * argument 0, and only when that succeeds does Draw fill the sprites and labels and activate the
 * object.
 */
using UnityEngine;

/// <summary>
/// ウィークデイボーナスのファイナルステージでの表示
/// </summary>
public class WeekdayBonusInfo : MonoBehaviour {

    public enum WeekDayId
    {
        Exp    = 1, //経験値ボーナス
        Medal  = 2, //メダルボーナス
		Other  = 3, //その他
    }

     //uiのスプライトを書き換えてwindows依存をなくす
    private void Draw()
    {
        UISprite bg = transform.GetComponent<UISprite>();
        bg.spriteName = string.Format("weekday_bonus_{0}",GameData.weekdayBonus.bonus_id);

        UISprite upImg = transform.FindChild("UpImg").GetComponent<UISprite>();
        UISprite timeTextImg = transform.FindChild("TimeTextImg").GetComponent<UISprite>();
		UISprite intervalBG = transform.FindChild("IntervalBG").GetComponent<UISprite>();
        // Only the Exp id gets the exp sprites; Medal, Other and any other id all use the medal
        // set.
        if(GameData.weekdayBonus.bonus_id == (int)WeekDayId.Exp)
        {
            upImg.spriteName = "weekday_expUP";
            timeTextImg.spriteName = "weekday_sugeena";
            intervalBG.spriteName = "mod_42";
        } else {
			upImg.spriteName = "weekday_medalUP";
			timeTextImg.spriteName = "weekday_sugoidesu";
			intervalBG.spriteName = "mod_43";
		}

		GameObject rateObj = transform.FindChild("RateUpBG/Rate").gameObject;
		UILabel rate = rateObj.GetComponent<UILabel>();
		rate.text = L10n.Format("{0}倍", GameData.weekdayBonus.rate.ToString());

		UILabel title2 = transform.FindChild("Title2").GetComponent<UILabel>();
		if(GameData.weekdayBonus.is_next_ranking) {
			// The localised string is used as a date format pattern, so its M, d, H and mm letters
			// become the month, day, hour and minutes of the next ranking start.
			title2.text = GameData.weekdayBonus.next_ranking_start_at.ToString(L10n.Get("次回ランキングはM月d日H:mmスタート！"));
		} else {
            title2.text = string.Empty;
		}

		UILabel intervalLabel     = transform.FindChild("IntervalBG/Interval").GetComponent<UILabel>();
		// The bonus end time is formatted the same way.
		intervalLabel.text        = GameData.weekdayBonus.bonus_end_at.ToString(L10n.Get("M月d日 H:mmまで"));

		gameObject.SetActive(true);
    }

    public bool isBonus()
    {
        if(GameData.weekdayBonus.isBonus(0))
        {
            Draw();
            return true;
        }

        return false;
    }
}
