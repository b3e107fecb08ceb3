/*
 * Shows the equipped cosplay before a battle: its sprite, icon, two name labels, rarity sprite and
 * up to three battle skill slots. Start and Update read the equipped card id from user data and
 * call UpdateCosPlay only when the id differs from the last drawn one, so the panel is rebuilt
 * once per change rather than every frame. UpdateCosPlay joins the cosplay_effect and effect_base
 * master lists. It fills the skillObject slots through BattleEffectViewSetting, then hides or
 * relabels the unused slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreBattleCosplay : MonoBehaviour {
    
    public UISprite cosPlaySprite;
    public UISprite cosPlayIcon; // コスプレアイコン

    public UISprite rarityImage;

    /// <summary>
    /// Skill slot objects, filled in order. UpdateCosPlay indexes entries 0 to 2, so at least three
    /// are needed, and each needs Label and SkillCategory children.
    /// </summary>
    public GameObject[] skillObject;

    int cosPlayID;
    /// <summary>
    /// Id of the cosplay last drawn. It is compared with cosPlayID each frame to detect a change of
    /// the equipped cosplay.
    /// </summary>
    int beforCosPlayID;
    List<Dictionary<string, string>> dictCosplayEffect = new List<Dictionary<string, string>>();

	// Use this for initialization
	void Start () {
        cosPlayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        beforCosPlayID = cosPlayID;
        UpdateCosPlay();
    }
	
	// Update is called once per frame
	void Update () {
        cosPlayID = GameData.userData.GetInt(Api.Key.EquipCardID);
        if (cosPlayID == beforCosPlayID) return;
        UpdateCosPlay();
        // Recorded after the redraw, so later frames see no change until the equipped id moves
        // again.
        beforCosPlayID = cosPlayID;
    }

    public void UpdateCosPlay() {

        // コスプレエフェクトから装備中のコスプレのみフィルタリング
        dictCosplayEffect = GameData.masterData.GetList("cosplay_effect").FindAll(d => d["card_id"] == cosPlayID.ToString());

        // エフェクトベースから効果名を拾ってくる
        List<Dictionary<string, string>> dictEffectBase = GameData.masterData.GetList("effect_base"); // 効果名

        
        // 表示するコスプレハートのエフェクト
        Dictionary<int, EffectBase> effectIdList = new Dictionary<int, EffectBase>();
        // Only battle effects are kept, keyed by the cosplay_effect row id, so a row whose id
        // repeats overwrites the earlier entry.
        foreach(CosplayEffect ce in dictCosplayEffect) {
            // Rows with effect id 0 are skipped before any effect_base lookup.
            if(int.Parse(ce.effect_id.ToString()) == 0)continue;

            EffectBase eb = (EffectBase)dictEffectBase.Find(d =>
                    d["effect_id"] == ce.effect_id.ToString()
                );

            // バトル用スキル
            if(ce.isBattleEffect()) {
                effectIdList[ce.id] = eb;
            }
        }

        // ビューで扱うスキル取得
        List<EffectView> effectViewList = new List<EffectView>();

        // One-based slot counter shared across every effect, so all effects together fill at most
        // three slots. For example, two effects with two views each fill slots 1 and 2 from the
        // first effect, put the first view of the second effect in slot 3, and drop its second
        // view.
        int cntBattleSkill = 1; // 上限
        foreach(KeyValuePair<int, EffectBase> kvp in effectIdList) {

            effectViewList = kvp.Value.GetListEffectView();

            foreach(EffectView ev in effectViewList) {
                // 最大数になったのでbreak
                if(cntBattleSkill > 3) break;

                // スキルオブジェ
                GameObject skill = skillObject[cntBattleSkill - 1];
                skill.SetActive(true);
                BattleEffectViewSetting(skill, ev, kvp.Value);

                // 上限カウント
                cntBattleSkill++;
            }
        }

        // Number of the first unused slot, which is 1 when no battle skill was found. With 1, slot
        // 1 stays visible with the no-skill message and slots 2 and 3 are hidden; with 3, only
        // slot 3 is hidden. Every unused slot has its category icon hidden.
        int countTemp = cntBattleSkill;
        // 余ったオブジェを消す + 元々背景に埋め込んであるテキストの非表示
        for(int cntSkill = cntBattleSkill; cntSkill < 4; cntSkill++) {
            GameObject skill = skillObject[cntSkill - 1];

            GameObject skillCategory = skill.transform.FindChild("SkillCategory").gameObject;
            skillCategory.SetActive(false);

            if(countTemp == 1 && cntSkill == 1) {
                GameObject skillLabelObj = skill.transform.FindChild("Label").gameObject;
                UILabel skillLabel = skillLabelObj.GetComponent<UILabel>();
                skillLabel.text = L10n.Get("みんなでランのスキルを持ってないゾ");
            }
            else
            {
                skill.SetActive(false);
            }
        }

        //装備中のコスプレを反映コード
        AtlasChangeCosplay.DrawCosplayId(this.cosPlaySprite.gameObject, this.cosPlayID, AtlasChangeCosplay.TYPE.Enable);
        AtlasChangeCosplay.DrawCosplayId(this.cosPlayIcon.gameObject, this.cosPlayID, AtlasChangeCosplay.TYPE.Icon);

        // コスプレ名変更
        Dictionary<string, string> cosplayBase = GameData.masterData.GetList("cosplay_base").Find(s => int.Parse(s["card_id"]) == cosPlayID);

        // The name labels are found by scene path rather than through fields, so objects at
        // Cosplay/Name1 and Cosplay/Name2 must exist in the scene.
        UILabel cosplayName1 = GameObject.Find("Cosplay/Name1").GetComponent<UILabel>();
        UILabel cosplayName2 = GameObject.Find("Cosplay/Name2").GetComponent<UILabel>();

        cosplayName1.text = cosplayBase["name1"];
        cosplayName2.text = cosplayBase["name2"];

        // スプライト（星数）描画
        rarityImage.spriteName = RareImgPath(int.Parse(cosplayBase["rare"]));

    }

    /// <summary>
    /// Writes one effect view into a slot. Its comment2 text goes into Label and its battle
    /// category icon into the SkillCategory sprite. The icon is reactivated because unused-slot
    /// handling in an earlier redraw may have hidden it.
    /// </summary>
    private void BattleEffectViewSetting(GameObject parentEffect, EffectView effectView, EffectBase effectBase) {

        GameObject effectBaseNameObj = parentEffect.transform.FindChild("Label").gameObject;
        UILabel effestBaseName = effectBaseNameObj.GetComponent<UILabel>();
        effestBaseName.GetComponent<UILabel>().text = effectView.comment2; //拾ってきた文字情報(威力アップ+10%)を反映

        GameObject skillCategory = parentEffect.transform.FindChild("SkillCategory").gameObject;
        skillCategory.SetActive(true);
        UISprite skillCategorySprite = skillCategory.GetComponent<UISprite>();
        skillCategorySprite.spriteName = effectView.BattleCategoryIconSpriteName();
    }

    /// <summary>
    /// Maps a rare value from cosplay_base to a sprite name. The values 9, 4, 3 and 2 have their
    /// own sprites; any other value, including 1 or 0, falls back to rare_n_jp.
    /// </summary>
    private string RareImgPath(int rare) { 
        switch (rare) { 
        case 9: return "rare_sp_jp";
        case 4: return "rare_ssr_jp";
        case 3: return "rare_sr_jp";
        case 2: return "rare_r_jp";
        default: return "rare_n_jp";
        }
    }
}
