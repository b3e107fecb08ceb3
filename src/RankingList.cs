/*
 * Draws one row of a ranking list: thumbnail, nickname, high point total, rank digits, background,
 * a user or friend badge and a bag-send button. Initialize stores the row's FriendDetail and
 * cosplay and draws the fixed parts once. Draw can then be called repeatedly to re-read the friend
 * list from user data and refresh the badge and bag button. Clicking the bag button runs
 * SendBagExec, which drives a temporary SendBag component and afterwards either redraws the row or
 * reloads the menu's friend info popup. Draw, GetPlayerId, IsFriend and the bag click do nothing
 * until Initialize has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ランキングのリスト
/// </summary>
public class RankingList : MonoBehaviour
{
	private CosplayBase cosplayBase;
	private Friend friend;
	private FriendDetail userDetail;

	/// <summary>
	/// Set by Initialize; it guards Draw and the query methods so they do nothing before the user
	/// data is stored.
	/// </summary>
	private bool isInitialize;
	private bool isSendBagEnable;
	/// <summary>
	/// True while SendBagExec runs, so a second click during a send ends the new coroutine at once.
	/// </summary>
	private bool sendBagExec;

	// ------------------------------------------------------------------------------------

	void Awake()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="userDetail__">User detail.</param>
	/// <param name="cosplayBase__">Cosplay base.</param>
	/// <param name="isSendBagEnable__">If set to <c>true</c> is send bag enable.</param>
	public void Initialize(FriendDetail userDetail__, CosplayBase cosplayBase__, bool isSendBagEnable__ = true)
	{
		this.userDetail = userDetail__;
		this.cosplayBase = cosplayBase__;
		this.isSendBagEnable = isSendBagEnable__;
		this.isInitialize = true;

		UserDetailInfo();
    }

	/// <summary>
	/// 固定情報
	/// </summary>
	private void UserDetailInfo()
	{
        if(!isInitialize) return;

        // 参照の取得
        UILabel nickname   = transform.FindChild("Nickname").GetComponent<UILabel>();
		UILabel highPoint  = transform.FindChild("HighPoint").GetComponent<UILabel>();
		GameObject cosplay = transform.FindChild("Thumbnail").gameObject;
		GameObject bagButton = transform.FindChild("BagButton").gameObject;

		// サムネイル
		AtlasChangeCosplay.Draw(cosplay, this.cosplayBase, AtlasChangeCosplay.TYPE.Icon);

		// ニックネーム
		nickname.text  = userDetail.nickname;

        // 最高累計ポイント
        highPoint.text = string.Format("{0:#,0}", userDetail.hi_point);

		// 順位の表示
		ChengeRankingInfo();

		// 声かけボタン
		UIButton button = this.GetComponent<UIButton>();
		// The bag click handler and the background press tween are set only for other players when
		// sending is enabled. For the owner, or when sending is disabled, the row gets no tween
		// target.
		if(isSendBagEnable && !IsOwner())
        {
			UIEventListener.Get(bagButton).onClick = OnClickSendBag;
			if(button != null) button.tweenTarget = transform.FindChild("Background").gameObject;
		}
        else
        {
            if(button != null) button.tweenTarget = null;
        }

		// The bag button always starts hidden here; ChangeSendBagInfo, called from Draw, shows it
		// only for friends.
		bagButton.SetActive(false);
	}

    /// <summary>
    /// 描画
    /// </summary>
    public void Draw() {

        if(!isInitialize) return;

		// フレンド情報再取得
		RefreshFriendData();

        // バッジ
        ChangeBadgeInfo();

		if(isSendBagEnable) {
			// バック
			ChangeSendBagInfo();
		}
    }

	/// <summary>
	/// フレンドデータを更新
	/// </summary>
	private void RefreshFriendData()
	{
		// Looks the row's user up in the stored friend list by friend_user_id. The friend field
		// becomes null when there is no matching entry, which makes IsFriend and IsFriendSendBag
		// return false.
		var dictList = GameData.userData.GetFriendList(Api.Key.Friend);
		var matchDict = dictList.Find((d) => d["friend_user_id"].ToInt() == userDetail.user_id);
		if (matchDict != null)
		{
			friend = (Friend)Util.ConvertDictionaryObjectToString(matchDict);
		}
		else
		{
			friend = null;
		}
	}

    /// <summary>
    /// playerIdを返す
    /// </summary>
    /// <returns>アバターのキャラクターId</returns>
    public int GetPlayerId()
    {
		if(!isInitialize) return 0;
		return userDetail.player_id;
	}

    private bool IsOwner()
    {
		// Owner means the row's player_id equals the logged-in player's id. With no user detail
		// the row never counts as the owner.
		if(userDetail != null) return userDetail.player_id == GameData.userData.GetInt(Api.Key.PlayerID);
        return false;
    }

	/// <summary>
	/// フレンドかどうか
	/// </summary>
	/// <returns><c>true</c>, if friend was ised, <c>false</c> otherwise.</returns>
	public bool IsFriend()
	{
		if(!isInitialize) return false;

		if(friend != null)
		{
			return friend.isFriend();
		}
		return false;
	}

	/// <summary>
	/// バッグを送れるか
	/// </summary>
	/// <returns><c>true</c>, if friend send bag was ised, <c>false</c> otherwise.</returns>
	private bool IsFriendSendBag()
	{
		if(IsFriend())
		{
			// IsFriend has already confirmed that friend is not null.
			return friend.isSendOepnEnable();
		}
		return false;
	}

    /// <summary>
    /// ランキングボード等
    /// </summary>
    private void ChengeRankingInfo()
    {
        // 描画前なので、初期化しなーきゃだめ
        GameObject rankOne     = this.transform.FindChild("Background/RankOne").gameObject;
        GameObject rankMany    = this.transform.FindChild("Background/RankMany").gameObject;
		rankOne.SetActive(false);
		rankMany.SetActive(false);

		// ランキング順位
		int rank = 15;

		// A zero or negative ranking_rank keeps rank at 15, which is drawn as the two digit
		// sprites for 1 and 5.
		if(userDetail.ranking_rank > 0)
		{
			rank = userDetail.ranking_rank;
		}

        // ランキング順位表示
        if(rank <= 3)
        {
            // Ranks 1 to 3 use a single sprite in RankOne: rank_1, rank_2 or rank_3.
            rankOne.GetComponent<UISprite>().spriteName = string.Format("rank_{0}", rank.ToString());
            rankOne.SetActive(true);
        }
        else
        {
            GameObject rank1  = rankMany.transform.FindChild("Rank1").gameObject;
            GameObject rank10 = rankMany.transform.FindChild("Rank10").gameObject;

            // Two-digit ranks take one sprite per digit from the decimal text; for example, 27
            // gives ranking_2 on Rank10 and ranking_7 on Rank1. Ranks 4 to 9 use Rank1 alone,
            // moved to x 6, with Rank10 hidden.
            if(rank >= 10)
            {
				rank10.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rank.ToString().Substring(0, 1));
                rank10.SetActive(true);
				rank1.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rank.ToString().Substring(1, 1));
            }
            else
            {
                // 左寄せ
                rank1.transform.localPosition = new Vector3(6, 0, 0);

				rank1.GetComponent<UISprite>().spriteName = string.Format("ranking_{0}", rank.ToString());
                rank10.SetActive(false);
            }

            // 描画開始
            rankMany.SetActive(true);
        }

        UISprite background = this.transform.FindChild("Background").GetComponent<UISprite>();
        // The top three rows get their own background regardless of ownership, so the owner's row
        // is marked only at rank 4 or lower.
        if(rank == 1)
        {
            background.spriteName = "list_rd";
        }
        else if(rank == 2)
        {
            background.spriteName = "list_bl";
        }
        else if(rank == 3)
        {
            background.spriteName = "list_or";
        }
        else if(IsOwner())
        {
            background.spriteName = "userbox";
        }
        else
        {
            background.spriteName = "list_gn";
        }
    }

    /// <summary>
    /// ユーザーかフレンドかの描画
    /// </summary>
    private void ChangeBadgeInfo()
    {
        GameObject bulletin = transform.FindChild("Thumbnail/Badge").gameObject;
        UISprite sprite = bulletin.transform.GetComponent<UISprite>();
        // Owner is checked first, so the player's own row shows the user badge even if a friend
        // entry matches it.
        if(IsOwner())
        {
            sprite.spriteName = "user_badge_jp";
            bulletin.SetActive(true);
        }
        else if(IsFriend())
        {
            sprite.spriteName = "friend_badge_jp";
            bulletin.SetActive(true);
        }
        else
        {
            bulletin.SetActive(false);
        }
    }

    /// <summary>
    /// バックを送った送ってないの描画
    /// </summary>
    private void ChangeSendBagInfo()
    {
        GameObject top        = transform.FindChild("BagButton").gameObject;
        UISprite background   = transform.FindChild("BagButton/Background").GetComponent<UISprite>();

		if(!IsFriend())
		{
			top.SetActive(false);
			return;
		}
		else
		{
	        top.SetActive(true);
		}

		UILabel label1        = top.transform.FindChild("Label1").GetComponent<UILabel>();
        UILabel label2        = top.transform.FindChild("LabelLastTime").GetComponent<UILabel>();

		// A friend who can be sent a bag gets the bag_on sprite with empty labels. Otherwise the
		// labels show the time left until send_open_at, formatted by Util.LastTimeTextWithin1Day.
		if(IsFriendSendBag())
        {
            label1.text = string.Empty;
            label2.text = string.Empty;
			background.spriteName = "bag_on";
        }
        else
        {
            label1.text =  L10n.Get("あと");
			label2.text = Util.LastTimeTextWithin1Day(friend.send_open_at, false);
			background.spriteName = "bag_off";
        }
    }

    public void OnClickSendBag(GameObject go)
    {
		// Clicks are ignored unless the friend can be sent a bag; the coroutine is started by its
		// name.
		if(IsFriendSendBag())
        {
            StartCoroutine("SendBagExec");
        }
    }

    private IEnumerator SendBagExec()
    {
		if(sendBagExec) yield break;
		
		sendBagExec = true;
		AudioUtil.RandomPlayVoice(AudioUtil.Words.SendBag1);

		// Callback passed to SendBag.Exec: a true result redraws this row, and a false one reloads
		// the friend info popup through MenuController.
		Action<bool> postSend = isSend =>
		{
			if(isSend)
			{
            	Draw();
			}
			else
			{
                MenuFriendInfoReload();
			}
        };

		// The SendBag component lives only for this send. It is added here, fetched back and
		// destroyed once Exec's coroutine finishes, after which the re-entry flag is cleared.
		this.gameObject.AddComponent<SendBag>();
        var sendBag__ = this.GetComponent<SendBag>();

		// 声かけ
		yield return StartCoroutine(sendBag__.Exec(friend, userDetail, postSend));

		Destroy(this.gameObject.GetComponent<SendBag>());
		sendBagExec = false;
    }

    // フレンド情報ポップアップのリロード
    private void MenuFriendInfoReload()
    {
        GameObject obj = GameObject.Find("MenuController");
        // Nothing happens when the scene has no MenuController object.
        if(obj != null)
        {
            MenuController menuCtr = obj.GetComponent<MenuController>();
            menuCtr.FriendInfoReload(true);
        }
    }
}
