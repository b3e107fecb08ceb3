/*
 * Parses a nested server dictionary into a read-only snapshot of one marathon event: its settings
 * and status, the owner's distances and daily-challenge progress, and optional ranking lists,
 * group rewards and challenge rewards. All properties have private setters, so the constructor is
 * the only writer and a newer snapshot needs a new instance. The status helpers combine
 * eventStatus and rankingStatus, and the string helpers turn those and the stored numbers into
 * display text through L10n. The nested types each parse one list element, and RewardItem is
 * shared by group rewards and challenge rewards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Kuchen;

public class MarathonData
{
    /// <summary>
    /// Values match the server's event_status integer. The constructor casts without checking, so
    /// an unlisted number makes IsEventEnable true while IsEventAlive, IsEventAggregate and
    /// IsEventResult all return false.
    /// </summary>
    public enum EventStatus {
        Close = 0,
        Alive = 1,
        Aggregate = 2,
        Result = 3,
    }

    public enum RankingStatus {
        Open = 1,
        Aggregate = 2,
    }

    public int marathonId { get; private set; }
    public string title { get; private set; }
    public DateTime endAt { get; private set; }
    public DateTime aggregateEndAt { get; private set; }
    public DateTime resultEndAt { get; private set; }
    public int stageNo { get; private set; }
    public string helpAssetBundleName { get; private set; }
    public EventStatus eventStatus { get; private set; }
    public RankingStatus rankingStatus { get; private set; }

    public List<object> recommend { get; private set; }
    public long maxDistance { get; private set; }
    public long maxDistanceToday { get; private set; }

    public RankingRanker rankingOwner { get; private set; }

    public int challengeClearedNo { get; private set; }
    public bool challengeAllCleared { get; private set; }
    public long challengeRewardDistance { get; private set; }
    public string challengeRewardName { get; private set; }
    public ItemType.Kind challengeRewardKind { get; private set; }
    public int challengeRewardNum { get; private set; }

    public int rankingUpdateMinute { get; private set; }
    public int nextRankingGroupNo { get; private set; }
    public int nextRankingGroupTop { get; private set; }
    public int nextRankingGroupLast { get; private set; }
    public long nextRankingBorder { get; private set; }
    public List<RankingRanker> rankerUsers { get; private set; }
    public List<RankingRanker> rankerThresholdUsers { get; private set; }
    public List<RankingRanker> rankerFriendUsers { get; private set; }

    public List<RankingGroup> rankingGroups { get; private set; }
    public List<DailyChallenge> dailyChallenges { get; private set; }

	/// <summary>
	/// A missing marathon_event_data, marathon_owner_data or user_data throws KeyNotFoundException,
	/// as does any key read here without a ContainsKey check. Only recommend and
	/// marathon_ranking_data, with its checked keys, are optional.
	/// </summary>
	public MarathonData(Dictionary<string, object> param) {
		Dictionary<string, object> eventData = param["marathon_event_data"] as Dictionary<string, object>;
		Dictionary<string, object> ownerData = param["marathon_owner_data"] as Dictionary<string, object>;
		Dictionary<string, object> ownerUserData = ownerData["user_data"] as Dictionary<string, object>;
		this.marathonId = eventData["marathon_id"].ToInt();
		this.title = eventData["title"].ToString();
		// DateTime.Parse uses the current thread culture and throws FormatException on text it
		// cannot read.
		this.endAt = DateTime.Parse(eventData["end_at"].ToString());
		this.aggregateEndAt = DateTime.Parse(eventData["aggregate_end_at"].ToString());
		this.stageNo = eventData["stage_no"].ToInt();
		this.helpAssetBundleName = eventData["help_assetbundle_name"].ToString();
		this.resultEndAt = DateTime.Parse(eventData["result_end_at"].ToString());
		this.eventStatus = (EventStatus)eventData["event_status"].ToInt();
		this.rankingStatus = (RankingStatus)eventData["ranking_status"].ToInt();

        // A missing key gives an empty list, but a present value that is not a List<object>
        // becomes null through the as cast.
        this.recommend = eventData.ContainsKey("recommend") ? eventData["recommend"] as List<object> : new List<object>();

		this.maxDistance = ownerData["max_distance"].ToLong();
		this.maxDistanceToday = ownerData["max_distance_today"].ToLong();

		this.challengeClearedNo = ownerData["challenge_cleared_no"].ToInt();
		this.challengeAllCleared = ownerData["challenge_all_cleared"].ToInt() == 1 ? true : false;
		// When all challenges are cleared the reward fields keep their defaults. The
		// daily-challenge reward text reads them only when challengeAllCleared is false.
		if ( ! challengeAllCleared ) {
			this.challengeRewardDistance = ownerData["challenge_reward_distance"].ToLong();
			this.challengeRewardName = ownerData["challenge_reward_name"].ToString();
			this.challengeRewardKind = (ItemType.Kind)ownerData["challenge_reward_kind"].ToInt();
			this.challengeRewardNum = ownerData["challenge_reward_num"].ToInt();
		}

		this.rankingOwner = new RankingRanker(ownerUserData);

		// Without marathon_ranking_data these defaults stand: empty lists, a zero border, and the
		// owner's current group as the next group.
		this.rankingUpdateMinute = 0;
		this.rankerUsers = new List<RankingRanker>();
		this.rankerThresholdUsers = new List<RankingRanker>();
		this.rankerFriendUsers = new List<RankingRanker>();
		this.nextRankingGroupNo = this.rankingOwner.rankingGroupNo;
		this.nextRankingGroupTop = 0;
		this.nextRankingGroupLast = 0;
		this.nextRankingBorder = 0;
		this.rankingGroups = new List<RankingGroup>();
		this.dailyChallenges = new List<DailyChallenge>();
		// Friend data, group rewards and daily challenges are read only inside this block, so
		// without ranking data those lists stay empty even if their own keys exist.
		if ( param.ContainsKey("marathon_ranking_data") ) {
			Dictionary<string, object> rankingData = param["marathon_ranking_data"] as Dictionary<string, object>;
			this.rankingUpdateMinute = rankingData["ranking_update_minute"].ToInt();
			if ( rankingData.ContainsKey("next_ranking_group_no") ) {
				this.nextRankingGroupNo = rankingData["next_ranking_group_no"].ToInt();
				this.nextRankingGroupTop = rankingData["next_ranking_group_top"].ToInt();
				this.nextRankingGroupLast = rankingData["next_ranking_group_last"].ToInt();
				this.nextRankingBorder = rankingData["next_ranking_border"].ToLong();
			}
			if ( rankingData.ContainsKey("rankers") ) {
				List<object> list = rankingData["rankers"] as List<object>;
				// Each element must be a Dictionary<string, object>, or the cast throws
				// InvalidCastException.
				this.rankerUsers = list.ConvertAll(delegate(object o) {
					return new RankingRanker((Dictionary<string, object>)o);
				});
			}
			if ( rankingData.ContainsKey("thresholds") ) {
				List<object> list = rankingData["thresholds"] as List<object>;
				this.rankerThresholdUsers = list.ConvertAll(delegate(object o) {
					return new RankingRanker((Dictionary<string, object>)o);
				});
			}

			// marathon_ranking_data_friend must exist whenever ranking data does, because the
			// indexer throws otherwise.
			Dictionary<string, object> friendRankingData = param["marathon_ranking_data_friend"] as Dictionary<string, object>;
			if ( friendRankingData.ContainsKey("friends") ) {
				List<object> list = friendRankingData["friends"] as List<object>;
				this.rankerFriendUsers = list.ConvertAll(delegate(object o) {
					return new RankingRanker((Dictionary<string, object>)o);
				});
			}

			if ( param.ContainsKey("marathon_ranking_group_rewards") ) {
				List<object> list = param["marathon_ranking_group_rewards"] as List<object>;
				foreach ( object obj in list ) {
					this.rankingGroups.Add(new RankingGroup((Dictionary<string, object>)obj));
				}
			}

			if ( param.ContainsKey("marathon_daily_challenge_rewareds") ) {
				List<object> list = param["marathon_daily_challenge_rewareds"] as List<object>;
				foreach ( object obj in list ) {
					this.dailyChallenges.Add(new DailyChallenge((Dictionary<string, object>)obj));
				}
			}
		}
	}

    public bool IsEventEnable() {
        return this.eventStatus != EventStatus.Close;
    }

    public bool IsEventAlive() {
        return this.eventStatus == EventStatus.Alive;
    }

    public bool IsEventAggregate() {
        return this.eventStatus == EventStatus.Aggregate;
    }

    public bool IsEventResult() {
        return this.eventStatus == EventStatus.Result;
    }

    /// <summary>
    /// For example, rankingStatus Open with eventStatus Aggregate gives false, so RankingNo shows
    /// the aggregating text and the main ranking panel shows the ranking-over button.
    /// </summary>
    public bool IsRankingOpen() {
        if ( this.rankingStatus != RankingStatus.Open )  return false;
        return IsEventAlive() || IsEventResult();
    }

    public string EventTitle() {
        // The deadline pattern comes from L10n but is applied under ja-JP, so the weekday name
        // follows that culture whatever the device setting. Other statuses return the bare title.
        if ( IsEventAlive() ) {
            return string.Format("{0} {1}", this.title, this.endAt.ToString(L10n.Get("M/d(ddd)H:mmまで"), new CultureInfo("ja-JP")));
        }
        return this.title;
    }

    //最大距離表示
    public string MaxDistance(string stringFormat = "{0:#,0}") {
        // The default pattern only groups digits, e.g. 12345 gives "12,345" with the current
        // culture's separator. MarathonMainRanking passes "{0:#,0}m" to get "12,345m".
        return string.Format(stringFormat, this.maxDistance);
    }

    // 本日の最大距離表示
    public string MaxDistanceToday(string stringFormat = "{0:#,0}") {
        return string.Format(stringFormat, this.maxDistanceToday);
    }

    // デイリーチャレンジ次報酬
    public string DailyChallengeNextReward() {
        if ( this.challengeAllCleared ) {
            return L10n.Get("デイリーチャレンジクリアおめでとう！");
        }
        // The distance is grouped before insertion, e.g. 5000 becomes "5,000". It is then joined
        // with the reward name, count and ItemType's unit text inside color tags. The NGUI variant
        // below builds the same message with bracket color codes.
        return L10nuGUI.Format("<color=#ffd605>{0}m</color>達成で<color=#ffd605>{1} {2}{3}</color>ゲット！", string.Format("{0:#,0}", this.challengeRewardDistance),
            this.challengeRewardName, this.challengeRewardNum, ItemType.UnitKindStr(this.challengeRewardKind));
    }

    // デイリーチャレンジ次報酬
    public string DailyChallengeNextRewardNGUI() {
        if ( this.challengeAllCleared ) {
            return L10n.Get("デイリーチャレンジクリアおめでとう！");
        }
        return L10n.Format("[ffd605]{0}m[-]達成で[ffd605]{1} {2}{3}[-]ゲット！", string.Format("{0:#,0}", this.challengeRewardDistance),
            this.challengeRewardName, this.challengeRewardNum, ItemType.UnitKindStr(this.challengeRewardKind));
    }

    // ランキング表示
    public string RankingNo() {
        // A ranking that is not open gives the aggregating text, a positive owner no gives the
        // rank, and 0 or below gives the out-of-ranking text.
        if ( !IsRankingOpen() ) return L10n.Get("集計中");
        if ( this.rankingOwner.no > 0 ) return L10n.Format("{0}位", this.rankingOwner.no);
        return L10n.Get("ランキング外");
    }

    // 次ランキンググループ表示
    public string NextRankingBorder() {
        // Group 1 is the top group and gets a fixed message. Otherwise equal top and last show one
        // rank, and anything else shows a range, e.g. top 101, last 500, border 12345 gives
        // "101〜500位 12,345m…".
        if ( this.rankingOwner.rankingGroupNo == 1 ) return L10n.Get("現在のさいこうグループだゾ！");
        if ( this.nextRankingGroupTop == this.nextRankingGroupLast ) {
            return L10n.Format("{0}位 {1:#,0}mをこえよう！", this.nextRankingGroupLast, this.nextRankingBorder);
        }
        return L10n.Format("{0}〜{1}位 {2:#,0}mをこえよう！", this.nextRankingGroupTop, this.nextRankingGroupLast, this.nextRankingBorder);
    }

    // 次ランキンググループ表示
    public bool IsViewNextRankingBorder() {
        // Returns true in group 1 so the top-group message shows. Otherwise it needs a positive
        // border, which is set only when next_ranking_group_no came with the ranking data.
        if ( this.rankingOwner.rankingGroupNo == 1 ) return true;
        if ( this.nextRankingBorder > 0 ) return true;
        return false;
    }

    // デイリーチャレンジバッジ表示
    public bool IsDailyChallengeBadgeView() {
        if ( ! IsEventAlive() ) return false;
        return !this.challengeAllCleared;
    }

    // チュートリアル
    string ViewTutorialKey() {return GamePlayerPrefs.MarathonTutorial; }
    public bool IsViewTutorial() {
        // Prefs hold the marathonId of the last shown tutorial. While the event is alive this is
        // true when the key is absent or holds another id, so each new marathon shows the tutorial
        // once.
        if ( ! IsEventAlive() ) return false;
        if ( ! GamePlayerPrefs.KeyExists(ViewTutorialKey()) ) {
            return true;
        }
        if ( GamePlayerPrefs.Get(ViewTutorialKey()) != marathonId.ToString() ) {
            return true;
        }
        return false;
    }
    public void ViewTutorial() {
        // Deleting then saving leaves the key holding this marathonId, after which IsViewTutorial
        // is false for this event.
        GamePlayerPrefs.Delete(ViewTutorialKey());
        GamePlayerPrefs.Save(ViewTutorialKey(), marathonId.ToString());
    }

    // マラソンランキング
    public class RankingRanker {
        public int playerId { get; private set; }
        public string nickname { get; private set; }
        public int cardId { get; private set; }
        public int level { get; private set; }
        public int rankingGroupNo { get; private set; }
        public int no { get; private set; }
        public long distance { get; private set; }
        /// <summary>
        /// Each entry needs all seven keys. RankingNo shows a no of 0 or below as outside the
        /// ranking, and FriendRankingNo shows it as an empty string.
        /// </summary>
        public RankingRanker(Dictionary<string, object> param) {
			this.playerId = param["player_id"].ToInt();
			this.nickname = param["nickname"].ToString();
			this.cardId = param["card_id"].ToInt();
			this.level = param["level"].ToInt();
			this.rankingGroupNo = param["ranking_group_no"].ToInt();
			this.no = param["no"].ToInt();
			this.distance = param["distance"].ToLong();
        }

        /// <summary>
        /// Compares against GameData.appPlayerId. MarathonRankingRanker uses this to choose the
        /// owner background.
        /// </summary>
        public bool IsOwner() {
            return this.playerId == GameData.appPlayerId;
        }

        public string DistanceStr() {
            return string.Format("{0:#,0}m", this.distance);
        }

        public string RankingNo() {
            if ( this.no > 0 ) return L10n.Format("{0}位", this.no);
            return L10n.Get("ランキング外");
        }

        public string FriendDistanceStr() {
            // A distance of 0 or below shows the no-record text instead of "0m".
            if ( this.distance > 0 ) return DistanceStr();
            return L10n.Get("記録無し");
        }

        public string FriendRankingNo() {
            if ( this.no > 0 ) return L10n.Format("全国{0}位", this.no);
            return "";
        }
    }
    // マラソンランキング報酬
    public class RankingGroup {
        public int rankingGroupNo { get; private set; }
        public int rankTop { get; private set; }
        public int rankLast { get; private set; }
        public bool isLast { get; private set; }
        public List<object> rewards { get; private set; }
        public RankingGroup(Dictionary<string, object> param) {
            this.rankingGroupNo = param["ranking_group_no"].ToInt();
            this.rankTop = param["rank_top"].ToInt();
            this.rankLast = param["rank_last"].ToInt();
            this.isLast = param["is_last"].ToInt() == 1 ? true : false;
            // The as cast leaves rewards null when the value is not a List<object>.
            this.rewards = param["rewards"] as List<object>;
        }
        public List<RewardItem> RewardAll() {
            // After Util.ConvertListObjectToDictionary, each entry must hold item_id, kind and
            // item_num, giving one RewardItem per entry in list order.
            var list = Util.ConvertListObjectToDictionary(this.rewards);
            return list.ConvertAll(delegate(Dictionary<string, object> d) {
                return new RewardItem(d["item_id"].ToInt(), d["kind"].ToInt(), d["item_num"].ToInt());
            });
        }
        public string rankingGroupRankingStr() {
            // The equality test runs first, so a last group with equal bounds still shows one
            // rank. Otherwise the last group is open-ended, e.g. rankTop 1001 gives "1001位〜", and
            // other groups show a range.
            if ( this.rankTop == this.rankLast ) return L10n.Format("{0}位", this.rankLast);
            if ( this.isLast ) return L10n.Format("{0}位〜", this.rankTop);
            return L10n.Format("{0}〜{1}位", this.rankTop, this.rankLast);
        }
    }
    // マラソンデイリーチャレンジ報酬
    public class DailyChallenge {
        public int no { get; private set; }
        public long distance { get; private set; }
        public RewardItem reward { get; private set; }
        public DailyChallenge(Dictionary<string, object> param) {
            this.no = param["no"].ToInt();
            this.distance = param["distance"].ToLong();
            this.reward = new RewardItem(param["item_id"].ToInt(), param["kind"].ToInt(), param["item_num"].ToInt());
        }
        public string DistanceStr() {
            return L10n.Format("{0:#,0}m", this.distance);
        }
    }
    // 報酬アイテム
    public class RewardItem {
        public int itemId { get; private set; }
        public ItemType.Kind kind { get; private set; }
        public int itemNum { get; private set; }

        public RewardItem(int itemId__, int kind__, int itemNum__) {
            this.itemId = itemId__;
            // kind is cast unchecked and GetRewardView casts it back to int, so the server's
            // number passes through unchanged.
            this.kind = (ItemType.Kind)kind__;
            this.itemNum = itemNum__;
        }
        public RewardView GetRewardView() {
            return new RewardView(itemId, (int)kind, itemNum);
        }
    }
}
