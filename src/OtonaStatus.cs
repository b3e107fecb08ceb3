/*
 * Draws one adult row of the yell list: the character sprite and name, the equipped skill with its
 * duration, and a seat button whose look and click handler follow the yell seat state. Draw runs
 * SetChara, SetSkill and SetSeat in that order. SetSkill can clear isSeatSitDown when the player
 * owns no character for this adult, which keeps SetSeat from showing the seat button. Clicks play
 * a voice for the adult where one is set, then pass adultBase to the owner's callbacks, which do
 * the actual seat and skill work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callbacks set by the owning list; each receives the row's AdultBase.
/// </summary>
public delegate void DelegateOnClickSkillList(AdultBase adultBase);      // スキル一覧
public delegate void DelegateOnClickSeatSitDown(AdultBase adult_id);     // 席に座らす
public delegate void DelegateOnClickSeatEmpty(AdultBase adult_id);       // 席を空ける

public class OtonaStatus : MonoBehaviour
{
    public AdultBase               adultBase;
    /// <summary>
    /// Both flags are read during Draw, so they must be set before calling it.
    /// </summary>
    public bool                    isSeatSitDown = false;      // 席に座らせる
    public bool                    isOpenSkillList = false;    // スキルリスト開く
    public DelegateOnClickSkillList     onClickSkillList = null;
    public DelegateOnClickSeatSitDown   onClickSeatSitDown = null;
    public DelegateOnClickSeatEmpty     onClickSeatEmpty = null;

    public void Draw()
    {

        this.SetChara();
        this.SetSkill();
        this.SetSeat();

        // When isOpenSkillList is set, both the skill icon and the empty placeholder open the
        // skill list; otherwise their buttons are disabled and no handler is attached.
        GameObject skillObj = transform.FindChild("Skill/IconSkill").gameObject;
        GameObject skillEmptyObj = transform.FindChild("SkillEmpty").gameObject;
        if (isOpenSkillList){
            transform.FindChild("Skill/IconChange").gameObject.SetActive(true);
            UIEventListener.Get(skillObj).onClick = OnClickSkillList;
            UIEventListener.Get(skillEmptyObj).onClick = OnClickSkillList;
        }else{
            skillObj.GetComponent<UIButton>().enabled = false;
            skillEmptyObj.GetComponent<UIButton>().enabled = false;
        }
    }

    // 席設定
    private void SetSeat()
    {
        // has becomes true when any released seat holds this adult, active or not; count and
        // lock_count tally the released seats and the active ones among them.
        bool has = false;
        int count = 0;
        int lock_count = 0;
        Dictionary<string, System.Object> yellSeat = (Dictionary<string, System.Object>)GameData.userData.additionalStore[Api.Key.YellSeat];
        foreach(KeyValuePair<string, System.Object> pair in yellSeat) {
            AdultSeat seat = new AdultSeat((Dictionary<string, System.Object>)pair.Value);
            if (seat.IsReleased()) {
                 count += 1;
                if (seat.IsActived()) {
                    lock_count += 1;
                }
                if (seat.adult_id == adultBase.adult_id) {
                    has = true;
                }
            }
        }
        UISprite bg = transform.FindChild("BG").GetComponent<UISprite>();
        // The row background also shows whether this adult is seated.
        bg.spriteName = adultBase.GetBgSpriteName(has);
        // 席ボタン
        if (isSeatSitDown) {
            GameObject yell = transform.FindChild("BtnYell").gameObject;
            UIButton btn = yell.GetComponent<UIButton>();
            UISprite img = yell.transform.FindChild("Btn").GetComponent<UISprite>();
            // When seated, the button uses the on sprite and a click empties the seat.
            if (has) {
                btn.normalSprite = "otona_yell_on";
                img.spriteName = "otona_yell_on";
                UIEventListener.Get(yell).onClick = OnClickSeatEmpty;
            }else{
                // 開いているボタン
                if (count > lock_count) {
                    btn.normalSprite = "otona_yell_off";
                    img.spriteName = "otona_yell_off";
                    UIEventListener.Get(yell).onClick = OnClickSeatSitDown;
                }else{
                    btn.normalSprite = "otona_yell_full";
                    img.spriteName = "otona_yell_full";
                }
            }
            // Only reached when isSeatSitDown is still true after SetSkill.
            transform.FindChild("BtnYell").gameObject.SetActive(true);
        }
    }

    // キャラ設定
    private void SetChara()
    {
        UISprite chara = transform.FindChild("Chara").GetComponent<UISprite>();
        UILabel label = transform.FindChild("LabelName").GetComponent<UILabel>();
        chara.spriteName = adultBase.SpriteNameChara();
        label.text = adultBase.name;
    }

    // スキル設定
    private void SetSkill()
    {
        List<Dictionary<string, System.Object>> adultCharacterList = GameData.userData.GetList(Api.Key.AdultCharacter);
        // With no owned characters at all, the row keeps its empty skill look and loses the seat
        // button.
        if (adultCharacterList == null || adultCharacterList.Count == 0) {
            this.isSeatSitDown = false;
            return;
        }

        // Falls back to the first owned character for this adult when none is equipped, and marks
        // it equipped as "1" in the user data list.
        Dictionary<string, System.Object> userAdultChara = adultCharacterList.Find((Dictionary<string, System.Object> s) => s["adult_id"].ToInt() == (int)adultBase.adult_id && s["equip"].ToInt() == (int)AdultBase.Equip.On);
        if (userAdultChara == null || userAdultChara == null) {
            List<Dictionary<string, System.Object>> hasCharaList = adultCharacterList.FindAll((Dictionary<string, System.Object> s) => s["adult_id"].ToInt() == (int)adultBase.adult_id);
            // If the player owns no character for this adult, the skill stays empty and seating is
            // disabled for this row.
            if (hasCharaList == null || hasCharaList.Count == 0) {
                this.isSeatSitDown = false;
                return;
            }
            userAdultChara = hasCharaList[0];
            userAdultChara["equip"] = "1";
            GameData.userData.SetListValue(Api.Key.AdultCharacter, userAdultChara, "adult_id", "item_id");
        }

        List<Dictionary<string, string>> adultEffectList = GameData.masterData.GetList("adult_effect");
        // The skill comes from the adult_effect master row whose adult_id and item_id match the
        // chosen character; its duration text depends on that character's lv.
        AdultEffect effect = (AdultEffect)adultEffectList.Find((Dictionary<string, string> s) => s["adult_id"].ToInt() == userAdultChara["adult_id"].ToInt() && s["item_id"].ToInt() == userAdultChara["item_id"].ToInt());
        
        GameObject imgObj = transform.FindChild("Skill").gameObject;
        GameObject icon = imgObj.transform.FindChild("IconSkill").gameObject;
        UILabel    skillName = imgObj.transform.FindChild("LabelSkillName").GetComponent<UILabel>();
        UILabel    time = imgObj.transform.FindChild("TimeParent/Time/IconTime/LabelTime").GetComponent<UILabel>();
        time.text = effect.GetAdultTimeValue(userAdultChara["lv"].ToInt());
        skillName.text = effect.item_name;
        AtlasChangeAduleEffect.Draw(icon, effect, AtlasChangeAduleEffect.TYPE.Enable);

        GameObject emptyObj = transform.FindChild("SkillEmpty").gameObject;
        // Swaps the empty placeholder for the filled skill view; after an early return above, the
        // placeholder is left as the prefab has it.
        emptyObj.SetActive(false);
        imgObj.SetActive(true);
    }

    // 詳細からの戻りのリフレッシュ
    public void Refresh()
    {
        // Redraws only the skill part; the seat state and the character are not touched.
        this.SetSkill();
    }

    // スキルをクリック
    public void OnClickSkillList(GameObject go)
    {
        // Adults without a case here open the list silently.
        switch (adultBase.getAdultId()) {
        case AdultBase.AdultChara.Hiroshi:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.HiroshiWindowOpen);
            break;
        case AdultBase.AdultChara.Misae:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.MisaeWindowOpen);
            break;
        case AdultBase.AdultChara.ActionK:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.KamenWindowOpen);
            break;
        }
        // Called without a null check, so the owner must set onClickSkillList before the row can
        // be clicked; OtonaList sets all three callbacks.
        onClickSkillList(this.adultBase);
    }

    // 席に座らせる
    public void OnClickSeatSitDown(GameObject go)
    {
        switch (adultBase.getAdultId()) {
        case AdultBase.AdultChara.Hiroshi:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.HiroshiSetSeat);
            break;
        case AdultBase.AdultChara.Misae:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.MisaeSetSeat);
            break;
        case AdultBase.AdultChara.ActionK:
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.KamenSetSeat);
            break;
        }
        // Choosing and saving the seat happen in the owner's handler, not here.
        onClickSeatSitDown(this.adultBase);
    }

    // 席に外す
    public void OnClickSeatEmpty(GameObject go)
    {
        // Emptying a seat plays no voice here.
        onClickSeatEmpty(this.adultBase);
    }
}
