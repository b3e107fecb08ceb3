/*
 * Fills the login bonus dialog from the day number and date stored in PlayerPrefs. Start calls
 * SetLoginBonusInfo, which selects the master login_reward rows whose period covers the stored
 * date. It then walks days 1 to 7, filling each BonusInfo slot and marking days before the current
 * number as collected and the current day as today. Closing plays a voice and, once only, a
 * delayed first-call voice gated by the firstcheck flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスダイアログ
/// </summary>
public class LoginBonus : DialogBase
{
	protected override void Awake()
	{
		GameObject buttonClose = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;
	}
	
	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	/// <param name="go">Object.</param>
	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);

		// The flag is cleared after playing, so the delayed voice fires on only one close.
		if (GameData.userData.additionalStore.ContainsKey("firstcheck") && (bool)GameData.userData.additionalStore["firstcheck"]) {
			AudioUtil.PlayDelayedVoice("firstcall", 1);
			GameData.userData.additionalStore["firstcheck"] = false;
		}
	}
	
	/// <summary>
	/// Start is called on frame
	/// </summary>
	protected override void Start ()
	{
		SetLoginBonusInfo();
	}

    /// <summary>
    /// This empty override replaces DialogBase's per-frame Update for this dialog.
    /// </summary>
    protected override void Update()
    { }

	private void SetLoginBonusInfo()
    {
		int loginBonusNumber = PlayerPrefs.GetInt("LoginBonusNumber", 0);
		string loginBonusDateTime = PlayerPrefs.GetString("LoginBonusDateTime", string.Empty);

		// 一回もプレイしていない場合はdefaultで保存されているので、端末の現在日時をセットする
		if (loginBonusDateTime == string.Empty) {
			loginBonusDateTime = Util.DateTimeNow().ToString();
			PlayerPrefs.SetString("LoginBonusDateTime", loginBonusDateTime);
		}

		// ログインボーナスの情報がない場合は以下の表示は非表示にしておく
		GameObject bonusImage = GameObject.Find("BonusImage").gameObject;
		GameObject comment = GameObject.Find("Comment").gameObject;
		// With the default number 0 no day matches, so the today image and comment stay hidden.
		bonusImage.SetActive(loginBonusNumber == 0 ? false : true);
		comment.SetActive(loginBonusNumber == 0 ? false : true);
		
		// サーバから指定日時を含む期間のログインボーナスを取得する
		List<Dictionary<string, string>> loginRewards = GetLoginReward(loginBonusDateTime);
		
		// ページ下部に表示されている日数とそれに伴う報酬一覧を表示する
		for (int i = 1; i < 8; i++) {

			GameObject bonusInfo = transform.FindChild(string.Format("BonusList/BonusInfo{0}", i)).gameObject;
			
			Dictionary<string, string> reward = loginRewards.Find(s => int.Parse(s["number"]) == i);
			
			// ログインボーナスの登録から日数が見つからない場合、以下の処理は処理しない
			if (reward == null) {
				// Slots after the first missing day number are left untouched, even if later
				// numbers exist.
				break;
			}
			
			// ログインボーナスのしんちゃんの情報をセット
			SetRewardInfo(reward, bonusInfo);

			// しんちゃんの情報をセット
			if (i == loginBonusNumber) {
				// 本日の報酬情報をセット
				SetTodayRewardInfo(reward);

				// 本日のしんちゃんの表示をセット
				SetSolvoNorGetToday(bonusInfo);
			}
			
			// しんちゃんの情報をセット
			if (i < loginBonusNumber) {
				// 取得済みのしんちゃんの表示をセット
				SetSolvoNorGet(bonusInfo);
			}
		}
	}

	/// <summary>
	/// 指定日におけるログインボーナスデータを取得する
	/// </summary>
	/// <returns>The login reward.</returns>
	/// <param name="loginBonusDateTime">Login bonus date time.</param>
	private List<Dictionary<string, string>> GetLoginReward(string loginBonusDateTime)
	{
		// Both bounds are inclusive, and the stored date string is parsed again for each
		// comparison.
		return GameData.masterData.GetList("login_reward")
			.FindAll(s => DateTime.Parse(s["start_at"]) <= DateTime.Parse(loginBonusDateTime) &&
						  DateTime.Parse(s["end_at"]) >= DateTime.Parse(loginBonusDateTime));
	}
	
	/// <summary>
	/// 登録済みのしんちゃんのロゴを表示する
	/// </summary>
	/// <param name="bonusInfo">Bonus info.</param>
	private void SetSolvoNorGet(GameObject bonusInfo)
	{
		GameObject solvoNorGet = bonusInfo.transform.Find("SolvoNorGet").gameObject;
		// Collected days are marked by setting the mark's scale to one, without the tween used for
		// today.
		solvoNorGet.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// 登録済みかつ本日ログインしたしんちゃんのロゴを動的に表示する
	/// </summary>
	/// <param name="bonusInfo">Bonus info.</param>
	private void SetSolvoNorGetToday(GameObject bonusInfo)
	{
		GameObject solvoNorGet = bonusInfo.transform.Find("SolvoNorGet").gameObject;
		// Enabling the tween animates today's mark instead of setting a fixed scale.
		solvoNorGet.GetComponent<TweenScale>().enabled = true;
	}
	
	/// <summary>
	/// ログインボーナスデータをセットする
	/// </summary>
	/// <param name="reward">Reward.</param>
	private void SetRewardInfo(Dictionary<string, string> reward, GameObject bonusInfo) {
		GameObject itemImage = bonusInfo.transform.FindChild("ItemImage").gameObject;
		GameObject itemCount = bonusInfo.transform.FindChild("ItemCount").gameObject;
		RewardView loginReward = new RewardView(reward["item_id"].ToInt(), reward["kind"].ToInt(), reward["item_num"].ToInt());
		loginReward.SetImage(itemImage, RewardView.ImageType.Icon);
		loginReward.SetLoginRewardNum(itemCount.GetComponent<UILabel>());
	}
	
	/// <summary>
	/// 本日のログインボーナスデータをセットする
	/// </summary>
	/// <param name="reward">Reward.</param>
	private void SetTodayRewardInfo(Dictionary<string, string> reward) {
		GameObject bonusImage = GameObject.Find("BonusImage").gameObject;
		RewardView loginReward = new RewardView(reward["item_id"].ToInt(), reward["kind"].ToInt(), reward["item_num"].ToInt());
		loginReward.SetImage(bonusImage, RewardView.ImageType.Icon);
		UILabel comment = GameObject.Find("Comment").GetComponent<UILabel>();
		comment.text = L10n.Format("今日は{0}を{1}{2}ゲットしたゾ！明日もあそぶとアイテムがもらえるゾ", loginReward.GetRewardName(), reward["item_num"].ToString(), ItemType.UnitKindStr(reward["kind"].ToInt()));
	}
}
