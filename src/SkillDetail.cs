/*
 * Shows one skill's detail dialog: name, description, character and rarity sprites, duration
 * values and an equip button. Awake wires the close button and fills the fixed captions. Callers
 * set adultEffect, userAdultEffect and both delegates, then call Draw. Draw picks one of three
 * layouts (no user record, level at its limit, or still upgradable), queues the chosen rows plus
 * the max-level row into the ViewReplaceList and starts it. Clicking equip plays a character
 * voice, hands the skill to onClickSetEquip and redraws the button as equipped; closing calls
 * onClickRefresh first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillDetail : DialogBase
{
    public override void Close(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);

        // onClickRefresh has no null check, so it must be assigned before the dialog can be
        // closed.
        onClickRefresh();
        base.Close(go);
    }

    protected override void Awake()
    {
        GameObject closeButton = transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeButton).onClick = Close;

        // Three rows can hold a duration icon (the single effect body, the parent label row and
        // the max row), and each one gets its caption here.
        UILabel labelSignIconTime1 = transform.FindChild("BG/EffectTab/BodyAlone/Effect/IconTime/Label").GetComponent<UILabel>();
        UILabel labelSignIconTime2 = transform.FindChild("BG/EffectTab/LabelParent/LabelChild/IconTime/Label").GetComponent<UILabel>();
        UILabel labelSignIconTime3 = transform.FindChild("BG/EffectTab/EffectMax/LabelChild/IconTime/MaxLevelText").GetComponent<UILabel>();

        UILabel labelTranse = transform.FindChild("BG/EffectTab/BodyAlone/LabelTranse").GetComponent<UILabel>();

        labelSignIconTime1.text = L10n.Get("じぞく力");
        labelTranse.text = L10n.Get("※へんしんモードでは、おうえんスキルは発動しません。");
        labelSignIconTime2.text = L10n.Get("じぞく力");
        labelSignIconTime3.text = L10n.Get("じぞく力MAX");
    }

    public AdultEffect adultEffect;
    public DelegateOnClickSetEquip onClickSetEquip;
    public DelegateOnClickSkillListRefresh onClickRefresh;
    /// <summary>
    /// Draw treats null as a skill the user doesn't have. Any other value is read with the "lv" and
    /// "equip" keys, so a non-null record must contain both.
    /// </summary>
    public Dictionary<string, object> userAdultEffect = new Dictionary<string, object>();

    public void Draw()
    {
        UILabel labelSkillName = transform.FindChild("BG/SkillName").GetComponent<UILabel> ();
        UILabel labelComment = transform.FindChild ("BG/SkillComment").GetComponent<UILabel> ();

        UILabel labelEffectText = transform.FindChild ("BG/EffectTab/BodyAlone/LabelEffectExplain").GetComponent<UILabel> ();

        labelSkillName.text = adultEffect.item_name;
        labelComment.text = adultEffect.item_text;
        labelEffectText.text = adultEffect.effect_text;

        UISprite uiSpriteChara = transform.FindChild("BG/Chara").GetComponent<UISprite>();

        uiSpriteChara.spriteName = adultEffect.iconChara;
        UISpriteData uiSpriteCharaData = uiSpriteChara.GetAtlasSprite();
        // Resizes the sprite to its atlas entry's own width and height, so each character image
        // keeps its native size.
        uiSpriteChara.SetDimensions(uiSpriteCharaData.width, uiSpriteCharaData.height);
        uiSpriteChara.gameObject.SetActive(true);

        UISprite uiSpriteCharaRare = transform.FindChild("BG/CharaRare").GetComponent<UISprite>();

        uiSpriteCharaRare.spriteName = adultEffect.imgRare;
        uiSpriteCharaRare.gameObject.SetActive(true);

        GameObject iconSkill = transform.FindChild("BG/IconSkill").gameObject;

        UILabel uiLabelTime = transform.FindChild("BG/EffectTab/LabelParent/LabelChild/IconTime/LabelTime").GetComponent<UILabel>();

        bool isMaxLevel = false;

        ViewReplaceList viewReplaceList = transform.FindChild ("BG/EffectTab").GetComponent<ViewReplaceList>();
        viewReplaceList.Refresh();

        GameObject bodyAlone = transform.FindChild("BG/EffectTab/BodyAlone").gameObject;
        CenteringText centeringText = transform.FindChild("BG/EffectTab/LabelParent/LabelChild").GetComponent<CenteringText>();

        // No user record: shows the level-1 duration as a preview and queues only the parent label
        // row.
        if (userAdultEffect == null || userAdultEffect == null)
        {
            // 未取得

            AtlasChangeAduleEffect.Draw(iconSkill, adultEffect, AtlasChangeAduleEffect.TYPE.Enable);

            uiLabelTime.text = adultEffect.GetAdultTimeValue(1);
            centeringText.Refresh();

            GameObject skillTime = transform.FindChild("BG/EffectTab/LabelParent").gameObject;
            viewReplaceList.AddReplaceList(new List<GameObject>{skillTime});

            isMaxLevel = true;
        }
        else
        {
            // 取得済み

            AtlasChangeAduleEffect.Draw(iconSkill, adultEffect, AtlasChangeAduleEffect.TYPE.Enable);

            // The user's current level for this skill, read from the "lv" entry of its record.
            int adultLevel = ObjectExtensions.ToInt(userAdultEffect ["lv"]);

            // At the level limit the current value is shown on its own. The label is tinted white
            // so the inline [e46400] NGUI colour tag shows unchanged.
            if (adultEffect.LimitAdultCheck(adultLevel))
            {
                // MAX

                uiLabelTime.color = Color.white;
                uiLabelTime.text = string.Format("[e46400]{0}", adultEffect.GetAdultTimeValue(adultLevel));
                centeringText.Refresh();

                GameObject skillTime = transform.FindChild("BG/EffectTab/LabelParent").gameObject;
                viewReplaceList.AddReplaceList(new List<GameObject>{skillTime});

                isMaxLevel = true;
            }
            else
            {
                // Below the limit, the Effect row shows the current level's duration next to the
                // next level's.
                GameObject skillTime = bodyAlone.transform.FindChild("Effect").gameObject;
                GameObject effectParent = skillTime.transform.FindChild("EffectParent").gameObject;

                UILabel labelBefore = effectParent.transform.FindChild("Before").GetComponent<UILabel>();
                UILabel labelAfter = effectParent.transform.FindChild("After").GetComponent<UILabel>();

                labelBefore.text = adultEffect.GetAdultTimeValue(adultLevel);
                labelAfter.text = adultEffect.GetAdultTimeValue(adultLevel + 1);

                float constantWidthParentsLabel = 164f;
                // Centres the before/after pair against a 164-wide layout. With Before 40 and
                // After 50 wide: total 40+60+50 = 150, EffectParent x = 40+30 = 70, row x =
                // -(150-164)/2 = 7, so a narrower pair shifts right.
                float effectParentWidth = labelBefore.printedSize.x + 60f + labelAfter.printedSize.x;

                effectParent.transform.localPosition = new Vector3(labelBefore.printedSize.x + 30f, 0f, 0f);
                skillTime.transform.localPosition = new Vector3((effectParentWidth - constantWidthParentsLabel) / 2 * -1, 0f, 0f);

                skillTime.SetActive(true);
                    
                viewReplaceList.AddReplaceList(new List<GameObject>{skillTime});

                isMaxLevel = true;

            }

            // An "equip" value of 1 means the skill is equipped, which draws the button in its
            // locked "On" state.
            SetEquitButton(ObjectExtensions.ToInt(userAdultEffect["equip"]) == 1);
        }

        iconSkill.SetActive(true);

        if (adultEffect.IsNew ())
        {
            transform.FindChild("BG/IconNew").gameObject.SetActive(true);
        }

        // Every branch above sets isMaxLevel, so the max row showing the duration at
        // GetAdultMaxLevel is queued after the branch's own row before BeginDraw.
        if (isMaxLevel)
        {
            GameObject effectMax = transform.FindChild("BG/EffectTab/EffectMax").gameObject;
            UILabel maxLabel2 = effectMax.transform.FindChild("LabelChild/IconTime/MaxLevelText/MaxLevelScore")
                .GetComponent<UILabel>();

            maxLabel2.text = ((object)adultEffect.GetAdultTimeValue (adultEffect.GetAdultMaxLevel ())).ToString ();
            effectMax.transform.FindChild ("LabelChild").GetComponent<CenteringText> ().Refresh ();

            viewReplaceList.AddReplaceList(new List<GameObject>{effectMax});
            viewReplaceList.BeginDraw();
        }
    }

    /// <summary>
    /// Switches the equip button between its two states. Equipped disables the button, removes its
    /// click listener and hides "Off". Equippable enables it, attaches OnClickEquip and hides "On".
    /// Both paths then point tweenTarget and normalSprite at the visible child so press and hover
    /// use its sprite.
    /// </summary>
    private void SetEquitButton(bool equipFlg = false)
    {
        UIButton uiButtonEquip = transform.FindChild("BG/ButtonSet").GetComponent<UIButton>();
        GameObject uiTweenTarget;

        if (equipFlg)
        {
            // 装着中

            uiButtonEquip.enabled = false;

            uiTweenTarget = transform.FindChild("BG/ButtonSet/On").gameObject;

            UIEventListener uiEventListener = uiButtonEquip.GetComponent<UIEventListener> ();

            if (uiEventListener) {
                // Removing the listener is what stops an equipped skill from being equipped again
                // by further clicks.
                Destroy (uiEventListener);
            }

            transform.FindChild("BG/ButtonSet/Off").gameObject.SetActive(false);
        }
        else
        {
            // 装着可能

            uiButtonEquip.enabled = true;

            uiTweenTarget = transform.FindChild("BG/ButtonSet/Off").gameObject;

            UIEventListener.Get(uiButtonEquip.gameObject).onClick = OnClickEquip;

            transform.FindChild("BG/ButtonSet/On").gameObject.SetActive(false);
        }

        uiButtonEquip.tweenTarget = uiTweenTarget;
        uiButtonEquip.normalSprite = uiTweenTarget.GetComponent<UISprite>().spriteName;
        uiTweenTarget.SetActive(true);
        uiButtonEquip.gameObject.SetActive(true);
    }

    public void OnClickEquip(GameObject go)
    {
        // The skill's adult id picks the character voice; ids outside the three cases play
        // nothing.
        switch ((AdultBase.AdultChara)adultEffect.AdultId())
        {
        case AdultBase.AdultChara.Hiroshi:
            AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.HiroshiSelectSkill);
            break;
        case AdultBase.AdultChara.Misae:
            AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.MisaeSelectSkill);
            break;
        case AdultBase.AdultChara.ActionK:
            AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.KamenSelectSkill);
            break;
        default:
            break;
        }

        // onClickSetEquip is called without a null check, and the button switches to equipped
        // right after the call.
        onClickSetEquip(adultEffect);
        SetEquitButton(true);
    }
}
