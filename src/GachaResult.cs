/*
 * Shows the result of a gacha draw. On the first frame that has data, Update takes the last entry
 * of gachaResult and sends it by item kind to ViewResultCosplay, ViewResultOther or
 * ViewResultAdult, which fill the matching panel, play rarity sounds and set the title and text.
 * ViewButton then lays out the close, retry and detail buttons. After that single pass, Update
 * only waits for the inherited isApplyGachaData flag, then calls RefreshGacha and closes. Closing
 * through Close fires the clickCloseGachaResult callback, while the retry path closes through
 * CloseGachaResult without it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaResult : GachaDialog {
	/// <summary>
	/// Result entries as loosely typed records. Update reads "kind", and the view methods read
	/// "before", "after", "item_id" and "item_num" from the last entry. Update does nothing while
	/// this is null.
	/// </summary>
	public List<Dictionary<string, object>> gachaResult;

	public GameObject parentObject;
	public GachaMaster gachaMaster;
	/// <summary>
	/// Count handed back to the confirm dialog when the player retries the draw.
	/// </summary>
	public int gachaNum;

	/// <summary>
	/// Local positions, relative to the BG/KindCosplay panel, for the instantiated box and its
	/// effect.
	/// </summary>
	public Vector3 cosplayBoxPosition = new Vector3(000.0f, 000.0f, 000.0f);
	public Vector3 cosplayBoxEffectPosition = new Vector3(000.0f, 000.0f, 000.0f);

	/// <summary>
	/// Set once the result has been drawn, so the drawing runs only once. After that, Update just
	/// polls for the applied data.
	/// </summary>
	bool viewFinished;

	CosplayBox cosplayBox;
	public GameObject cosplayBoxPrefab;
	public GameObject cosplayBoxEffectPrefab;

	public ClickCloseGachaResult clickCloseGachaResult;
	public ViewGachaRetry viewGachaRetry;

	GameObject buttonDetail;        // ガチャ確定画面に遷移するボタン

	// メンバー初期化
	private bool isResultCosplay = false;
	
	//==
	protected override void Start() {
		// Looked up in Start so it exists before the first Update, where ViewButton may show and
		// move it.
		buttonDetail = gameObject.transform.FindChild("BG/ButtonDetail").gameObject;        // ガチャ確定画面に遷移するボタン
		UIEventListener.Get(buttonDetail).onClick = makeDetail;
	}
	
	//==
	protected override void Update() {

		// Nothing is drawn until the caller assigns gachaResult.
		if (gachaResult == null)
			return;
		if (viewFinished) {
			// Each frame after drawing returns here until the inherited isApplyGachaData flag is
			// true. The refresh and close then happen in that same frame.
			if (!isApplyGachaData)
				return;
			RefreshGacha();
			Close(gameObject);
			return;
		}

		// Only the last entry survives the loop, so with several entries the final one decides the
		// view. An empty list leaves tmpResult empty and the "kind" lookup throws, so gachaResult
		// needs at least one entry.
		Dictionary<string, object> tmpResult = new Dictionary<string, object>();
		foreach (Dictionary<string, object> cols in gachaResult) {
			tmpResult = cols;
		}
		// Kinds with no case here show no result panel, but they still get buttons and are marked
		// finished.
		switch ((ItemType.Kind)int.Parse(tmpResult["kind"].ToString())) {
		case ItemType.Kind.Cosplay :
			// 開始時Cosplay以外の画面を消去
			gameObject.transform.FindChild("BG/CosplayBG").gameObject.SetActive(true);
			gameObject.transform.FindChild("BG/OtherBG").gameObject.SetActive(false);

			// isResultCosplay must be set here, before ViewButton runs below, because it decides
			// whether the detail button is shown and where the buttons sit.
			totalGachaResult = gachaResult;
			isResultCosplay = true;
			this.ViewResultCosplay(tmpResult);
			transform.FindChild ("BG/KindCosplay").gameObject.SetActive (true);
			
			break;
		case ItemType.Kind.Bag :
		case ItemType.Kind.GoldBall :
		case ItemType.Kind.Medal :
		case ItemType.Kind.Item :
			gameObject.transform.FindChild("BG/OtherBG").gameObject.SetActive(true);
			
			this.ViewResultOther (tmpResult);
			transform.FindChild ("BG/KindOther").gameObject.SetActive (true);
			
			break;
		case ItemType.Kind.Adult :
			gameObject.transform.FindChild("BG/OtherBG").gameObject.SetActive(true);
			this.ViewResultAdult (tmpResult);
			transform.FindChild ("BG/KindAdult").gameObject.SetActive (true);
			break;
		}

		// Runs after the kind switch, so isResultCosplay is already known. BG/White is hidden only
		// once the panel content is in place.
		this.ViewButton ();
		gameObject.transform.FindChild("BG/White").gameObject.SetActive(false);
		viewFinished = true;
	}

	/// <summary>
	/// Looks up the cosplay_base master row for the prize's converted card id, then builds the box
	/// and its effect under BG/KindCosplay. before is the level held before the draw, and 0 means
	/// the card is new, which drives both the firstGet marker and the Get title.
	/// </summary>
	private void ViewResultCosplay(Dictionary<string, object> tmpResult) {
		var gachaBoxPrize = (GachaBoxPrize)Util.ConvertDictionaryObjectToString(tmpResult);
		int cardId = gachaBoxPrize.GetConvertId();
		int before = int.Parse(tmpResult["before"].ToString());
		int after = int.Parse(tmpResult["after"].ToString());

		List<Dictionary<string, string>> orgData =  GameData.masterData.GetList("cosplay_base");
		// The match is by string, so card_id in the master table must equal cardId.ToString()
		// exactly.
		var cosplayBase = (CosplayBase)orgData.Find(s => s["card_id"] == cardId.ToString());
		
		// 箱を作成
		GameObject viewObj = transform.FindChild("BG/KindCosplay").gameObject;
		GameObject boxobj = Instantiate(cosplayBoxPrefab) as GameObject;
		// Parent is set first, then local position, rotation and unit scale, so the prefab is
		// placed relative to the panel rather than in world space.
		boxobj.transform.parent = viewObj.transform;
		boxobj.transform.localPosition = cosplayBoxPosition;
		boxobj.transform.localRotation = Quaternion.identity;
		boxobj.transform.localScale = new Vector3 (1f, 1f, 1f);
		cosplayBox = boxobj.GetComponent<CosplayBox>();
		cosplayBox.SetCosplayBase(cosplayBase);
		cosplayBox.Draw (true, true);
		cosplayBox.transform.FindChild ("LevelBG").gameObject.SetActive (false);
		if(before == 0){
			cosplayBox.transform.FindChild ("firstGet").gameObject.SetActive (true);
		}

		// A gain of more than one level switches the box art and shows the gain as digit sprites.
		// A gain of exactly one shows neither.
		if (after - before > 1) {
			int prizeCount = after - before;
			cosplayBox.transform.Find ("Background").GetComponent<UISprite>().spriteName = "costumebox3";
			cosplayBox.transform.Find ("Background2").GetComponent<UISprite>().spriteName = "costumebox3";

			GameObject parentobj = cosplayBox.transform.Find ("prizeCount").gameObject;
			UISprite ui1 = parentobj.transform.Find ("amount_1").GetComponent<UISprite>();
			UISprite ui2 = parentobj.transform.Find ("amount_10").GetComponent<UISprite> ();
			// Digits come from integer division. A gain of 12 sets amount_1 to score_num_2 and
			// amount_10 to score_num_1. A gain of 5 sets amount_1 to score_num_5 and gives
			// amount_10 an empty sprite name.
			ui1.spriteName = string.Format ("score_num_{0}", prizeCount % 10);
			if (Mathf.FloorToInt (prizeCount / 10) > 0) {
				ui2.spriteName = string.Format ("score_num_{0}", Mathf.FloorToInt (prizeCount / 10));
			} else {
				ui2.spriteName = string.Empty;
			}
			parentobj.SetActive (true);
		}

		//エフェクト
		GameObject boxEffectobj = Instantiate(cosplayBoxEffectPrefab) as GameObject;
		boxEffectobj.transform.parent = viewObj.transform;
		boxEffectobj.transform.localPosition = cosplayBoxEffectPosition;
		boxEffectobj.transform.localRotation = Quaternion.identity;
		boxEffectobj.transform.localScale = new Vector3 (1f, 1f, 1f);
		CosplayBoxEffect cosplayBoxEffect = boxEffectobj.GetComponent<CosplayBoxEffect>();

		cosplayBoxEffect.SetCosplayBase(cosplayBase);
		cosplayBoxEffect.SetLevel(before , after);
		cosplayBoxEffect.IsViewTrans(false);
		cosplayBoxEffect.Draw(CosplayBoxEffect.Tab.Alone , false);
		// Rarity picks the sound effect and the generic voice. N uses a shorter 0.8 s delay, and a
		// rarity without a case here plays neither.
		switch ((CosplayBase.Rare)cosplayBase.rare) {
		case CosplayBase.Rare.SSR :
			SEPlay("GachaSR");
			VoiceDelayedPlay("say_hit_super_rarity", 1f);
			break;
		case CosplayBase.Rare.SR :
			SEPlay("GachaSR");
			VoiceDelayedPlay("say_hit_more_rarity", 1f);
			break;
		case CosplayBase.Rare.R :
			SEPlay("GachaR");
			VoiceDelayedPlay("say_hit_rarity", 1f);
			break;
		case CosplayBase.Rare.N :
			SEPlay("GachaN");
			VoiceDelayedPlay("say_hit_normal", 0.8f);
			break;
		}

		GameObject cosplayBoxView;
		GameObject cosplayBoxExplainView;

		// The level shown in the text is capped at the card's maximum. With a maximum of 50 and
		// after of 52, the message says 50.
		int afterLv = after;
		if (afterLv > cosplayBase.GetMaxLevel()) {
			afterLv = cosplayBase.GetMaxLevel();
		}

		// A first acquisition uses the TitleGet and ExplainGet objects. A level-up uses TitleLvUp
		// and ExplainCosplay with the capped level.
		if (before == 0) {
			cosplayBoxView = viewObj.transform.FindChild("TitleGet").gameObject;
			cosplayBoxExplainView = viewObj.transform.FindChild("ExplainGet").gameObject;
			cosplayBoxExplainView.GetComponent<UILabel>().text = L10n.Format("{0}をゲットしたゾ！", cosplayBase.name);
		} else {
			cosplayBoxView = viewObj.transform.FindChild("TitleLvUp").gameObject;
			cosplayBoxExplainView = viewObj.transform.FindChild("ExplainCosplay").gameObject;
			cosplayBoxExplainView.GetComponent<UILabel>().text = L10n.Format("{0}が{1}にレベルアップ！",cosplayBase.name,afterLv);
		}
		cosplayBoxView.SetActive(true);
		cosplayBoxExplainView.SetActive(true);
	}
	/// <summary>
	/// Fills the panel shared by bag, gold ball, medal and generic item prizes from the item_type
	/// row matching item_id. Each of these prizes plays the normal-rarity sound and voice
	/// regardless of the item.
	/// </summary>
	private void ViewResultOther (Dictionary<string, object> tmpResult) {
		List<Dictionary<string, string>> orgDataItem =  GameData.masterData.GetList("item_type");
		var item = (ItemType)orgDataItem.Find(d => d["item_id"] == tmpResult["item_id"].ToString());

		SEPlay("GachaN");
		VoiceDelayedPlay("say_hit_normal", 0.8f);

		// エレメントへ値を設定
		var viewObj = transform.FindChild("BG/KindOther").gameObject;		
		UISprite k1 = viewObj.transform.FindChild("ItemIcon").GetComponent<UISprite>();
		k1.spriteName = item.sprite_name("l");
		UILabel k2 = viewObj.transform.FindChild("ItemName").GetComponent<UILabel>();
		k2.text = item.name;
		UILabel k3 = viewObj.transform.FindChild("Flame/Label").GetComponent<UILabel>();
		// Quantity and unit are joined with no separator, so item_num 3 shows as 3 followed
		// directly by the row's unit.
		k3.text = string.Format("{0}{1}",tmpResult["item_num"].ToString(),item.unit);
		UILabel k4 = viewObj.transform.FindChild("Label").GetComponent<UILabel>();
		k4.text = L10n.Get("みさえテンションを上げてまたチャレンジしよう！");

	}

	/// <summary>
	/// Resolves the adult_effect master row, plays a rarity sound plus a generic and a character
	/// voice, and then lays out the effect values. There are three layouts: first get, a level that
	/// LimitAdultCheck flags, or a normal before-to-after power-up.
	/// </summary>
	private void ViewResultAdult (Dictionary<string, object> tmpResult) {
		var gachaBoxPrize = (GachaBoxPrize)Util.ConvertDictionaryObjectToString(tmpResult);
        int adultId = gachaBoxPrize.GetConvertId();
		int itemId = ItemType.convertAdultSubIdFromItemId(gachaBoxPrize.item_id);
		int before = tmpResult["before"].ToInt();
		int after = tmpResult["after"].ToInt();
		List<Dictionary<string, string>> orgDataEffect =  GameData.masterData.GetList("adult_effect");
		// Both the converted adult id and the sub id derived from item_id must match, and Find
		// returns the first row that does.
		AdultEffect adultEffect = (AdultEffect) orgDataEffect.Find(d => d["adult_id"].ToInt() == adultId && d["item_id"].ToInt() == itemId);

		switch ((AdultEffect.Rare)adultEffect.rare) {
		case AdultEffect.Rare.SSR :
			SEPlay("GachaSR");
			VoiceDelayedPlay("say_hit_super_rarity", 1f);
			break;
		case AdultEffect.Rare.SR :
			SEPlay("GachaSR");
			VoiceDelayedPlay("say_hit_more_rarity", 1f);
			break;
		case AdultEffect.Rare.R :
			SEPlay("GachaR");
			VoiceDelayedPlay("say_hit_rarity", 1f);
			break;
		case AdultEffect.Rare.N :
			SEPlay("GachaN");
			VoiceDelayedPlay("say_hit_normal", 0.8f);
			break;
		}
		// Requested right after the generic rarity voice, with the same delay for each rarity, so
		// both voices are queued for the same draw.
		this.AdultGachaVoicePlay (adultEffect.rare, adultEffect.adult_id);

		GameObject viewObj = transform.FindChild("BG/KindAdult").gameObject;
		UILabel viewSkillName = viewObj.transform.FindChild("SkillName").GetComponent<UILabel>();
		UILabel viewEffectText = viewObj.transform.FindChild("EffectTab/BodyAlone/LabelEffectExplain").GetComponent<UILabel>();
		UILabel viewLabelChild = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect/LabelChild/IconTime/Label").GetComponent<UILabel>();
		viewSkillName.text = adultEffect.item_name;
		viewEffectText.text = adultEffect.effect_text;
		viewLabelChild.text = L10n.Get("じぞく力");

		UISprite uiSprite = viewObj.transform.FindChild("IconSkill/Chara").GetComponent<UISprite>();
		uiSprite.spriteName = adultEffect.iconChara;
		UISpriteData sprite = uiSprite.GetAtlasSprite ();
		// The character sprite is resized to the atlas sprite's own width and height, so the
		// widget takes each icon's native size.
		uiSprite.SetDimensions (sprite.width, sprite.height);
		uiSprite.gameObject.SetActive (true);

		UISprite rareSprite = viewObj.transform.FindChild("IconSkill/CharaRare").GetComponent<UISprite>();
		rareSprite.spriteName = adultEffect.imgRare;
		rareSprite.gameObject.SetActive (true);

		var effectObj = viewObj.transform.FindChild("IconSkill").gameObject;
		AtlasChangeAduleEffect.Draw(effectObj, adultEffect, AtlasChangeAduleEffect.TYPE.Enable);

		UILabel viewBeforeText = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect/EffectParent/Before").GetComponent<UILabel>();
		UILabel viewAfterText = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect/EffectParent/After").GetComponent<UILabel>();
		GameObject viewArrowObj = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect/EffectParent/Arrow").gameObject;
		
		// Set by the branches that register the Effect panel with ViewReplaceList. The
		// LimitAdultCheck branch leaves it false, so neither Effect nor EffectMax is registered
		// there.
		bool useReplace = false;
		ViewReplaceList viewReplaceList = viewObj.transform.FindChild("EffectTab").GetComponent<ViewReplaceList>();
		// Refresh runs before any AddReplaceList call below.
		viewReplaceList.Refresh ();

		GameObject cosplayBoxView;
		GameObject cosplayBoxExplainView;
		GameObject viewAllObj = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect").gameObject;
		GameObject labelChildObject = viewAllObj.transform.FindChild("LabelChild/IconTime").gameObject;

		// First get: there is no previous value, so the before/after pair and arrow are hidden.
		// Only the value at the new level is shown, with LabelChild recentered after its text is
		// set.
		if (before == 0) {
			// GET!
			cosplayBoxView = viewObj.transform.FindChild("TitleGet").gameObject;
			cosplayBoxExplainView = viewObj.transform.FindChild("ExplainGet").gameObject;
			cosplayBoxExplainView.GetComponent<UILabel>().text = L10n.Format("{0}をゲットしたゾ！", adultEffect.item_name);
			viewBeforeText.gameObject.SetActive(false);
			viewAfterText.gameObject.SetActive(false);
			viewArrowObj.SetActive(false);

			labelChildObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
			var labelScore = viewAllObj.transform.FindChild("LabelChild/IconTime/Label/LabelScore").GetComponent<UILabel> ();
			labelScore.text = adultEffect.GetAdultTimeValue(after);
			viewAllObj.transform.FindChild ("LabelChild").GetComponent<CenteringText> ().Refresh ();
			viewReplaceList.AddReplaceList (new List<GameObject> (){
				viewObj.transform.FindChild("EffectTab/BodyAlone/Effect").gameObject
			});
			useReplace = true;
		} else {
			// パワーアップ！
			cosplayBoxView = viewObj.transform.FindChild("TitleLvUp").gameObject;
			cosplayBoxExplainView = viewObj.transform.FindChild("ExplainAdult").gameObject;
			cosplayBoxExplainView.GetComponent<UILabel>().text = L10n.Format("{0}がパワーアップ！", adultEffect.item_name);

			GameObject beforeAfterParent = viewObj.transform.FindChild("EffectTab/BodyAlone/Effect").gameObject;
			GameObject viewEffectObj = beforeAfterParent.transform.FindChild("EffectParent").gameObject;

            // When LimitAdultCheck is true for the new level, the before/after pair is hidden and
            // only the new value is shown, centered.
            if (adultEffect.LimitAdultCheck(after))
            {
                viewEffectObj.SetActive(false);

                //LabelChild を中央にする
                labelChildObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                var labelScore = beforeAfterParent.transform.FindChild("LabelChild/IconTime/Label/LabelScore").GetComponent<UILabel>();
                // The label color is white and the text carries an NGUI color tag, so the tag's
                // color is what appears.
                labelScore.color = Color.white;
                labelScore.text = "[e46400]" + adultEffect.GetAdultTimeValue(after);
                beforeAfterParent.transform.FindChild("LabelChild").GetComponent<CenteringText>().Refresh();
            }
            else
            {
                viewBeforeText.text = adultEffect.GetAdultTimeValue(before);
                viewAfterText.text = adultEffect.GetAdultTimeValue(after);
                // Centers the before-arrow-after row against a fixed width of 164. With before
                // printed 100 wide and after 80 wide, the row is 240 wide, EffectParent sits at x
                // 130, and the parent shifts to x -38, y -24.
                Vector2 iconTimeSize = new Vector2(164.0f, 0f);
                Vector2 viewEffectSize = new Vector2(viewBeforeText.printedSize.x + 60.0f + viewAfterText.printedSize.x, 0.0f);
                viewEffectObj.transform.localPosition = new Vector3(viewBeforeText.printedSize.x + 30.0f, 0f, 0f);
                beforeAfterParent.transform.localPosition = new Vector3((viewEffectSize.x - iconTimeSize.x) / 2f * -1f, -24f, 0f);

                viewReplaceList.AddReplaceList(new List<GameObject>() {
				    viewObj.transform.FindChild("EffectTab/BodyAlone/Effect").gameObject
			    });
                useReplace = true;
            }
		}

		
		// The New badge depends only on the master row's IsNew, not on before.
		if(adultEffect.IsNew()){
			GameObject AdultIcon = viewObj.transform.FindChild ("IconSkill/IconNew").gameObject;
			AdultIcon.SetActive(true);
		}
		
		// EffectMax shows the value at the maximum level. It is added after the Effect panel, and
		// BeginDraw starts the list only once both entries are in.
		if (useReplace) {
			GameObject effectMax = viewObj.transform.FindChild ("EffectTab/EffectMax").gameObject;
			UILabel viewAdultMaxLevelText = effectMax.transform.FindChild("LabelChild/IconTime/MaxLevelText/MaxLevelScore").GetComponent<UILabel>();
			viewAdultMaxLevelText.text = adultEffect.GetAdultTimeValue(adultEffect.GetAdultMaxLevel());

			effectMax.transform.FindChild ("LabelChild").GetComponent<CenteringText> ().Refresh ();
			viewReplaceList.AddReplaceList (new List<GameObject> () {
				effectMax
			});
			viewReplaceList.BeginDraw ();
		}
		
		cosplayBoxView.SetActive(true);
		cosplayBoxExplainView.SetActive(true);
	}

	/// <summary>
	/// Retry is offered only when viewGachaRetry is assigned and returns true for gachaMaster. A
	/// null delegate gives the plain layout with a single close button, plus the detail button for
	/// cosplay results.
	/// </summary>
	private void ViewButton () {
		var buttonCloseObj = transform.FindChild ("BG/ButtonClose").gameObject;
		var buttonClose2Obj = transform.FindChild ("BG/ButtonClose2").gameObject;
		var buttonGachaObj = transform.FindChild ("BG/ButtonGacha").gameObject;
		if (viewGachaRetry != null && viewGachaRetry (gachaMaster)) {
			GameObject goBackground;
			// Bargain silver and gold gachas use Background2 on the retry button, and others use
			// Background. The chosen object also becomes the button's tween target, so press
			// feedback applies to the visible art.
			switch(gachaMaster.GetEnumGachaType()) {
			case GachaMaster.GachaType.BargainSilver:
			case GachaMaster.GachaType.BargainGold:
				goBackground = buttonGachaObj.transform.FindChild ("Background2").gameObject;
				break;
			default:
				goBackground = buttonGachaObj.transform.FindChild ("Background").gameObject;
				break;
			}
			UIButton uiButtons = buttonGachaObj.GetComponent<UIButton> ();
			uiButtons.tweenTarget = goBackground;   // 指定オブジェクトにTweenのターゲットを設定
			goBackground.SetActive (true);
			buttonCloseObj.SetActive (false);
			buttonClose2Obj.SetActive (true);
			buttonGachaObj.SetActive (true);

			UIEventListener.Get(buttonClose2Obj).onClick = Close;
			UIEventListener.Get(buttonGachaObj).onClick = OnClickGachaRetry;

            // Cosplay results spread three buttons at x 300, 0 and -300, keeping each one's y and
            // setting z to 1. Non-cosplay results keep the prefab positions here.
            if (isResultCosplay)
            {
				buttonDetail.SetActive(true);
				buttonGachaObj.transform.localPosition = new Vector3(300f, buttonGachaObj.transform.localPosition.y, 1f);
				buttonClose2Obj.transform.localPosition = new Vector3(0f, buttonClose2Obj.transform.localPosition.y, 1f);
				buttonDetail.transform.localPosition = new Vector3(-300f, buttonDetail.transform.localPosition.y, 1f);
			}
		} else {
			buttonClose2Obj.SetActive (false);
			buttonGachaObj.SetActive (false);
			buttonCloseObj.SetActive (true);
			UIEventListener.Get(buttonCloseObj).onClick = Close;

            // Cosplay places close at x 150 and detail at -200. Otherwise the lone close button is
            // centered at x 0.
            if (isResultCosplay)
            {
				buttonDetail.SetActive(true);
				buttonCloseObj.transform.localPosition = new Vector3(150f, buttonCloseObj.transform.localPosition.y, 1f);
				buttonDetail.transform.localPosition = new Vector3(-200f, buttonDetail.transform.localPosition.y, 1f);
			}
			else {
				buttonCloseObj.transform.localPosition = new Vector3(000f, buttonCloseObj.transform.localPosition.y, 1f);
			}
		}
	}
	
	/// <summary>
	/// Every close through this override, from either close button, fires clickCloseGachaResult
	/// first when it is set.
	/// </summary>
	public override void Close (GameObject go) {
		if (clickCloseGachaResult != null) {
			clickCloseGachaResult ();
		}
		base.Close(go);
	}
	
	public void OnClickGachaRetry(GameObject go) {
		// If CheckGachaTimeOver returns false, the retry is abandoned and this dialog stays open.
		if (!CheckGachaTimeOver(gachaMaster, gameObject)) {
			return;
		}
		// CloseGachaResult is passed as the callback, so when the confirm dialog invokes it, this
		// result dialog closes without firing clickCloseGachaResult.
		OpenDialogGachaConfirm(parentObject, gachaMaster, gachaNum, CloseGachaResult, true);
	}
	
	/// <summary>
	/// Calls base.Close directly, skipping the Close override and its callback.
	/// </summary>
	private void CloseGachaResult() {
		base.Close(this.gameObject);
	}

	/// <summary>
	/// Plays the character's own line for the rarity, with a 0.8 s delay for N and 1 s for the
	/// others. Characters or rarities without a case play nothing here.
	/// </summary>
	private void AdultGachaVoicePlay(int rare, int adult_id) {
		switch ((AdultBase.AdultChara)adult_id) {
		case AdultBase.AdultChara.Hiroshi  :
			switch ((AdultEffect.Rare)rare) {
			case AdultEffect.Rare.SSR :
				VoiceDelayedPlay("hiroshi_cho_grare", 1f);
				break;
			case AdultEffect.Rare.SR :
				VoiceDelayedPlay("hiroshi_grare", 1f);
				break;
			case AdultEffect.Rare.R :
				VoiceDelayedPlay("hiroshi_rare", 1f);
				break;
			case AdultEffect.Rare.N :
				VoiceDelayedPlay("hiroshi_normal", 0.8f);
				break;
			}
			break;
		case AdultBase.AdultChara.Misae :
			switch ((AdultEffect.Rare)rare) {
			case AdultEffect.Rare.SSR :
				VoiceDelayedPlay("misae_cho_grare", 1f);
				break;
			case AdultEffect.Rare.SR :
				VoiceDelayedPlay("misae_grare", 1f);
				break;
			case AdultEffect.Rare.R :
				VoiceDelayedPlay("misae_rare", 1f);
				break;
			case AdultEffect.Rare.N :
				VoiceDelayedPlay("misae_normal", 0.8f);
				break;
			}
			break;
		case AdultBase.AdultChara.ActionK :
			switch ((AdultEffect.Rare)rare) {
			case AdultEffect.Rare.SSR :
				VoiceDelayedPlay("kamen_cho_grare", 1f);
				break;
			case AdultEffect.Rare.SR :
				VoiceDelayedPlay("kamen_grare", 1f);
				break;
			case AdultEffect.Rare.R :
				VoiceDelayedPlay("kamen_rare", 1f);
				break;
			case AdultEffect.Rare.N :
				VoiceDelayedPlay("kamen_normal", 0.8f);
				break;
			}
			break;
		}
	}
	
}
