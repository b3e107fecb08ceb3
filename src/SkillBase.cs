/*
 * Draws one skill card in the skill list from an AdultEffect master entry and the player's
 * matching record, greying the card out when userAdultEffect is null. Draw looks up the card parts
 * and sets text, colours and sprites, then calls ViewRefresh. ViewRefresh can be called again
 * later to update only the sheet and the time icon. A click opens the SkillDetail dialog under
 * parentObj and passes on the effect, the record and the equip and refresh callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillBase : MonoBehaviour
{
	public  GameObject	parentObj;
	public	AdultEffect	adultEffect;
	/// <summary>
	/// Null means the player does not own this skill; when present, equip and lv are read from it.
	/// </summary>
	public  System.Collections.Generic.Dictionary<string, System.Object> userAdultEffect = new System.Collections.Generic.Dictionary<string, System.Object>();
    public  DelegateOnClickSetEquip     onClickSetEquip = null;         // スキル詳細
    public  DelegateOnClickSkillListScroll     onClickSkillList = null;        // スキルリスト
    public  DelegateOnClickSkillListRefresh     onClickRefresh = null;          // スキル詳細
	private bool		isExec = false;

    private    UISprite    sheet;           // シート
    private    UISprite    timeIcon;
    /// <summary>
    /// Set true by Draw or ViewRefresh when a record is present; nothing here sets it back to
    /// false.
    /// </summary>
    public bool isHas = false;

    public int GetRare()
    {
        // Without an effect, the rarity counts as 1.
        if (adultEffect == null) {
            return 1;
        }
        return adultEffect.rare;
    }

    public bool IsHas()
    {
        return this.isHas;
    }

    public bool IsNew()
    {
        return adultEffect.IsNew();
    }

    void Awake()
    {
        UILabel labelValueTextTun = transform.FindChild("BG/LabelTime/Label").GetComponent<UILabel>();
        // Draw later wraps this label text in a colour tag.
        labelValueTextTun.text = L10n.Get("じぞく力");
    }

    public void	Draw() {

        // sheet and timeIcon are cached here, so ViewRefresh only works after Draw has run.
        this.sheet = transform.FindChild("BG").GetComponent<UISprite>();
        this.timeIcon = transform.FindChild("BG/LabelTime/IconTime").GetComponent<UISprite>();

        GameObject icon = transform.FindChild("BG/Icon").gameObject;
        UILabel skillName = transform.FindChild("BG/LabelSkillName").GetComponent<UILabel>();
        UILabel skillDetail = transform.FindChild("BG/LabelSkillDetail").GetComponent<UILabel>();
        UILabel time = transform.FindChild("BG/LabelTime").GetComponent<UILabel>();
        UILabel labelValueTextTun = transform.FindChild("BG/LabelTime/Label").GetComponent<UILabel>();
        UISprite  rare = transform.FindChild("BG/SkillRare").GetComponent<UISprite>();
        
        skillName.color = Color.white;
        skillDetail.color = Color.white;
        time.color = Color.white;
        labelValueTextTun.color = Color.white;
        // Unowned skills use the disabled icon and the [ececec] NGUI colour tag, with the duration
        // shown at level 1.
        if (this.userAdultEffect == null ||  this.userAdultEffect == null) {
            AtlasChangeAduleEffect.Draw(icon, adultEffect, AtlasChangeAduleEffect.TYPE.Disable);
            this.sheet.spriteName = "yell_list_off";
            this.timeIcon.spriteName = "icon_time_off";
            skillName.text = string.Format("[ececec]{0}", adultEffect.item_name);
            skillDetail.text = string.Format("[ececec]{0}", adultEffect.effect_text);
            time.text = string.Format("[ececec]{0}", adultEffect.GetAdultTimeValue(1));
            labelValueTextTun.text = string.Format("[ececec]{0}", labelValueTextTun.text);
        }else{
            AtlasChangeAduleEffect.Draw(icon, adultEffect, AtlasChangeAduleEffect.TYPE.Enable);
            // Equipped records (equip of 1) and unequipped ones get different sheet sprites from
            // the effect.
            this.sheet.spriteName = adultEffect.SheetSpriteName(this.userAdultEffect["equip"].ToInt() == 1 ? true : false);
            this.timeIcon.spriteName = "icon_time_on";
            skillName.text = string.Format("[3e1400]{0}", adultEffect.item_name);
            skillDetail.text = string.Format("[6a2a0c]{0}", adultEffect.effect_text);
            time.text = string.Format("[6a2a0c]{0}", adultEffect.GetAdultTimeValue(this.userAdultEffect["lv"].ToInt()));
            labelValueTextTun.text = string.Format("[6a2a0c]{0}", labelValueTextTun.text);
            this.isHas = true;
        }
        // Runs after the branch above, so for an unowned skill the sheet ends as mod_23 rather
        // than yell_list_off.
        this.ViewRefresh();

        rare.spriteName = adultEffect.imgRare;
        rare.gameObject.SetActive(true);

		if ( adultEffect.IsNew() ) {
			transform.FindChild("IconNew").gameObject.SetActive(true);
		}

        UIEventListener.Get(gameObject).onClick = this.OnClickDetail;
    }

    public void ViewRefresh()
    {
        if (this.userAdultEffect == null ||  this.userAdultEffect == null) {
            this.sheet.spriteName = "mod_23";
            this.timeIcon.spriteName = "icon_time_off";
        }else{
            this.sheet.spriteName = adultEffect.SheetSpriteName(this.userAdultEffect["equip"].ToInt() == 1 ? true : false);
            this.timeIcon.spriteName = "icon_time_on";
            this.isHas = true;
        }
    }
	
	public void OnClickDetail(GameObject go)
	{
		if (this.isExec) {
			return;
		}
		this.isExec = true;
        AudioPlayer.PlaySE("Select");
        // Passes false to the skill list callback before the detail dialog opens; this callback
        // has no null check.
        this.onClickSkillList(false);
		GameObject dialog = DialogController.Open(this.parentObj, "Yell/SkillDetail", false);
		// The SkillDetail component sits on the DialogBase.childName child of the opened dialog.
		SkillDetail compo = dialog.transform.FindChild(DialogBase.childName).GetComponent<SkillDetail>();
		compo.adultEffect = this.adultEffect;
		compo.userAdultEffect = this.userAdultEffect;
        compo.onClickSetEquip = this.onClickSetEquip;
        compo.onClickRefresh = this.onClickRefresh;
		compo.Draw();
		this.isExec = false;
	}
}
