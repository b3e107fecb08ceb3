/*
 * One row of the support seat list. ViewYell fills seatInfo, releaseCondition and the three
 * callbacks, then calls Draw. Draw wraps seatInfo in an AdultSeat and shows exactly one state,
 * checked in order: locked, in use, or empty. Clicks go back to ViewYell through the callbacks,
 * except the release button, which opens ReleaseDetail itself and passes along the refresh
 * callback and the condition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewYellList : MonoBehaviour
{
	public GameObject panelMain;
	public int index = 0;
	/// <summary>
	/// Default seat data used until ViewYell replaces it with the server entry for this seat.
	/// </summary>
	public Dictionary<string, object> seatInfo = new Dictionary<string, object>(){
		{ "released", "0" },
		{ "adult_id", "0" },
		{ "item_id", "0" },
		{ "level", "0" }
	};
	/// <summary>
	/// Default release data. SeatLock reads explain_list from it, and ReleaseDetail receives this
	/// same dictionary reference.
	/// </summary>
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
	public DelegateOnClickSeatList onClickSeatList;
	public DelegateOnClickSkillList onClickSkillList;
	
	/// <summary>
	/// Set only by Draw, so OnClickSkillList and SetSeatSprite need Draw to have run first.
	/// </summary>
	private AdultSeat adultSeat;

	private bool isExec;


	private void Awake ()
	{
		UILabel label = transform.FindChild("SeatEmpty/LabelLock").GetComponent<UILabel>();
		label.text = L10n.Get("おうえんしてくれる\nおとなを呼ぶ");
	}
	public void Draw ()
	{
		adultSeat = new AdultSeat(seatInfo);

		// Locked is checked before in use, so a seat that reports both is drawn as locked.
		if (adultSeat.IsLocked()) {
			SeatLock();
			return;
		}

		if (adultSeat.IsActived()) {
			SeatActive();
			return;
		}

		SeatEmpty();
	}

	/// <summary>
	/// 使用中の席描写
	/// </summary>
	private void SeatActive ()
	{
		GameObject seatActive = transform.FindChild("SeatActive").gameObject;
		GameObject bg = transform.FindChild("ListBg").gameObject;
		GameObject btnChara = seatActive.transform.FindChild("ButtonChara").gameObject;
		GameObject iconSkill = seatActive.transform.FindChild("IconSkill").gameObject;
		UILabel timeLabel = seatActive.transform.FindChild("IconTime/LabelTime").GetComponent<UILabel>();
		UILabel skillName = seatActive.transform.FindChild("LabelSkillName").GetComponent<UILabel>();

		AdultEffect adultEffect = adultSeat.GetAdultEffect();

		//キャラクター
		btnChara.GetComponent<UISprite>().spriteName = adultEffect.yellChara;
		// The character sprite and the background come from the effect of the adult assigned to
		// this seat. The time label uses the seat level.
		bg.GetComponent<UIButton>().normalSprite = adultEffect.yellBg;
		timeLabel.text = adultEffect.GetAdultTimeValue(adultSeat.level);
		skillName.text = adultEffect.item_name;

		AtlasChangeAduleEffect.Draw(iconSkill, adultEffect, AtlasChangeAduleEffect.TYPE.Enable);

		//ボタンイベント登録
		UIEventListener.Get(btnChara).onClick = OnClickSeatList;
		UIEventListener.Get(iconSkill).onClick = OnClickSkillList;
		UIEventListener.Get(bg).onClick = OnClickSkillList;

		SetSeatSprite();
		bg.GetComponent<UIButton>().enabled = true;

		seatActive.SetActive(true);
	}

	/// <summary>
	/// 空席描写
	/// </summary>
	private void SeatEmpty ()
	{
		GameObject seat = transform.FindChild("SeatEmpty").gameObject;

		//ボタンイベント登録
		UIEventListener.Get(seat).onClick = OnClickSeatList;

		SetSeatSprite();
		seat.SetActive(true);
	}

	/// <summary>
	/// 新解放前
	/// </summary>
	private void SeatLock ()
	{
		GameObject seat = transform.FindChild("SeatLock").gameObject;
		GameObject getButton = seat.transform.FindChild("BtnGet2").gameObject;
		UILabel label = seat.transform.FindChild("LabelLock").GetComponent<UILabel>();

		//ラベル
		label.text = releaseCondition["explain_list"].ToString();

		//ボタンイベント登録
		UIEventListener.Get(getButton).onClick = OnClickSeatRelease;

		SetSeatSprite();
		seat.SetActive(true);
	}

	/// <summary>
	/// 空き座席をクリックされた時
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickSeatList (GameObject go)
	{
		if (isExec) {
			return;
		}
		isExec = true;
		// isExec is set only for the duration of this synchronous call, so it blocks re-entry
		// while the callback runs, not later taps.
		onClickSeatList();
		isExec = false;
	}

	/// <summary>
	/// 特技一覧を開く
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickSkillList (GameObject go)
	{
		if (isExec) {
			return;
		}
		isExec = true;
		// Passes the AdultBase of the seated adult to the parent's OnClickSkillList.
		onClickSkillList(adultSeat.GetAdultBase());
		isExec = false;
	}

	public void OnClickSeatRelease (GameObject go)
	{
		if (isExec) {
			return;
		}
		isExec = true;
		//SE
		AudioPlayer.PlaySingleSE("Select");
		
		GameObject obj = DialogController.Open(panelMain, "Yell/ReleaseDetail", true);
		YellReleaseDetail yellReleaseDetail = obj.transform.FindChild(DialogBase.childName).GetComponent<YellReleaseDetail>();
		// The fields are assigned before Draw, because Draw reads releaseCondition.
		yellReleaseDetail.refreshYellList = refreshYellList;
		yellReleaseDetail.releaseCondition = releaseCondition;
		yellReleaseDetail.Draw();
		
		isExec = false;
	}

	/// <summary>
	/// 空席・むき出し時・封印時
	/// </summary>
	private void SetSeatSprite ()
	{
		UISprite seatSprite = transform.FindChild("BackGround").GetComponent<UISprite>();
		seatSprite.spriteName = adultSeat.GetSeatSpriteName();
	}
}
