/*
 * Shows the skill effects of one costume in two tabbed panels, Alone and Battle. SetCosplayBase
 * gathers the card's cosplay_effect rows and takes the current level from user data. SetLevel and
 * IsViewTrans may then adjust that state before Draw runs. Draw matches each row against
 * effect_base, computes before, after and max values, and fills up to three icon slots per panel
 * through SetEffectView. It then shows a tab through ViewTab, which on its first call caches the
 * tab objects and wires the caution buttons. The caution flags computed in Draw decide whether
 * those buttons open the SkillCaution dialog.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コスプレBOX
/// </summary>
public class CosplayBoxEffect : MonoBehaviour
{
	public enum Tab
	{
		Alone		= 0,		// 単独
		Battle		= 1,		// 対戦
	}

	public GameObject parentObj;							// すきるちゅういぶ使うからあるよ

	private CosplayBase cosplayBase;						// コスプレの元母体

	/// <summary>
	/// Master rows of cosplay_effect for the current card, refilled on every SetCosplayBase call.
	/// </summary>
	private List<Dictionary<string, string>> dictCosplayEffect = new List<Dictionary<string, string>>();

	/// <summary>
	/// Both maps are keyed by the cosplay effect row id. They persist across Draw calls and are
	/// handed to the caution dialog when its button is pressed.
	/// </summary>
	private Dictionary<int, EffectBase> listAloneEffect = new Dictionary<int, EffectBase>();
	private Dictionary<int, EffectBase> listBattleEffect = new Dictionary<int, EffectBase>();			// スキル数値比較リスト

	private int level = 1;													// コスプレ現在Lv
	/// <summary>
	/// After-level used for the comparison values; it defaults to level + 1.
	/// </summary>
	private int levelAfter = 1;												// (計算用だからただの数字)
	private bool isSetLevel = false;										// レベル設定したかい

	private bool isViewTrans = true;										// ラベル「転移後」を表示するかの判定
	private bool isSkillCoution = false;									// スキルなめんなよ優先表示
	/// <summary>
	/// Once true these stay true, because Draw re-checks them only while they are false.
	/// </summary>
	private bool isSkillCoutionAlone = false;
	private bool isSkillCoutionBattle = false;

	private Vector3 beforeObjDefaultPosition = new Vector3(475, -2, 1);		//スキル更新前のベースポジション
	private Vector3 afterObjDefaultPosition = new Vector3(620, -2, 1);		//スキル更新後のベースポジション

	protected Tab tabNo;													// どっちかの状態を保持するやーつ
	private bool isSetTabStatus = false;

	private GameObject tabAlone;
	private GameObject tabBattle;
	private GameObject tabAloneOn;
	private GameObject tabBattleOn;
	private GameObject bodyAlone;
	private GameObject bodyBattle;

	// _+_ タブを表示するのかしないのかよ _+_
	private bool isTabAlone = true;
	/// <summary>
	/// Read once, when the component is created; if it is false, only the Alone tab is shown,
	/// centred.
	/// </summary>
	private bool isTabBattle = GameData.battle_enable;

	void Awake()
	{
		UILabel tLabel = this.transform.FindChild("EffectTab/BodyBattle/NoEffectText").GetComponent<UILabel>();
		// Sets the localized text for the Battle panel's empty-state label before any drawing
		// happens.
		tLabel.text = L10n.Get("みんなでランのスキルを持ってないゾ");
	}


	public void SetCosplayBase(CosplayBase cb)
	{
		this.cosplayBase = cb;

		// Matches rows by comparing card_id as strings.
		dictCosplayEffect = GameData.masterData.GetList("cosplay_effect").FindAll(
			delegate(Dictionary<string, string> d) {
			return (d["card_id"] == cosplayBase.card_id.ToString());
			}
		);

		// A card that is not owned gets level 0. An owned lv 4 card gets level 4 and levelAfter 5;
		// an unowned card gets 0 and 1.
		var userData = GameData.userData.GetListValue(Api.Key.Card, "id", cb.card_id.ToString());
		if(userData == null || userData == null)
		{
			this.level = 0;
		}
		else
		{
			this.level = int.Parse(userData["lv"].ToString());
		}
		this.levelAfter = this.level + 1;
	}

	/// <summary>
	/// どのコスプレのレベルの時のスキル画面表示か
	/// </summary>
	/// <param name="lv"></param>
	/// <param name="lvAfter"></param>
	public void SetLevel(int lv, int lvAfter = 0)
	{
		this.isSetLevel = true;
		this.level = lv;
		// A lvAfter of 0 or less falls back to lv + 1, so SetLevel(3) gives 3 and 4, while
		// SetLevel(3, 6) gives 3 and 6. isSetLevel also makes EffectViewSetting treat an
		// after-level that reaches the max as the max case.
		this.levelAfter = (lvAfter > 0) ? lvAfter : this.level + 1;
	}


	/// <summary>
	/// 転移後のスキルにする
	/// </summary>
	public void IsViewTrans(bool flg)
	{
		// Read by SetEffectView to decide on the LabelTranse label.
		this.isViewTrans = flg;
	}

	/// <summary>
	/// Get Cosplay Id
	/// </summary>
	public int GetCosplayId()
	{
		if (cosplayBase == null) {
			return 1000;
		}
		return cosplayBase.card_id;
	}


	/// <summary>
	/// コスプレスキルを表示する
	/// </summary>
	public void Draw(Tab setTab = Tab.Alone, bool isSkillCoution__ = false)
	{
		if (cosplayBase == null) {
			return;
		}

		// The caution flag must be set here, before ViewTab. Because SetTabStatus caches after its
		// first call, the caution layout follows the first Draw only.
		this.isSkillCoution = isSkillCoution__;

		// エフェクトリスト取得
		List<Dictionary<string, string>> dictEffect = GameData.masterData.GetList("effect_base");

		// Cosplay Effect 用
		Dictionary<int, Dictionary<string, string>> listCalcEffect = new Dictionary<int, Dictionary<string, string>>();

		foreach (CosplayEffect ce in dictCosplayEffect) {

			// スキルがないときはスルー
			if (int.Parse(ce.effect_id.ToString()) == 0) {
				// An effect_id of 0 marks a row with no skill, so the row adds nothing to either
				// panel.
				continue;
			}

			// Cosplay Effect Base
			EffectBase eb = (EffectBase)dictEffect.Find(delegate(Dictionary<string, string> d) {
				return d["effect_id"] == ce.effect_id.ToString();
			});

			// Dictionary
			// 発動系統の判定
			if (ce.isBattleEffect()) {
				listBattleEffect[ce.id] = eb;			// スキル内容詳細(アイコン)
				// The caution check runs only until the first effect with battle release text is
				// found.
				if(this.isSkillCoution && !this.isSkillCoutionBattle) {
					// まだコーションを表示のフラグがTrueに、またはfalseのままなら判定に入る
					this.isSkillCoutionBattle = this.IsSkillCoution(eb, EffectView.ReleaseTextType.Battle);
				}
			} else {
				listAloneEffect[ce.id] = eb;			// スキル内容詳細(アイコン)
				if (this.isSkillCoution && !this.isSkillCoutionAlone) {
					// まだコーションを表示のフラグがTrueに、またはfalseのままなら判定に入る
					this.isSkillCoutionAlone = this.IsSkillCoution(eb, EffectView.ReleaseTextType.Alone);
				}
			}

			Dictionary<string, string> dictCalc = new Dictionary<string, string>();
			// All three values are stored as strings. For example, level 4, levelAfter 5 and max
			// 10 store the effect at each of those levels. EffectViewSetting later compares these
			// strings directly.
			dictCalc.Add("before", ce.CalcCosplayEffect(this.level).ToString());	// スキル内容詳細
			dictCalc.Add("after", ce.CalcCosplayEffect(this.levelAfter).ToString());// スキル内容詳細(合成後)
			dictCalc.Add("max", ce.CalcCosplayEffect(cosplayBase.GetMaxLevel()).ToString());				// スキル内容詳細(最大)

			dictCalc.Add("unit", eb.unit);
			// Keyed by the same ce.id as the panel maps, so SetEffectView can find the values for
			// each entry.
			listCalcEffect[ce.id] = dictCalc;
		}

		// alone training : This order is not change.
		if (this.isSkillCoution)
		{
			// Caution mode activates the Bace2 base, otherwise Bace; neither is deactivated here.
			this.transform.FindChild("EffectTab/Bace2").gameObject.SetActive(true);
		}
		else
		{
			this.transform.FindChild("EffectTab/Bace").gameObject.SetActive(true);
		}
		// Both panels are filled every time; ViewTab below only decides which one is visible.
		SetEffectView(this.transform.FindChild("EffectTab/BodyAlone").gameObject, listAloneEffect, listCalcEffect);
		SetEffectView(this.transform.FindChild("EffectTab/BodyBattle").gameObject, listBattleEffect, listCalcEffect);

		tabNo = setTab;
		ViewTab(tabNo);
	}


	// コスプレコーション表示有効化
	private bool IsSkillCoution(EffectBase effectBase, EffectView.ReleaseTextType releaseTextType)
	{
		// Returns true as soon as any view of the effect has release text of the given type.
		List<EffectView> listEffectView = effectBase.GetListEffectView();
		foreach (EffectView effectView in listEffectView) {
			if (effectView.IsReleaseText(releaseTextType)) {
				return true;
			}
		}
		return false;
	}


	private void SetEffectView(GameObject parentEffect, Dictionary<int, EffectBase> listCosplayEffect, Dictionary<int, Dictionary<string, string>> listCalcEffect)
	{
		// 設定する項目
		List<EffectView> listEffectView = new List<EffectView>();

		// 有効スキルの個数
		int no = 1;

		// 銀のロケットフラグ
		bool silverRocketFlg = false;

		// cosplayにあるスキルの数だけ繰り返す
		foreach (KeyValuePair<int, EffectBase> cosplayEffect in listCosplayEffect) {

			listEffectView = cosplayEffect.Value.GetListEffectView();
			foreach (EffectView ev in listEffectView) {
				// アイコンは３つ以降はリジェクトする
				if (no > 3) {
					break;
				}
				GameObject g = parentEffect.transform.FindChild(string.Format("{0}{1}", "Effect", no)).gameObject;

				// viwe setting
				if (parentEffect.name.Equals("BodyBattle", StringComparison.Ordinal)) {
					BattleEffectViewSetting(g, ev, cosplayEffect.Value, listCalcEffect[cosplayEffect.Key]);
				} else {
					EffectViewSetting(g, ev, listCalcEffect[cosplayEffect.Key]);
				}

				no++;
			}

			//銀のロケットのコスプレ処理
			if (cosplayEffect.Value.effect_id == EffectBase.Type.Starting_Rocket)
			{
				silverRocketFlg = true;
			}
		}

		// battle training.
		if (parentEffect.name.Equals("BodyBattle", StringComparison.Ordinal)) {
			GameObject objNoEffectText = parentEffect.transform.FindChild("NoEffectText").gameObject;
			// The empty-state label is shown only when no slot was filled and the label was not
			// already active; in every other case it is hidden.
			if (no == 1 && !objNoEffectText.activeSelf) {
				objNoEffectText.SetActive(true);
			} else {
				objNoEffectText.SetActive(false);
			}
		}

		//銀のロケットのコスプレ処理
		if (isViewTrans) {
			silverRocketFlg = true;
			//転移後ラベルの表示
			if (GameData.userData.GetInt(Api.Key.Mutated) > 0 && silverRocketFlg) {
				parentEffect.transform.FindChild("LabelTranse").gameObject.SetActive(true);
			}

		}
	}


	private void EffectViewSetting(GameObject parentEffect, EffectView effectView, Dictionary<string, string> calcEffectParam)
	{
		GameObject objEffectBg = parentEffect.transform.FindChild("BgType1").gameObject;				// item bg
		GameObject objEffectImg = parentEffect.transform.FindChild("Image").gameObject;					// item img
		GameObject objBefore = parentEffect.transform.FindChild("Before").gameObject;					// before info
		GameObject objArrow = parentEffect.transform.FindChild("Arrow").gameObject;						// arrow info
		GameObject objAfter = parentEffect.transform.FindChild("After").gameObject;						// after info

		// Marks the cases where a separate max-level line should also be shown.
		bool maxFlg = false;
		//config保存
		ViewReplaceList vrl = parentEffect.GetComponent<ViewReplaceList>();
		// Each AddReplaceList call below registers a group of objects, and BeginDraw is called
		// last, once every group is in.
		vrl.Refresh();

		//初期化
		objBefore.SetActive(false);
		objArrow.SetActive(false);
		objAfter.SetActive(false);
		objBefore.transform.localPosition = beforeObjDefaultPosition;
		objAfter.transform.localPosition  = afterObjDefaultPosition;

		GameObject objText;
		if (effectView.IsViewParameter()) {

			objText = parentEffect.transform.FindChild("Text").gameObject;										// effect info

			//コスプレが最大Lvだと比較文章はレベルアップしないの
			if ((level >= cosplayBase.GetMaxLevel()) || (isSetLevel && levelAfter >= cosplayBase.GetMaxLevel())) {

				//beforeObjを中央表示する
				UILabel com = objBefore.GetComponent<UILabel>();
				com.color = Color.white;
				com.text = string.Format("{0}{1}{2}", "[e46400]", float.Parse(calcEffectParam["max"]) * effectView.ViewFactor(), calcEffectParam["unit"]);
				objBefore.transform.localPosition = objAfter.transform.localPosition;
				objBefore.SetActive(true);

			} else if (level == 0 || calcEffectParam["before"] == calcEffectParam["after"]) {

				//レベルが０の時は合成後の値
				objBefore.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(calcEffectParam["after"]) * effectView.ViewFactor(), calcEffectParam["unit"]);
				objBefore.transform.localPosition = objAfter.transform.localPosition;
				objBefore.SetActive(true);
				if (calcEffectParam.ContainsKey("max") && calcEffectParam["before"] != calcEffectParam["max"]) {
					maxFlg = true;
					List<GameObject> l_ReplaceList = new List<GameObject>() { objBefore };
					vrl.AddReplaceList(l_ReplaceList);
				}
			} else {
				// The normal case shows before → after with the unit appended to each, for example
				// "5%" and "6%".
				objBefore.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(calcEffectParam["before"]) * effectView.ViewFactor(), calcEffectParam["unit"]);
				objAfter.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(calcEffectParam["after"]) * effectView.ViewFactor(), calcEffectParam["unit"]);
				objBefore.SetActive(true);
				objArrow.SetActive(true);
				objAfter.SetActive(true);
				maxFlg = true;
				List<GameObject> l_ReplaceList = new List<GameObject>() { objBefore, objArrow, objAfter };
				vrl.AddReplaceList(l_ReplaceList);
			}

			// 最大LVの値を表示する
			if (maxFlg && calcEffectParam.ContainsKey("max")) {
				GameObject maxLevelText = parentEffect.transform.FindChild("MaxLevelText").gameObject;
				GameObject maxLevelScore = parentEffect.transform.FindChild("MaxLevelScore").gameObject;

				// 最大LVのスコア値を表示
				maxLevelScore.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(calcEffectParam["max"]) * effectView.ViewFactor(), calcEffectParam["unit"]);

				// 最大LV(さいだい)を表示
				UILabel tLabel = maxLevelText.GetComponent<UILabel>();
				tLabel.text = L10n.Get("さいだい");

				// Reflesh時に見た目を入れ替えるリスト
				List<GameObject> l_ReplaceList = new List<GameObject>() { maxLevelText , maxLevelScore };
				vrl.AddReplaceList(l_ReplaceList);
			}
		} else {
			// Effects without parameters use the wide TextFull label instead of Text.
			objText = parentEffect.transform.FindChild("TextFull").gameObject;
		}

		parentEffect.GetComponent<UISprite>().spriteName = effectView.CategorySpriteName();
		objEffectBg.GetComponent<UISprite>().spriteName = effectView.BgSpriteName();
		objEffectImg.GetComponent<UISprite>().spriteName = effectView.CategoryImageSpriteName();
		objText.GetComponent<UILabel>().text = effectView.comment;

		objEffectBg.SetActive(true);
		objEffectImg.SetActive(true);
		objText.SetActive(true);
		parentEffect.SetActive(true);	//親も最後に表示する

		vrl.BeginDraw();
	}

	private void BattleEffectViewSetting(GameObject parentEffect, EffectView effectView, EffectBase effectBase, Dictionary<string, string> calcEffectParam)
	{
		GameObject objEffectBg = parentEffect.transform.FindChild("BgType1").gameObject;				// item bg
		GameObject objEffectImg = parentEffect.transform.FindChild("Image").gameObject;					// item img
		GameObject objBefore = parentEffect.transform.FindChild("Before").gameObject;					// before info
		GameObject objArrow = parentEffect.transform.FindChild("Arrow").gameObject;						// arrow info
		GameObject objAfter = parentEffect.transform.FindChild("After").gameObject;						// after info

		//イメージ
		objEffectImg.GetComponent<UISprite>().spriteName = effectView.BattleCategoryImageSpriteName();
		// Battle slots always use the skill_bg_type2 background and show comment2 in TextFull,
		// left-aligned at 590 by 26. The before, arrow and after objects are hidden.
		objEffectBg.GetComponent<UISprite>().spriteName = "skill_bg_type2"; 			// 対人スキルの背景を変更

		GameObject objText = parentEffect.transform.FindChild("TextFull").gameObject;
		objText.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
		UIWidget wid = objText.GetComponent<UIWidget>();
		wid.width = 590;
		wid.height = 26;
		objText.GetComponent<UILabel>().text = effectView.comment2; 	// 対戦スキルの説明

		parentEffect.GetComponent<UISprite>().spriteName = effectView.CategorySpriteName();
		objEffectBg.SetActive(true);
		objBefore.SetActive(false);
		objAfter.SetActive(false);
		objArrow.SetActive(false);
		parentEffect.SetActive(true);	//親も最後に表示する
		objEffectImg.SetActive(true);
		objText.SetActive(true);
	}

	/// <summary>
	/// タブ表示の初期化
	/// </summary>
	private void SetTabStatus()
	{
		// Object lookup and button wiring happen only once per component.
		if (isSetTabStatus) {
			return;
		}

		tabAlone = this.transform.FindChild("EffectTab/TabAlone").gameObject;
		tabBattle = this.transform.FindChild("EffectTab/TabBattle").gameObject;
		tabAloneOn = tabAlone.transform.FindChild("On").gameObject;
		tabBattleOn = tabBattle.transform.FindChild("On").gameObject;
		bodyAlone = this.transform.FindChild("EffectTab/BodyAlone").gameObject;
		bodyBattle = this.transform.FindChild("EffectTab/BodyBattle").gameObject;

		isSetTabStatus = true;
		tabAlone.transform.localPosition = new Vector3(-140, 73, 0);
		tabBattle.transform.localPosition = new Vector3(140, 73, 0);

		// Set Skill Caution training
		if (isSkillCoution)
		{
			// no adjustment
			bodyAlone.transform.localPosition = new Vector3(-50, 0, 0);
			GameObject obj1 = bodyAlone.transform.FindChild("ButtonCaution").gameObject;
			if (isSkillCoutionAlone)
			{
				obj1.transform.FindChild("On").gameObject.SetActive(true);
				UIEventListener.Get(obj1).onClick = OnClickSkillCautionAlone;
			}
			else
			{
				obj1.transform.FindChild("Off").gameObject.SetActive(true);
				obj1.GetComponent<ButtonPressController>().enabled = false;
			}
			obj1.SetActive(true);

			// no adjustment
			bodyBattle.transform.localPosition = new Vector3(-50, 0, 0);
			GameObject obj2 = bodyBattle.transform.FindChild("ButtonCaution").gameObject;
			if (isSkillCoutionBattle)
			{
				obj2.transform.FindChild("On").gameObject.SetActive(true);
				UIEventListener.Get(obj2).onClick = OnClickSkillCautionBattle;
			}
			else
			{
				obj2.transform.FindChild("Off").gameObject.SetActive(true);
				obj2.GetComponent<ButtonPressController>().enabled = false;
			}
			obj2.SetActive(true);
		}

		//TabのaddEvent
		UIEventListener.Get(tabAlone).onClick = OnClickTabAlone;
		UIEventListener.Get(tabBattle).onClick = OnClickTabBattle;
	}


	private void SetTabPosition()
	{
		SetTabStatus();

		// Runs on every ViewTab, so tab visibility follows isTabAlone and isTabBattle each time.
		tabAlone.SetActive(false);
		tabBattle.SetActive(false);

		// 両方表示なら
		if (this.isTabAlone && this.isTabBattle)
		{
			tabAlone.transform.localPosition = new Vector3(-140, 73, 0);
			tabBattle.transform.localPosition = new Vector3(140, 73, 0);

			tabAlone.SetActive(true);
			tabBattle.SetActive(true);
		}
		// 単独のみ表示なら
		else
		{
			tabAlone.transform.localPosition = new Vector3(0, 73, 0);
			tabAlone.SetActive(true);
		}

		//TabのaddEvent
		UIEventListener.Get(tabAlone).onClick = OnClickTabAlone;
		UIEventListener.Get(tabBattle).onClick = OnClickTabBattle;
	}


	/// <summary>
	/// タブの表示処理
	/// </summary>
	private void ViewTab(Tab setTabNo)
	{
		SetTabPosition();

		// Any value other than Battle is treated as Alone.
		if (setTabNo == Tab.Battle)
		{
			this.tabAloneOn.SetActive(false);
			this.tabBattleOn.SetActive(true);
			this.bodyAlone.SetActive(false);
			this.bodyBattle.SetActive(true);

			this.tabNo = Tab.Battle;
		}
		else
		{
			this.tabBattleOn.SetActive(false);
			this.tabAloneOn.SetActive(true);
			this.bodyBattle.SetActive(false);
			this.bodyAlone.SetActive(true);

			this.tabNo = Tab.Alone;
		}
	}

	/// <summary>
	/// 単独タブが押された時の処理
	/// </summary>
	public void OnClickTabAlone(GameObject go)
	{
		// Pressing the tab that is already shown does nothing.
		if (this.tabNo == Tab.Alone)	// 既に単独タブが表示されていた時は押せないようにする
		{
			return;
		}
		// 単独タブの表示
		ViewTab(Tab.Alone);
		// Re-activates the tab object after ViewTab has laid the tabs out.
		GameObject obj = this.transform.FindChild("EffectTab/TabAlone").gameObject;
		obj.SetActive(true);
	}

	/// <summary>
	/// 対戦タブが押された時の処理
	/// </summary>
	public void OnClickTabBattle(GameObject go)
	{
		if (this.tabNo == Tab.Battle)  // 既に対戦タブが表示されていた時は押せないようにする
		{
			return;
		}
		// 対戦タブの表示
		ViewTab(Tab.Battle);
		GameObject obj = this.transform.FindChild("EffectTab/TabBattle").gameObject;
		obj.SetActive(true);
	}

	/// <summary>
	/// 「スキルなめんなよ」単独のボタンが押された時の処理
	/// </summary>
	public void OnClickSkillCautionAlone(GameObject go)
	{
		this.OnClickSkillCaution(this.listAloneEffect, EffectView.ReleaseTextType.Alone);
	}

	/// <summary>
	/// 「スキルなめんなよ」対戦のボタンが押された時の処理
	/// </summary>
	public void OnClickSkillCautionBattle(GameObject go)
	{
		this.OnClickSkillCaution(this.listBattleEffect, EffectView.ReleaseTextType.Battle);
	}

	/// <summary>
	/// 「スキルなめんなよ」の値を計算してダイアログを生成する
	/// </summary>
	private void OnClickSkillCaution(Dictionary<int, EffectBase> listEffect, EffectView.ReleaseTextType releaseTextType)
	{
		// The dialog is opened under parentObj. Its SkillCaution component is taken from the child
		// named DialogBase.childName and given the effect map of the pressed panel.
		GameObject obj = DialogController.Open(this.parentObj, "Cosplay/SkillCaution", false);
		SkillCaution skillCaution = obj.transform.FindChild(DialogBase.childName).GetComponent<SkillCaution>();
		skillCaution.Draw(listEffect, releaseTextType);
	}

}
