/*
 * Shows the transform-mode info image for the player's language, then offers either a gacha button
 * or only a close button, depending on whether gachaResult was set before Draw. On the gacha path,
 * GachaExe refreshes user info from the server and updates the stored card list and the equipped
 * card's level. PostGachaExec then opens the gacha animation dialog with the result. The isExec
 * flag is shared by the click handlers and the coroutine, so repeated clicks are ignored. The
 * Escape key stays disabled from Awake until either the close-only layout or the animation takes
 * over.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

// ガシャボタン注意！　クリックし続けると処理が重なって多重にコスプレ取得処理がおきちゃう
public class InfoMutate : DialogBase {

	/// <summary>
	/// Set by the caller before Draw: null selects the close-only button and non-null selects the
	/// gacha button; elements that are not Dictionary&lt;string, object&gt; turn into null entries
	/// in CastArrObjToDictionary.
	/// </summary>
	public List<object>		gachaResult;

	/// <summary>
	/// Once true, OnClickClose, OnClickGacha and GachaExe all return early; within this class only
	/// OnClickCloseMutate clears it.
	/// </summary>
	private bool			isExec;


	protected override void Awake() {
		isInvalidEscapeKey = true;

		// The language is stored as a numeric string; int.Parse throws on a value that is not
		// numeric.
		int lang = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language));
		string imgPath;
		// Only Spanish has its own image; every other language falls back to the English one.
		if (lang == (int)LanguageSelectBase.Lang.Es) {
			imgPath = "Sprites/Info/transmodeEs";
		} else {
			imgPath = "Sprites/Info/transmodeEn";
		}

		Sprite sprite = (Sprite)Resources.Load(imgPath);
		UI2DSprite spriteBudge2 = transform.FindChild("BG/Image").GetComponent<UI2DSprite>();
		spriteBudge2.sprite2D = sprite;

		GameObject buttonClose = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;
	}

	public void Draw() {
		// Draw activates one of two backgrounds and points the button's tweenTarget at it, so the
		// press animation follows the art that is actually visible.
		GameObject buttonGacha = transform.FindChild("BG/ButtonGacha").gameObject;
		UIButton button = buttonGacha.GetComponent<UIButton>();

		// 結果がNULLはない状態の場合は閉じるのみ
		if (gachaResult != null) {
			GameObject btnGacha = buttonGacha.transform.FindChild("BackgroundGacha").gameObject;
			button.tweenTarget = btnGacha;
			btnGacha.SetActive(true);
			UIEventListener.Get(buttonGacha).onClick = OnClickGacha;
		} else {
			GameObject btnClose = buttonGacha.transform.FindChild("BackgroundClose").gameObject;
			button.tweenTarget = btnClose;
			btnClose.SetActive(true);
			UIEventListener.Get(buttonGacha).onClick = OnClickClose;
			// Escで閉じるのを禁止状態解除
			isInvalidEscapeKey = false;
		}

		// The gacha/close button only becomes visible once Draw has chosen its role.
		buttonGacha.SetActive(true);
	}
	// 閉じるボタンが押された場合の処理
	public void OnClickClose(GameObject go) {
		if (isExec) {
			return;
		}
		isExec = true;
		Close(go);
	}
	/// <summary>
	/// Clearing isExec first lets this close go through even after an earlier click has already set
	/// the guard.
	/// </summary>
	public void OnClickCloseMutate(){
		isExec = false;
		OnClickClose(this.gameObject);
	}
	public void OnClickGacha(GameObject go) {
		if (isExec) {
			return;
		}
		// The coroutine is started by its string name, so renaming GachaExe requires changing this
		// string too; GachaExe sets isExec itself.
		StartCoroutine("GachaExe");
	}



	protected void CloseFunc() {
	}

	private void PostGachaExec() {
		List<Dictionary<string, string>> gachaMasterList = GameData.masterData.GetList("gacha_master");
		// Picks the master row whose gacha_type equals the Mutate type string; Find returns null
		// if no row matches.
		GachaMaster gachaMaster = (GachaMaster)gachaMasterList.Find(d => d["gacha_type"] == GachaMaster.GetGachaTypeString(GachaMaster.GachaType.Mutate));
		GameObject go = DialogController.Open(this.gameObject, "Gacha/GachaAnim", false);
		GameObject gachaAni = go.transform.FindChild(childName).gameObject;
		GachaAni scriptAni = gachaAni.GetComponent<GachaAni>();
		scriptAni.gachaResult = CastArrObjToDictionary(gachaResult);
		scriptAni.parentObject = this.gameObject;
		scriptAni.gachaMaster = gachaMaster;
		scriptAni.gachaNum = 1;
		scriptAni.isMutateGacha = true;
		scriptAni.SetGachaResult();
		isInvalidEscapeKey = false;
	}

	public bool ViewGachaRetry(GachaMaster gachaMaster) {
		return false;
	}

	/// <summary>
	/// The order is fixed: refresh user info, write the card data, then start the animation; an
	/// error instead loads the Menu scene.
	/// </summary>
	private IEnumerator GachaExe() {

		// 再送信を防ぐ
		if (isExec) { yield break; }

		isExec = true;

		// 所持G更新
		RequestController req = RequestController.Create(Api.RequestApi.UserInfoGet);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());

		if (req.error) {
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}

		Dictionary<string, object> apiResult = req.apiResult;
		// UserDataを更新
		SetUserCosplayData(apiResult);

		// その後ガシャ演出
		PostGachaExec();
	}

	private void SetUserCosplayData(Dictionary<string, object> apiResult) {
		// IDを取得する際にstringで取得する必要があるらしい
		string mutateCard  = GameData.userData.GetString(Api.Key.EquipCardID);

		// The response must carry a "card" list; a missing key throws KeyNotFoundException.
		List<Dictionary<string, object>> cardList = CastArrObjToDictionary((List<object>)apiResult["card"]);
		foreach (Dictionary<string, object> card in cardList) {
			GameData.userData.SetListValue(Api.Key.Card, card, "id");
			// 変身対象のコスプレIDと同じならレベルをセット
			if (card["id"].ToString() == mutateCard) {
				GameData.userData.Set(Api.Key.EquipCardLevel, card["lv"]);
			}
		}

	}

	private List<Dictionary<string, object>> CastArrObjToDictionary(List<object> obj) {
		// Because of `as`, elements of the wrong type map to null rather than throwing.
		return obj.ConvertAll(o => o as Dictionary<string, object>);
	}
}
