/*
 * Shows the equipped companion's picture, icon, names, rarity and up to three battle skill lines.
 * Start hides the companion button when the user owns none, resets an equipped id missing from
 * supporter_base to 0, and draws. Update redraws whenever the equipped id in userData differs from
 * the last drawn one. UpdateSupporter looks up effects 4 to 6 in supporter_effect, expands each
 * into EffectView rows and fills the skill slots in order, either hiding the unused ones or
 * putting a message in the first when none is filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PreBattleSupporter : MonoBehaviour {

	public UISprite supporterSprite;
	public UISprite supporterIcon;
	public GameObject noSupporterIcon;
	public GameObject[] skillObject;
	public GameObject[] supporterName;
	public GameObject noSupporterSprite;
	public GameObject titleSprite;
	public UISprite rarityImage;

	private int supporterID;
	private int beforSupporterID;
	public SupporterEffect supporterEffect;

	private Dictionary<String, object> supporterStatus;
	public GameObject supporterButton;

	private Dictionary<int,EffectBase>listEffectBaseBattle = new Dictionary<int, EffectBase>();
	private Dictionary<int,List<EffectView>>listEffectViewBattle = new Dictionary<int,List<EffectView>>();

	// Use this for initialization
	void Start () {
		
		List<Dictionary<String,object>> supporterList = GameData.userData.GetList(Api.Key.Character);
		// With no companions the button is hidden, but Update still runs, so a later nonzero
		// equipped id triggers a draw.
		if (supporterList.Count <= 0) {
			supporterButton.SetActive(false);
			return;
		}

		int supporterID = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		var cur = GameData.masterData.GetList("supporter_base").Find(s => (int.Parse(s["character_id"]) == supporterID));
		// An unknown id is reset to 0 in userData, so UpdateSupporter draws the empty state.
		if (cur == null) {
			supporterID = 0;
			GameData.userData.Set(Api.Key.EquipCharacterID, 0);
		}
		UpdateSupporter();
		beforSupporterID = supporterID;
	}

	void Update()
	{
		int newId = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		// beforSupporterID holds the last drawn id, so redraws happen only on change.
		if (newId == beforSupporterID) { return; }
		UpdateSupporter();
		beforSupporterID = newId;
	}

	public void UpdateSupporter() {

		int supporterID = GameData.userData.GetInt(Api.Key.EquipCharacterID);

		SupporterBase sb = null;
		UILabel spValue0Label = supporterName[0].GetComponent<UILabel>();
		UILabel spValue1Label = supporterName[1].GetComponent<UILabel>();

		// Fresh maps keep the previous companion's skills from carrying over.
		listEffectBaseBattle = new Dictionary<int, EffectBase>();
		listEffectViewBattle = new Dictionary<int,List<EffectView>>();

		if (supporterID == 0) { // サポート未所持
			supporterIcon.gameObject.SetActive(false);
			spValue0Label.gameObject.SetActive(false);
			spValue1Label.gameObject.SetActive(false);
			supporterSprite.gameObject.SetActive(false);
			titleSprite.gameObject.SetActive(false);
			rarityImage.gameObject.SetActive(false);
			noSupporterSprite.gameObject.SetActive(true);
			noSupporterIcon.SetActive(true);
			supporterEffect = null;

		} else { // サポートを持っている

			supporterIcon.gameObject.SetActive(true);
			spValue0Label.gameObject.SetActive(true);
			spValue1Label.gameObject.SetActive(true);
			supporterSprite.gameObject.SetActive(true);
			titleSprite.gameObject.SetActive(true);
			rarityImage.gameObject.SetActive(true);
			noSupporterSprite.gameObject.SetActive(false);
			noSupporterIcon.SetActive(false);

			sb = (SupporterBase)GameData.masterData.GetList("supporter_base").Find(s => (int.Parse(s["character_id"]) == supporterID));

			AtlasChangeSupporter.DrawSupporterId(this.supporterSprite.gameObject, supporterID, AtlasChangeSupporter.TYPE.Enable);
			AtlasChangeSupporter.DrawSupporterId(this.supporterIcon.gameObject, supporterID, AtlasChangeSupporter.TYPE.Icon);

			spValue0Label.text = sb.firstname;
			spValue1Label.text = sb.name;

			rarityImage.spriteName = RareImgPath(sb.rare);
		}

		if (sb != null) {
			supporterEffect = (SupporterEffect)GameData.masterData.GetList("supporter_effect")
				.Find(d => d["character_id"] == sb.character_id.ToString());
		}
		else {
			supporterEffect = null;
		}

		var effectBaseList = GameData.masterData.GetList("effect_base");

		// safe
		if (supporterEffect != null && (int)supporterEffect.effect4 > 0) {
			int effect_id = (int)supporterEffect.effect4;
			listEffectBaseBattle[1] = (EffectBase)effectBaseList.Find( d => d["effect_id"] == effect_id.ToString() );
			listEffectViewBattle[1] = listEffectBaseBattle[1].GetListEffectView();
		}
		// score
		if (supporterEffect != null && (int)supporterEffect.effect5 > 0) {
			int effect_id = (int)supporterEffect.effect5;
			listEffectBaseBattle[2] = (EffectBase)effectBaseList.Find( d => d["effect_id"] == effect_id.ToString() );
			listEffectViewBattle[2] = listEffectBaseBattle[2].GetListEffectView();
		}
		// other (*score)
		if (supporterEffect != null && (int)supporterEffect.effect6 > 0) {
			int effect_id = (int)supporterEffect.effect6;
			listEffectBaseBattle[3] = (EffectBase)effectBaseList.Find( d => d["effect_id"] == effect_id.ToString() );
			listEffectViewBattle[3] = listEffectBaseBattle[3].GetListEffectView();
		}

		// n is the next 1-based skill slot, and at most three views are shown across all effects.
		// If effect 4 yields two views and effect 5 yields two, slots 1 and 2 take the first pair,
		// slot 3 takes the next view and the last one is dropped.
		int n = 1;
		foreach(KeyValuePair<int, List<EffectView>> pair in listEffectViewBattle) {
			foreach(EffectView f in pair.Value) {
				if( n > 3 ) break;
				var skillObj = skillObject[n-1];
				BattleEffectViewSetting( skillObj, f);
				skillObj.SetActive(true);
				n++;
			}
		}

		// When count3 is 1, no view was drawn: slot 1 stays visible with a message, and slots 2
		// and 3 are hidden. The message says the companion has no run skill when an effect row
		// exists, and that no companion is equipped otherwise.
		var count3 = n;
		for( int a = n; a < 4; ++a ) {
			var skillObj = skillObject[a-1];
			var skillCategory = skillObj.transform.FindChild("SkillCategory").gameObject;
			skillCategory.SetActive(false);
			if (count3 == 1 && a == 1) {
				GameObject labelObj = skillObj.transform.FindChild("Label").gameObject;
				UILabel label = labelObj.GetComponent<UILabel>();
				if (supporterEffect != null) {
					label.text = L10n.Get("みんなでランのスキルを持ってないゾ");
				}
				else {
					label.text = L10n.Get("おともを連れていないゾ");
				}
			} else {
				skillObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Puts the view's comment2 text in the slot label and shows its battle category icon.
	/// </summary>
	void BattleEffectViewSetting(GameObject parentEffect, EffectView effectView) {
		GameObject textEfffectObj = parentEffect.transform.FindChild("Label").gameObject;
		UILabel textEffectLable = textEfffectObj.GetComponent<UILabel>();
		textEffectLable.GetComponent<UILabel>().text = effectView.comment2;
		GameObject effectIconObj = parentEffect.transform.FindChild("SkillCategory").gameObject;
		effectIconObj.gameObject.SetActive(true);
		UISprite iconSprite = effectIconObj.GetComponent<UISprite>();
		iconSprite.spriteName = effectView.BattleCategoryIconSpriteName();
	}

	/// <summary>
	/// Rarities 9, 4, 3 and 2 get their own image; any other value, such as 1, gets the N image.
	/// </summary>
	private string RareImgPath(int rare) {
		switch(rare) {
		case 9:
			return "rare_sp_jp";
		case 4:
			return "rare_ssr_jp";
		case 3:
			return "rare_sr_jp";
		case 2:
			return "rare_r_jp";
		default:
			return "rare_n_jp";
		}
	}

}
