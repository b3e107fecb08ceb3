/*
 * Confirmation dialog for unlocking a seat with coins. Draw shows the cost from releaseCondition
 * and the user's coin total, and wires the confirm button. OnClickUnLock compares the two values.
 * When coins suffice, it calls onClickSeatGet and closes. Otherwise it opens the GoldShortage
 * dialog on top.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void DelegateOnClickSeatGet();

public class YellRelease : DialogBase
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
	/// <summary>
	/// Supplied by YellReleaseDetail. While it is null, the confirm button does nothing.
	/// </summary>
	public DelegateOnClickSeatGet onClickSeatGet;

	private bool isUnLockExec;

	
	protected override void Awake ()
	{
		GameObject btnClose1 = transform.FindChild("button1").gameObject;
		// button1 goes through the overridden Close, which plays the Cancel sound.
		UIEventListener.Get(btnClose1).onClick = Close;
	}

	public void Draw ()
	{
		UILabel explainExec = transform.FindChild("text1/label1").GetComponent<UILabel>();
		UILabel explainHaving = transform.FindChild("string2").GetComponent<UILabel>();
		// Draw must be called after releaseCondition is assigned, because it also wires button2.
		UILabel haveNum = transform.FindChild("pos_gball/goldAmount").GetComponent<UILabel>();

		explainExec.text = L10n.Format("きんのたま [ffd800]{0}[-]こで\nおうえんせきをふやしますか？", releaseCondition["coin"].ToString());
		explainHaving.text = L10n.Get("きんのたま所持数");
		// Formats with thousands separators, for example 12345 becomes 12,345.
		haveNum.text = string.Format("{0:#,0}", GameData.userData.GetInt(Api.Key.CoinSum));

		//解除決定
		UIEventListener.Get(transform.FindChild("button2").gameObject).onClick = OnClickUnLock;
	}

	/// <summary>
	/// 席全体ロック解除ボタン
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickUnLock (GameObject go)
	{
		if (isUnLockExec) {
			return;
		}
		isUnLockExec = true;
		if (onClickSeatGet != null) {
			int coinSum = GameData.userData.GetInt(Api.Key.CoinSum);
			// Equality counts as enough: 500 coins against a cost of 500 proceeds.
			if (coinSum >= releaseCondition["coin"].ToInt()) {
				//SE
				AudioPlayer.PlaySE("Select");
				onClickSeatGet();
				// Calls base.Close directly, so a successful unlock does not play the Cancel sound
				// that the override adds.
				base.Close(gameObject);
			} else {
				AudioPlayer.PlaySE("Error");

				DialogController.Open(gameObject, "Gold/GoldShortage", false);
			}
		}
		isUnLockExec = false;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close (GameObject go)
	{
		//SE
		AudioPlayer.PlaySE("Cancel");

		base.Close(go);
	}
	
}
