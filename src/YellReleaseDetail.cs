/*
 * Detail dialog for a locked seat. Draw shows the explanation, progress, cost and up to two sub
 * texts. Confirm opens YellRelease and passes it OnClickSeatGet as its callback. When coins
 * suffice, that callback starts UnlockExe, which sends the master server request and then the seat
 * release request. On success it stores the returned coin totals, seat data and bargain status,
 * then closes. Any request error loads the Title scene instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YellReleaseDetail : DialogBase
{
	public Dictionary<string, object> releaseCondition = new Dictionary<string, object>(){
		{ "condition", string.Empty },
		{ "condition_status", 0 },
		{ "counter", 0 },
		{ "limit", 0 },
		{ "coin", 0 },
		{ "explain", string.Empty },
		{ "explain_list", string.Empty },
		{ "counter_status", string.Empty },
		{ "sub_text1", string.Empty },
		{ "sub_text2", string.Empty },
	};
	public DelegateRefreshYellList refreshYellList;

	private bool isExec;

	
	protected override void Awake ()
	{
		GameObject close = transform.FindChild("BG/ButtonClose").gameObject;
		GameObject get = transform.FindChild("BG/ButtonGet").gameObject;

		//キャンセル
		UIEventListener.Get(close).onClick = Close;
		UIEventListener.Get(get).onClick = OnClickConfirm;
	}

	public void Draw ()
	{
		UILabel explain = transform.FindChild("BG/Bace/Explain/LabelExplain").GetComponent<UILabel>();
		UILabel status = transform.FindChild("BG/Bace/Explain/LabelStatus").GetComponent<UILabel>();
		UILabel cost = transform.FindChild("BG/ButtonGet/PriceLabel").GetComponent<UILabel>();

		explain.text = releaseCondition["explain"].ToString();
		status.text = releaseCondition["counter_status"].ToString();
		cost.text = releaseCondition["coin"].ToString();
		
		
		// Counts empty sub texts, so the explanation block can be shifted down for each missing
		// line.
		int behindCount = 0;
		
		if (releaseCondition["sub_text1"].ToString() == string.Empty) {
			behindCount++;
		} else {
			UILabel subExplain1 = transform.FindChild("BG/Text1/LabelSub1").GetComponent<UILabel>();
			subExplain1.text = releaseCondition["sub_text1"].ToString();
		}
		
		if (releaseCondition["sub_text2"].ToString() == string.Empty) {
			behindCount++;
		} else {
			UILabel subExplain2 = transform.FindChild("BG/Text1/LabelSub2").GetComponent<UILabel>();
			subExplain2.text = releaseCondition["sub_text2"].ToString();
		}
		
		// y = 5 - 10 × behindCount: no empty sub texts gives 5, one gives -5, and two give -15.
		transform.FindChild("BG/Bace").localPosition = new Vector3(0.0f, 5.0f - (behindCount * 10), 0.0f);
	}

	/// <summary>
	/// 解除前確認
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickConfirm (GameObject go)
	{
		if (isExec) {
			return;
		}
		isExec = true;
		// isExec is cleared at the end of this method, so the later OnClickSeatGet callback from
		// YellRelease is not blocked by it.
		GameObject obj = DialogController.Open(gameObject, "Yell/Release", false);
		YellRelease yellRelease = obj.transform.FindChild(DialogBase.childName).GetComponent<YellRelease>();
		yellRelease.releaseCondition = releaseCondition;

		// 解除確認から取りに行くコールバック
		yellRelease.onClickSeatGet = new DelegateOnClickSeatGet(OnClickSeatGet);
		yellRelease.Draw();
		isExec = false;
	}

	/// <summary>
	/// ゲット
	/// </summary>
	public void OnClickSeatGet ()
	{
		if (isExec) {
			return;
		}
		isExec = true;
		// The coroutine is started by name, so renaming UnlockExe also requires changing this
		// string. isExec stays set until the coroutine clears it after a success.
		StartCoroutine("UnlockExe");
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close (GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	/// <summary>
	/// 解除
	/// </summary>
	/// <returns>The exe.</returns>
	private IEnumerator UnlockExe ()
	{
		//amf通信（mastter_server）
		RequestController req = RequestController.Create(Api.RequestApi.MasterServer);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());
		// A failure in either request loads Title and ends the coroutine, so isExec is never
		// cleared on those paths.
		if (req.error) {
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		
		//amf通信
		Dictionary<string, object> unLockInfo = new Dictionary<string, object> ();
		// Only the condition value from releaseCondition is sent with the release request.
		unLockInfo["condition"] = releaseCondition["condition"];
		req = RequestController.Create(Api.RequestApi.YellSeatRelease, unLockInfo);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine(req.SendRequest());
		
		//通信失敗
		if (req.error) {
			SceneLoader.LoadLevel("Title", false);
			yield break;
		} else {
			GameData.userData.Set(Api.Key.CoinGive, req.apiResult["coin_give"]);
			GameData.userData.Set(Api.Key.CoinPurchase, req.apiResult["coin_purchase"]);
			GameData.userData.Set(Api.Key.CoinSum, req.apiResult["coin_sum"]);
			GameData.userData.SetYellSeatInfo(req.apiResult);
			if (req.apiResult.ContainsKey("yell_seat_release_list")) {
				// The release list is applied only when the response contains it.
				UserAdultData.SetYellSeatData((List<object>)req.apiResult["yell_seat_release_list"]);
			}

			// バーゲンイベント
			BargainStatus.UpdateBargainStatusFromApiResult(req.apiResult);
		}

		base.Close(gameObject);
		isExec = false;
	}
	
}
