/*
 * Drives a battle loading screen. Start finds the progress slider and digit sprites, shows the
 * waiting panel, and fills the cosplay and supporter windows with up to three battle effect slots
 * each, using master and user data. Other code reports progress through SetSliderValue, which
 * swaps the waiting panel for the progress panel on the first positive value. Each frame, Update
 * redraws the percentage digits and fades the three window sprites in after a frame countdown. It
 * deactivates the object once progress reaches 1 after the minimum time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleLoading : MonoBehaviour {
	/// <summary>
	/// Alpha added per frame once the fade starts; at 0.1 the windows reach full opacity after ten
	/// frames.
	/// </summary>
	public float viewSpeed = 0.1f;
	/// <summary>
	/// Frames Update waits before starting the fade, decremented once per frame.
	/// </summary>
	public int viewCounter = 100;
	public UILabel cosplaySkillLabel;
	public Transform charaBox;
	public UISprite cosplayIcon;
	public UILabel supporterSkillLabel;
	public UISprite supporterIcon;
	public GameObject supporterWindow;

	public GameObject loading;
	public GameObject waitLoading;
	
	private UISlider slider;
	private UISprite loadNum1;
	private UISprite loadNum10;
	private UISprite loadNum100;
	
	/// <summary>
	/// Seconds, compared against Time.time, before the screen may hide itself.
	/// </summary>
	private const float MIN_LOAD_TIME = 3f;
	private bool viewEffectFlg;
	
	/// <summary>
	/// Current fade alpha, written to the three window sprites in Drow; it stays 0 until the
	/// countdown ends.
	/// </summary>
	private float SpriteAlpha;
	public UISprite charaBoxSprites;
	public UISprite cosWindowSprites;
	public UISprite supWindowSprites;

	private List<Dictionary<string,string>> dictCosplayEffect = new List<Dictionary<string, string>>();
	/// <summary>
	/// Keys 1 to 3 stand for the supporter's effect4, effect5 and effect6 columns; filled together
	/// with listEffectViewBattle in SetSupporter.
	/// </summary>
	private Dictionary<int, EffectBase> listEffectBaseBattle = new Dictionary<int, EffectBase>();
	private Dictionary<int, List<EffectView>> listEffectViewBattle = new Dictionary<int, List<EffectView>>();

	public bool loadingView{get; private set;}

	/// <summary>
	/// slider is assigned in Start, so this must not run before Start. The activeSelf check makes
	/// the panel swap happen only once, on the first value above zero.
	/// </summary>
	public void SetSliderValue(float value){
		slider.value = value;
		if(value > 0f && waitLoading.activeSelf){
			waitLoading.SetActive(false);
			loading.SetActive(true);
		}
	}

	void Awake()
	{
		// Localized text goes onto labels found by child path; Start then hides the skill labels
		// until the effect setup decides whether to show them.
		UILabel waitLabel = this.transform.FindChild("WaitLabel").GetComponent<UILabel>();
		UILabel cosplaySkillLabel = this.transform.FindChild("CosplayWindow/Label").GetComponent<UILabel>();
		UILabel supporterSkillLabel = this.transform.FindChild("SupporterWindow/WordLabel").GetComponent<UILabel>();
		
		waitLabel.text = L10n.Get("ほかのランナーがOKするまでまってね！");
		cosplaySkillLabel.text = L10n.Get("みんなでランのスキルを持ってないゾ");
		supporterSkillLabel.text = L10n.Get("みんなでランのスキルを持ってないゾ");
	}

	void Start () {
		slider = loading.transform.Find("SliderView").GetComponent<UISlider>();
		loadNum1 = loading.transform.Find("Sprite1").GetComponent<UISprite>();
		loadNum10 = loading.transform.Find("Sprite10").GetComponent<UISprite>();
		loadNum100 = loading.transform.Find("Sprite100").GetComponent<UISprite>();
		
		this.cosplaySkillLabel.gameObject.SetActive(false);
		this.supporterSkillLabel.gameObject.SetActive(false);
		
		loading.SetActive(false);
		waitLoading.SetActive(true);

		Color alpha = new Color(1f,1f,1f,0f);
		charaBoxSprites.color = alpha;
		cosWindowSprites.color = alpha;
		supWindowSprites.color = alpha;

		
		// Zero keeps the waiting panel visible and draws the digits as 0.
		SetSliderValue(0);

		SetCosplay();
		SetSupporter();

		loadingView = true;
	}
	
	private void SetCosplay()
	{
		int cosplayID = GameData.userData.GetInt(Api.Key.EquipCardID);

		// Master rows hold strings, so the card id is compared through ToString.
		dictCosplayEffect = GameData.masterData.GetList("cosplay_effect").FindAll(d => d["card_id"] == cosplayID.ToString());

		List<Dictionary<string, string>> listEffecBaseMaster = GameData.masterData.GetList("effect_base");
		Dictionary<int,EffectBase> listEffectBaseCosplay = new Dictionary<int, EffectBase>();
		foreach (CosplayEffect ce in dictCosplayEffect){
			// Rows with effect id 0 carry no effect and are skipped. Only rows reporting a battle
			// effect are kept, keyed by row id, so a repeated id overwrites the earlier entry.
			if(int.Parse(ce.effect_id.ToString()) == 0) continue;

			EffectBase effnect = (EffectBase)listEffecBaseMaster.Find(d => d["effect_id"] == ce.effect_id.ToString());

			if(ce.isBattleEffect()){
				listEffectBaseCosplay[ce.id] = effnect;
			}
		}

		
		List<EffectView> listEffectView = new List<EffectView>();
		
		// Each view of each effect base takes the next slot, up to three. For example, two bases
		// with two views each fill slots 1 to 3 and drop the fourth view. The break leaves only
		// the inner loop, but every later base breaks at once.
		int slotNo = 1;
		foreach (KeyValuePair<int, EffectBase> effectBase in listEffectBaseCosplay) {
			listEffectView = effectBase.Value.GetListEffectView();
			foreach(EffectView effectView in listEffectView){
				if(slotNo > 3) break;
				GameObject parentEffect = GameObject.Find(string.Format("CosplayWindow/Effect{0}",slotNo));
				BattleEffectViewSetting(parentEffect,effectView,effectBase.Value);
				slotNo ++;
			}
		}

		// slotNo still at 1 means no view was placed, so the label saying there is no skill is
		// shown.
		if(slotNo == 1)
		{
			cosplaySkillLabel.gameObject.SetActive(true);
		}
		
		// Slots after the last used one are hidden; with slotNo 2 this hides Effect2 and Effect3.
		for(var i = slotNo; i < 4 ; i++){
			GameObject parentEffect = GameObject.Find(string.Format("CosplayWindow/Effect{0}",i));
			parentEffect.SetActive(false);
		}
		
		AtlasChangeCosplay.DrawCosplayId(cosplayIcon.gameObject, cosplayID, AtlasChangeCosplay.TYPE.Icon);

		
		CosplayBase cosplayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(s => int.Parse(s["card_id"]) == cosplayID);

		GameObject icon = charaBox.Find("chara").gameObject;
		UISprite rank = charaBox.Find("rank").GetComponent<UISprite>();
		UILabel label = charaBox.Find("name").GetComponent<UILabel>();
		
		AtlasChangeCosplay.DrawCosplayId(icon, cosplayID, AtlasChangeCosplay.TYPE.Enable);
		rank.spriteName = cosplayBase.imgRare;
		label.text = string.Format ("{0}\n{1}", cosplayBase.name1, cosplayBase.name2);
		
		Dictionary<string, object> dictCosplayLevel = GameData.userData.GetListValue(Api.Key.Card, "id", cosplayBase.card_id.ToString());
		
		GameObject levelObj = charaBox.transform.FindChild("LevelBG").gameObject;
		GameObject level1 = levelObj.transform.FindChild("Level1").gameObject;
		GameObject level10 = levelObj.transform.FindChild("Level10").gameObject;
		
		// Level digits: lv 12 puts 1 in the tens sprite and 2 in the ones sprite; lv 7 hides the
		// tens sprite and shows 7. With no card record the level objects are left untouched.
		if(dictCosplayLevel!=null)
		{
			level10.SetActive(false);
			if(int.Parse(dictCosplayLevel["lv"].ToString()) >= 10){
				level10.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}",dictCosplayLevel["lv"].ToString().Substring(0,1)); 
				level1.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}",dictCosplayLevel["lv"].ToString().Substring(1,1));
				level10.SetActive(true);
			}else{
				level1.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}",dictCosplayLevel["lv"].ToString());
			}
			level1.SetActive(true);
			levelObj.SetActive(true);
		}
	}

	private void SetSupporter(){

		int supporterID = GameData.userData.GetInt(Api.Key.EquipCharacterID);

		// IDs below 1000 hide the whole supporter window and skip the effect setup.
		if(supporterID < 1000){
			supporterWindow.SetActive(false);return;
		}
		
		SupporterEffect supporterEffect = (SupporterEffect)GameData.masterData.GetList("supporter_effect").Find(e => int.Parse(e["character_id"]) == supporterID);
		List<Dictionary<string, string>> listEffecBaseMaster = GameData.masterData.GetList ("effect_base");

		AtlasChangeSupporter.DrawSupporterId(supporterIcon.gameObject, supporterID, AtlasChangeSupporter.TYPE.Icon);


		// Each of effect4 to effect6 above zero stores its effect base and views under keys 1 to
		// 3. A zero hides the matching slot, and only an empty effect4 shows the no-skill label.
		if((int)supporterEffect.effect4 > 0){
			int effect_id = (int)supporterEffect.effect4;
			listEffectBaseBattle[1] = (EffectBase)listEffecBaseMaster.Find(d => d["effect_id"] == effect_id.ToString());
			listEffectViewBattle[1] = listEffectBaseBattle[1].GetListEffectView();
		}else{
			GameObject parentEffect = GameObject.Find("SupporterWindow/Effect1");
			parentEffect.SetActive(false);
			this.supporterSkillLabel.gameObject.SetActive(true);
		}

		if((int)supporterEffect.effect5 > 0){
			int effect_id = (int)supporterEffect.effect5;
			listEffectBaseBattle[2] = (EffectBase)listEffecBaseMaster.Find(d => d["effect_id"] == effect_id.ToString());
			listEffectViewBattle[2] = listEffectBaseBattle[2].GetListEffectView();
		}else{
			GameObject parentEffect = GameObject.Find("SupporterWindow/Effect2");
			parentEffect.SetActive(false);
		}
		if((int)supporterEffect.effect6 > 0){
			int effect_id = (int)supporterEffect.effect6;
			listEffectBaseBattle[3] = (EffectBase)listEffecBaseMaster.Find(d => d["effect_id"] == effect_id.ToString());
			listEffectViewBattle[3] = listEffectBaseBattle[3].GetListEffectView();
		}else{
			GameObject parentEffect = GameObject.Find("SupporterWindow/Effect3");
			parentEffect.SetActive(false);
		}

		// Views fill slots 1 to 3 in enumeration order, as in SetCosplay. transform.Find also
		// reaches inactive children, so a slot hidden above can be shown again here.
		int slotNo = 1;
		foreach (KeyValuePair<int, List<EffectView>> effect in listEffectViewBattle) {
			foreach(EffectView effectView in effect.Value){
				if(slotNo > 3) break;
				GameObject parentEffect = this.transform.Find(string.Format("SupporterWindow/Effect{0}",slotNo)).gameObject;
				parentEffect.SetActive(true);
				// The effect base is looked up by the dictionary key being enumerated.
				BattleEffectViewSetting(parentEffect,effectView,listEffectBaseBattle[effect.Key]);
				slotNo ++;
			}
		}
		for(var i = slotNo; i < 4 ; i++){
			this.transform.Find(string.Format("SupporterWindow/Effect{0}",i)).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills one slot: the background sprite comes from the effect category, the TextFull label
	/// from comment2, and the Image sprite from the battle category.
	/// </summary>
	private void BattleEffectViewSetting(GameObject parentEffect,EffectView effectView,EffectBase effectBase){
		UISprite effectBG = parentEffect.GetComponent<UISprite>();
		effectBG.spriteName = effectView.CategorySpriteName();

		GameObject text = parentEffect.transform.FindChild("TextFull").gameObject;
		UILabel label = text.GetComponent<UILabel>();
		label.GetComponent<UILabel>().text = effectView.comment2;

		GameObject image = parentEffect.transform.FindChild("Image").gameObject;
		UISprite img = image.GetComponent<UISprite>();
		img.spriteName = effectView.BattleCategoryImageSpriteName();
	}

	void Update () {
		Drow();
		
		// The whole screen is deactivated once progress is complete and more than MIN_LOAD_TIME
		// seconds have passed since the game started.
		if(Time.time > MIN_LOAD_TIME && slider.value >= 1f){
			this.gameObject.SetActive(false);
		}

		//演出の開始カウントダウン
		if(this.viewCounter <= 0){
			viewEffectFlg = true;
		}else{
			this.viewCounter --;
		}
		//カウントダウン終了後fourde演出
		if(viewEffectFlg){
			// Drow runs before this step, so each new alpha shows on the following frame.
			SpriteAlpha += viewSpeed;
			if(SpriteAlpha > 1f){
				SpriteAlpha = 1f;
			}
		}
	}
	
	private void Drow(){
		// Progress becomes a 0 to 100 integer padded to three digits. For example, 0.425 gives 42
		// and "042", so the hundreds sprite is "None", tens "score_num_4" and ones "score_num_2";
		// 1.0 gives "100".
		int val = Mathf.FloorToInt(slider.value * 100);
		string str = val.ToString("D3");
		
		if(val < 100){
			loadNum100.spriteName = "None";
		}else{
			loadNum100.alpha = 1;
			loadNum100.spriteName = string.Format("score_num_{0}",str.Substring(0,1));
		}
		
		if(val < 10){
			loadNum10.spriteName = "None";
		}else{
			loadNum10.alpha = 1;
			loadNum10.spriteName = string.Format("score_num_{0}",str.Substring(1,1));
		}
		// The ones digit is always drawn, so zero progress reads 0.
		loadNum1.spriteName = string.Format("score_num_{0}",str.Substring(2,1));

		//遅く表示させる
		Color ColorWk = new Color(1f,1f,1f,SpriteAlpha);
		charaBoxSprites.color = ColorWk;
		cosWindowSprites.color = ColorWk;
		supWindowSprites.color = ColorWk;
	}
}
