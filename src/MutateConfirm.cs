/*
 * Confirms a transform that costs either gold balls or bags. Draw shows the before and after
 * cosplay, the player's balance and the price, and wires the OK and cancel buttons. OK runs one of
 * two coroutines: each first fetches master data, then sends the consume request for the chosen
 * kind. On success they set isFinished. Update then runs the callbacks on the next frame and
 * closes through OnClickCancel, with isClickOk set so the cancel sound is skipped. isExec blocks
 * OK and cancel while a request is in progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MutateConfirm : DialogBase {
	/// <summary>
	/// Set by OK and cancel; the coroutines clear it after an API error or success.
	/// </summary>
	private bool				isExec = false;

	/// <summary>
	/// Set by a coroutine on success and consumed once by Update.
	/// </summary>
	private bool				isFinished = false;

	/// <summary>
	/// Set just before the automatic close so OnClickCancel skips the cancel sound.
	/// </summary>
	private bool				isClickOk = false;

	private ItemType.Kind		mutateKind = ItemType.Kind.GoldBall;

	/// <summary>
	/// Both callbacks run from Update after success, start before close; either may be left null.
	/// </summary>
	public OnClickMutateStart	onClickMutateStart { get; set; }

	public OnClickMutateClose	onClickMutateClose { get; set; }


	/// <summary>
	/// Draw must run before any click, because it wires the buttons and stores the mutateKind that
	/// OnClickOk reads.
	/// </summary>
	public void Draw(int mutatePrice, ItemType.Kind mutateKind__) {
		mutateKind = mutateKind__;

		int				equipCosplayId = GameData.userData.GetInt(Api.Key.EquipCardID);
		int				mutateCosplayId = GameData.userData.GetInt(Api.Key.MutateCardID);


		List<Dictionary<string, string>>	a_lsCosplay = GameData.masterData.GetList("cosplay_base");

		// Rows are matched by card_id as a string; if no row matches, Find yields null and the
		// imgRare access below throws.
		CosplayBase		a_equipSelectCosplay = (CosplayBase)a_lsCosplay.Find(d => d["card_id"] == equipCosplayId.ToString());
		CosplayBase		a_mutateSelectCosplay = (CosplayBase)a_lsCosplay.Find(d => d["card_id"] == mutateCosplayId.ToString());


		GameObject		gbCos = transform.FindChild("BG/cos").gameObject;

		AtlasChangeCosplay.Draw(gbCos.transform.FindChild("cos_before/CosplayImage").gameObject, a_equipSelectCosplay, AtlasChangeCosplay.TYPE.Enable);
		AtlasChangeCosplay.Draw(gbCos.transform.FindChild("cos_after/CosplayImage").gameObject, a_mutateSelectCosplay, AtlasChangeCosplay.TYPE.Enable);

		gbCos.transform.FindChild("cos_before/RareImage").GetComponent<UISprite>().spriteName = a_equipSelectCosplay.imgRare;
		gbCos.transform.FindChild("cos_after/RareImage").GetComponent<UISprite>().spriteName = a_mutateSelectCosplay.imgRare;

		gbCos.SetActive(true);

		string			coinName = "きんのたま";

		UILabel			gc_memeny_foreach = transform.FindChild("BG/Label").GetComponent<UILabel>();
		UILabel			gq_penalty = transform.FindChild("BG/LabelMutate").GetComponent<UILabel>();
		UILabel			gl_massage = transform.FindChild("BG/ViewNeedAmountBG").GetComponent<UILabel>();
		UILabel			gl_amount = transform.FindChild("BG/ViewAmountBG/Amount").GetComponent<UILabel>();
		GameObject		gbBg = transform.FindChild("BG/ViewAmountBG").gameObject;
		UISprite		gs_penaltyImage = transform.FindChild("BG/ViewAmountBG/IconGball").GetComponent<UISprite>();
		UILabel			gl_explain = transform.FindChild("BG/ViewAmountBG/BagExplain").GetComponent<UILabel>();


		switch (mutateKind) {
		case ItemType.Kind.GoldBall:
		// Any kind other than Bag shares the gold-ball layout and request.
		default:
			gs_penaltyImage.spriteName = "gball_m";
			int	gd_gball = GameData.userData.GetInt(Api.Key.CoinSum);

			// The display is capped, so a balance of 12,345,678 shows as 9,999,999.
			if (gd_gball > 9999999) {
				gd_gball = 9999999;
			}

			// "{0:#,0}" groups thousands, so 1234567 is shown as 1,234,567.
			gl_amount.text = string.Format("{0:#,0}", gd_gball);
			gbBg.transform.localPosition = new Vector3(125, -113, 0);
			gc_memeny_foreach.gameObject.transform.localPosition = new Vector3(-143, -114, 0);
			gl_explain.text = string.Empty;
			break;
		case ItemType.Kind.Bag:
			coinName = "バッグ";
			gs_penaltyImage.spriteName = "bag_enable";
			int	gd_bag = GameData.userData.GetHP();

			// Bags are capped at 999, and the note explains that cap.
			if (gd_bag > 999) {
				gd_bag = 999;
			}
			gl_amount.text = string.Format("{0:#,0}", gd_bag);
			gbBg.transform.localPosition = new Vector3(125, -101, 0);
			gc_memeny_foreach.gameObject.transform.localPosition = new Vector3(-143, -102, 0);
			gl_explain.text = L10n.Get("※バッグを1000こ以上持っていても999と表示されます。");
			break;
		}

		// The string is formatted before the L10n lookup, so the lookup key depends on coinName,
		// for example "バッグ所持数".
		gc_memeny_foreach.text = L10n.Get(string.Format("{0}所持数", coinName));

		// The price is already inserted before L10n.Format receives the string, so the lookup key
		// contains the number.
		gq_penalty.text = L10n.Format(string.Format("{0}を [ffd800]{1:#,0}[-]こ 使って [ffd800]へんしん[-] しますか？", coinName, mutatePrice));

		gl_massage.text = L10n.Get("※一部のスキルはへんしんモードでは発動しません。");

		GameObject buttonClose = transform.FindChild("BG/ButtonClose").gameObject;
		GameObject buttonOk = transform.FindChild("BG/ButtonOk").gameObject;

		UIEventListener.Get(buttonClose).onClick = OnClickCancel;
		UIEventListener.Get(buttonOk).onClick = OnClickOk;
	}



	public void OnClickOk(GameObject go) {
		if (isExec) {
			return;
		}

		isExec = true;

		AudioPlayer.PlaySingleSE("Select");

		switch (mutateKind) {
		case ItemType.Kind.GoldBall:
		default:
			// The coroutines are started by string name and chosen by the kind stored in Draw.
			StartCoroutine("MutateExe");
			break;
		case ItemType.Kind.Bag:
			StartCoroutine("MutateExeKind");
			break;

		}
	}


	public void OnClickCancel(GameObject go) {
		// While a request runs, cancel is ignored as well.
		if (isExec) {
			return;
		}
		isExec = true;

		if (isClickOk == false) {
			AudioPlayer.PlaySingleSE("Cancel");
		}

		Close(go);
	}

	protected override void Update() {
		// The flag is cleared first so the callbacks fire only once.
		if (isFinished) {
			isFinished = false;
			if (onClickMutateStart != null) {
				onClickMutateStart();
			}
			if (onClickMutateClose != null) {
				onClickMutateClose();
			}

			isClickOk = true;
			// The coroutine has already cleared isExec, so this automatic close is not blocked.
			OnClickCancel(this.gameObject);
		}
	}

	/// <summary>
	/// Runs three steps in order: fetch master data, consume gold balls for the transform, then
	/// store the new balances.
	/// </summary>
	private IEnumerator MutateExe() {
		// マスターデータを取得
		RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());

		// A master-data failure loads the Menu scene instead of showing the dialog's error.
		if (req.error) {
			// マスターデータ取得失敗したのでタイトルにもどる
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}

		// prefの生成
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		// これまで利用したアイテムとごほーびアイテムの情報が返ってくる
		dataSet.Add("id", "1");

		req = RequestController.Create(Api.RequestApi.ConsumeCoinMutate, dataSet);
		req.errorDialogParent = this.gameObject;
		// Automatic error dialogs are off, so isExec can be cleared when OpenErrorDailog shows the
		// error, letting the player retry.
		req.openErrorDialogHttp = false;
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());

		if (req.error) {
			req.OpenErrorDailog();
			isExec = false;
			yield break;
		}


		Dictionary<string, object> apiResult = req.apiResult;
		// All three coin balances are replaced from the response; a missing key throws.
		GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
		GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
		GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
		BargainStatus.UpdateBargainStatusFromApiResult(apiResult);
		isExec = false;
		isFinished = true;

		yield break;
	}

	/// <summary>
	/// Same sequence as MutateExe, but sends the MutateKind request with the bag kind and stores no
	/// balances.
	/// </summary>
	private IEnumerator MutateExeKind() {
		// マスターデータを取得
		RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());

		if (req.error) {
			// マスターデータ取得失敗したのでタイトルにもどる
			SceneLoader.LoadLevel("Menu", false);
			yield break;
		}

		// prefの生成
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		// The kind is sent as the enum's integer value.
		dataSet.Add("kind", ((int)mutateKind).ToString());
		req = RequestController.Create(Api.RequestApi.MutateKind, dataSet);
		req.errorDialogParent = this.gameObject;
		req.openErrorDialogHttp = false;
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());

		if (req.error) {
			req.OpenErrorDailog();
			isExec = false;
			yield break;
		}

		Dictionary<string, object> apiResult = req.apiResult;

		BargainStatus.UpdateBargainStatusFromApiResult(apiResult);
		isExec = false;
		isFinished = true;

		yield break;
	}
}
