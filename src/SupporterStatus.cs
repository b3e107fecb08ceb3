/*
 * Drives one supporter card. Draw runs SetStatus to look up the player's record for the card's
 * supporterBase and its effect master rows, fill in the name, rarity and new icon, and cache child
 * objects. It then shows either the unlocked panel with effect and level, or the locked panel with
 * a price. Clicks go back to the owner through the clickLevel and clickReload delegates, and
 * Change equips or unequips the supporter in userData. supporterBase must be set before Draw,
 * because SetStatus reads it without a null check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary> Component for Supporter. </summary>
public class SupporterStatus : MonoBehaviour {
	//external input
	public Dictionary<string, object> supporterStatus = null;
	public SupporterBase supporterBase = null;
	public SupporterEffect supporterEffect = null;
	public EffectBase effectBase = null;
	
	public GameObject dialogParent;
	public ClickReloadSupporter clickReload;
	public ClickUnLockSupporter clickUnLock;
	public ClickLevelSupporter clickLevel;
	public bool unlockCondition;
	public bool isUnClickLocked;
	
	//internal member
	bool formated = false;
	GameObject locked;
	GameObject unlocked;
	GameObject detailButton;
	
	//UnityGameObject.Scene
	UISprite lv1 = null;
	UISprite lv10 = null;
	
	UISprite selectedBG = null;
	GameObject selectedStatus = null;
	UISprite selectedStatusBG = null;
	
	bool isHas = false;
	bool isNew = false;
	
	bool trigger = false;
	
	public bool isChange = true;
	
	bool isLocked = true;
	
	/// <summary>
	/// Without a supporterBase this returns 1000 instead of a character id.
	/// </summary>
	public int GetSupporterId () {
		if(supporterBase == null) {
			return 1000;
		}
		return supporterBase.character_id;
	}
	
	/// <summary>
	/// Falls back to rarity 1 when no supporterBase is set.
	/// </summary>
	public int GetRare () {
		if(supporterBase == null) {
			return 1;
		}
		return supporterBase.rare;
	}

	public bool IsHasSupporter(){
		return isHas;
	}

	public bool IsNew(){
		return isNew;
	}
	
	//For.Drawing.Method
	//=========================================================
	public void Draw () {
		// Clearing formated makes SetStatus run again, so each Draw reloads data and re-reads
		// isLocked before choosing a panel.
		formated = false;
		
		SetStatus();
		SelectedStatus();
		
		if(!isLocked) {
			ViewUnLocked();
			
		}else{
			ViewLocked();
			
			UIEventListener.Get(detailButton).onClick = OtomoDetail;
			detailButton.SetActive(true);
		}
	}
	
	void SetStatus() {
		if(formated) {
			return;
		}
		
		var characterData = GameData.userData.GetList(Api.Key.Character);
		// A card counts as owned when the character list has an entry whose "id" equals
		// character_id. The null check below treats no match as not owned.
		supporterStatus = characterData.Find(d => d["id"].ToInt() == supporterBase.character_id);

		var supporterEffectData = GameData.masterData.GetList("supporter_effect");
		supporterEffect = (SupporterEffect)supporterEffectData.Find(d => d["character_id"].ToInt() == supporterBase.character_id);

		var effectBaseData = GameData.masterData.GetList("effect_base");
		// The effect base is chosen by the supporter effect's effect1 id, so the supporter_effect
		// lookup must have found a row.
		effectBase = (EffectBase)effectBaseData.Find(d => d["effect_id"].ToInt() == (int)supporterEffect.effect1);

		detailButton = transform.FindChild("ButtonDetail").gameObject;
		// isLocked is only ever cleared here and never set back to true, so an owned card stays
		// unlocked across later Draws.
		if(supporterStatus != null) {
			isLocked = false;
		}
		
		// 画像の描画とか
		var spriteObj = transform.FindChild("CharaImage").gameObject;
		AtlasChangeSupporter.Draw(spriteObj, supporterBase, AtlasChangeSupporter.TYPE.Enable);
		// With a first name, CharaName2 shows it at font size 24, moved to y 160, and CharaName3
		// shows the name. Otherwise CharaName2 alone shows the name.
		if(supporterBase.firstname != string.Empty){
			transform.FindChild("CharaName2").GetComponent<UILabel>().fontSize = 24;
			transform.FindChild("CharaName2").GetComponent<UILabel>().text = supporterBase.firstname;
			transform.FindChild("CharaName3").GetComponent<UILabel>().text = supporterBase.name;
			transform.FindChild ("CharaName2").localPosition = new Vector3(0,160,0);
		}else{
			transform.FindChild("CharaName2").GetComponent<UILabel>().text = supporterBase.name;
		}
		transform.FindChild("CharaRare").GetComponent<UISprite>().spriteName = supporterBase.imgRare;
		if(supporterBase.new_flg > 0){
			transform.FindChild("IconNew").gameObject.SetActive(true);
			isNew = true;
		}
		
		locked = transform.FindChild("Locked").gameObject;
		unlocked = transform.FindChild("UnLocked").gameObject;
		
		locked.SetActive(false);
		unlocked.SetActive(false);
		
		selectedBG = GetComponent<UISprite>();
		selectedStatus = transform.FindChild("UnLocked/Status").gameObject;
		selectedStatusBG = transform.FindChild("UnLocked/Status/Background").GetComponent<UISprite>();

		
		UIEventListener.Get(selectedStatus).onClick = Change;
		
		formated = true;
	}
	
	void ViewUnLocked(){
		if(!formated) {
			SetStatus();
		}
		unlocked.transform.FindChild("EffectImage").GetComponent<UISprite>().spriteName =  effectBase.sprite;
		unlocked.transform.FindChild("EffectLabel").GetComponent<UILabel>().text =  supporterBase.summary;
		
		var lvG10 = unlocked.transform.FindChild("LvGauge/Sprite10").gameObject;
		var lvL10 = unlocked.transform.FindChild("LvGauge/Sprite1").gameObject;
		lvG10.SetActive(false);
		
		// The level is drawn as digit sprites. Level 12 sets the tens sprite to score_num_1 and
		// the ones sprite to score_num_2. Level 7 leaves the tens sprite hidden and shows
		// score_num_7.
		var lvState = supporterStatus["lv"].ToString();
		if(lvState.ToInt() >= 10){
			lvG10.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", lvState.Substring(0, 1));
			lvL10.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", lvState.Substring(1, 1));
			lvG10.SetActive(true);
		}else{
			lvL10.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", lvState);
		}
		
		var buttonLvUp = unlocked.transform.FindChild("LvGauge/ButtonPlus").gameObject;
		UIEventListener.Get(buttonLvUp).onClick = OtomoLevel;
		
		unlocked.SetActive(true);
		// isHas turns true only here, so IsHasSupporter reports ownership only after the unlocked
		// panel has been drawn.
		isHas = true;
	}
	
	void ViewLocked(){
		if(!formated) {
			SetStatus();
		}
		
		var lockedPrice = locked.transform.FindChild("Lock_box").gameObject;
		var gballPrice = locked.transform.FindChild("Lock_box2").gameObject;
		var maskLv = locked.transform.FindChild("StatusLock").gameObject;
		lockedPrice.SetActive(false);
		gballPrice.SetActive(false);
		maskLv.SetActive (false);

		// isUnClickLocked takes precedence and shows only the level mask. Otherwise either the
		// price box or the second box is shown; both are labelled with medal_price and open the
		// detail callback.
		if(isUnClickLocked){
			maskLv.SetActive(true);
		}else if(unlockCondition) {
			lockedPrice.transform.FindChild("PriceLabel").GetComponent<UILabel>().text = supporterBase.medal_price.ToString();
			lockedPrice.SetActive(true);
			UIEventListener.Get(lockedPrice).onClick = OtomoDetail;
		}else{
			gballPrice.transform.FindChild("PriceLabel").GetComponent<UILabel>().text = supporterBase.medal_price.ToString();
			gballPrice.SetActive(true);
			locked.transform.FindChild("Lock").gameObject.SetActive(false);
			UIEventListener.Get(gballPrice).onClick = OtomoDetail;
		}
		
		
		locked.SetActive(true);
	}
	
	//オブジェクトの操作
	//=========================================================
	public void OtomoLevel(GameObject go) {
		// Level-up reacts only on owned cards, and OtomoDetail below only on unowned ones. Both
		// call the same clickLevel delegate.
		if(isLocked) {
			return;
		}
		clickLevel(supporterBase, unlockCondition);
	}
	
	public void OtomoDetail(GameObject go) {
		if(!isLocked) {
			return;
		}
		clickLevel(supporterBase, unlockCondition);
	}
	
	public void Change(GameObject go) {
		// trigger blocks clicks while a change runs. It is cleared by the isChange early return,
		// or by WaitCoroutine half a second after an equip change.
		if(trigger) {
			return;
		}
		trigger = true;
		
		if(isLocked) {
			return;
		}
		// isChange defaults to true and is set true again below, so a change goes ahead only after
		// other code sets it to false.
		if(isChange) {
			trigger = false;
			return;
		}
		isChange = true;
		
		// Unequipping writes 0 to both equip keys. Equipping copies this record's "id" and "lv"
		// and plays the equip voice.
		if(isSelected()){ // Current Selected, and UnSelected, then Release
			GameData.userData.Set(Api.Key.EquipCharacterID, 0);
			GameData.userData.Set(Api.Key.EquipCharacterLevel, 0);
		}else{ // Current UnSelected, and Selected, then Set
			AudioUtil.PlayVoice("say_equip_otomo");
			GameData.userData.Set(Api.Key.EquipCharacterID, supporterStatus["id"]);
			GameData.userData.Set(Api.Key.EquipCharacterLevel, supporterStatus["lv"]);
		}
		
		clickReload();

		
		CoroutineProxy.Execution(WaitCoroutine());
	}
	
	bool isSelected(){
		// The ids are compared as strings, because the stored equip id is read with GetString. An
		// unowned card is never selected.
		return supporterStatus != null ? supporterStatus["id"].ToString() == GameData.userData.GetString(Api.Key.EquipCharacterID) : false;
	}
	
	void SelectedStatus(){
		if(isSelected()){
			selectedBG.spriteName = "crewbox_selected";
			selectedStatusBG.spriteName = "crew_selected_jp";
		}else{
			selectedBG.spriteName = "crewbox";
			selectedStatusBG.spriteName = "crew_select_jp";
		}
	}

	IEnumerator WaitCoroutine() { 
		yield return new WaitForSeconds (0.5f);
		trigger = false;
	} 
}
