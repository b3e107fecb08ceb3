/*
 * Holds one user's state for a points event, built from a server response dictionary plus master
 * step tables, and answers questions about it. The constructor parses every field, reads the
 * "galaxy_achieve_all" and "galaxy_achieve_self" master lists and then caps the point totals.
 * Three half-open time windows chain from startAt through endAt and aggregateEndAt to resultEndAt,
 * and each check reads the clock anew through Util.DateTimeNow. Step lookups search the cached
 * master rows by their "no" value. Whether the tutorial has been seen is tracked by storing the
 * event number in GamePlayerPrefs.
 */
using System.Linq;
using System;
using System.Collections.Generic;

public class GalaxyData
{
    /// クエストの状態
    public ExtraStatus extraStatusSelf { get; private set; }
    public int extraClearCountSelf { get; private set; }
    /// <summary>
    /// True for any stored value other than 0, including integers that match no enum member, since
    /// the constructor casts the raw int without checking it.
    /// </summary>
    public bool isExtraSelf { get { return extraStatusSelf != ExtraStatus.NONE; } }

    public enum ExtraStatus : int
    {
        NONE = 0,
        OPEN = 1,
        NEXT = 2,
        RELEASE = 9
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GalaxyData"/> class.
    /// </summary>
    /// <param name="data__">The data__.</param>
    public GalaxyData(Dictionary<string, object> data__)
    {
        // Every key read with an indexer must be present in the response, or the lookup throws;
        // the date fields are parsed with the current culture.
        this.eventNo            = data__["galaxy_event_no"].ToInt();
        this.startAt            = DateTime.Parse(data__["galaxy_start_at"].ToString());
        this.endAt              = DateTime.Parse(data__["galaxy_end_at"].ToString());
        this.aggregateEndAt     = DateTime.Parse(data__["galaxy_aggregate_end_at"].ToString());
        this.resultEndAt        = DateTime.Parse(data__["galaxy_result_end_at"].ToString());
        // The flag holds only when the callback finds the value's string to be exactly "1", so
        // "true" or "01" give false.
        this.isLastSpart        = data__.IsMatch("galaxy_last_spart", v => (v.ToString() == "1"));
        this.eventLogs          = (List<object>)data__["galaxy_logs"];
        joinEventMinPoint       = data__["galaxy_join_event_min_point"].ToInt();
        friendPlusPoint         = data__["galaxy_friend_plus_point"].ToInt();
        // Point totals are parsed as long and may exceed the cap until ValidateData runs at the
        // end of the constructor.
        this.pointAll           = long.Parse(data__["galaxy_point_all"].ToString());
        this.pointSelf          = long.Parse(data__["galaxy_point_self"].ToString());
        this.achieveAllClear    = data__.IsMatch("galaxy_achieve_all_clear", v => (v.ToString() == "1"));
        this.achieveNoAll       = data__["galaxy_achieve_no_all"].ToInt();
        this.achieveNoSelf      = data__["galaxy_achieve_no_self"].ToInt();
        this.eventLastResult    = data__.IsMatch("galaxy_last_result", v => (v.ToString() == "1"));

        achievesAll             = GameData.masterData.GetList("galaxy_achieve_all");
        // The best step is the highest "no" in the master list; LINQ Max throws if the list has no
        // rows.
        achieveNoAllBest        = achievesAll.Select(m => m["no"].ToInt()).Max();
        achievesSelf            = GameData.masterData.GetList("galaxy_achieve_self");
        achieveNoSelfBest       = achievesSelf.Select(m => m["no"].ToInt()).Max();

        // The raw int is cast straight to ExtraStatus, so a value such as 5 is kept as is and only
        // counts as "not NONE".
        extraStatusSelf         = (ExtraStatus)data__["galaxy_extra_status"].ToInt();
        extraClearCountSelf     = data__["galaxy_extra_clear_count_self"].ToInt();

        helpAssetBundleName     = data__["help_assetbundle_name"].ToString();

        // Must stay after the point fields are set, because it clamps them in place.
        ValidateData();
    }
 
    /// イベント番号
    public int eventNo { get; private set; }

    /// 開始日
    public DateTime startAt { get; private set; }

    /// 終了日
    public DateTime endAt { get; private set; }

    /// 集計終了日
    public DateTime aggregateEndAt { get; private set; }

    /// 結果発表終了日
    public DateTime resultEndAt { get; private set; }

    /// ラストスパートかどうか
    public bool isLastSpart { get; private set; }

    /// 獲得ポイント合計
    public long pointAll { get; private set; }

    /// 獲得ポイント
    public long pointSelf { get; private set; }

    /// 全体ステップクリア
    public bool achieveAllClear { get; private set; }

    /// 全体ステップ
    public int achieveNoAll { get; private set; }

    /// 個別ステップ
    public int achieveNoSelf { get; private set; }

    /// 切り取れたかどうか
    public bool eventLastResult { get; private set; }

    /// ログ
    public List<object> eventLogs { get; private set; }

    /// イベント最小ポイント
    public int joinEventMinPoint { get; private set; }

    /// フレンドポイント
    public int friendPlusPoint { get; private set; }

    /// 全体最大ステップ
    public int achieveNoAllBest { get; private set; }

    /// 個別最大ステップ
    public int achieveNoSelfBest { get; private set; }

    /// 全体ステップマスタ
    public List<Dictionary<string, string>> achievesAll { get; private set; }

    /// 個別ステップマスタ
    public List<Dictionary<string, string>> achievesSelf { get; private set; }

    /// ヘルプ用アセットバンドル名
    public string helpAssetBundleName { get; private set; }

    /// <summary>
    /// UFOptがオーバーフローしないように隅きり
    /// </summary>
    private void ValidateData()
    {
        // Clamps both totals from above only, for example 1500000000000 becomes 999999999999;
        // negative values pass through unchanged.
        const long maxUfopt = 999999999999;
        if (pointAll > maxUfopt)  pointAll = maxUfopt;
        if (pointSelf > maxUfopt)  pointSelf = maxUfopt;
    }

    /// <summary>
    /// イベント判定
    /// </summary>
    public bool IsEventEnable()
    {
        // The three windows are checked in reverse order, but the result is the same: true
        // anywhere from startAt up to, but not including, resultEndAt, provided the four dates are
        // in ascending order.
        if (IsResultOpen()) return true;
        if (IsAggregate()) return true;
        if (IsEventOpen()) return true;
        return false;
    }

    /// <summary>
    /// イベント開催中かどうかを判定する.
    /// </summary>
    public bool IsEventOpen()
    {
        var now = Util.DateTimeNow();
        // Includes startAt and excludes endAt, so at the moment endAt is reached IsAggregate takes
        // over and the windows never overlap.
        return now >= startAt && endAt > now;
    }

    /// <summary>
    /// イベント閲覧中かどうかを判定する.
    /// </summary>
    public bool IsAggregate()
    {
        var now = Util.DateTimeNow();
        // Runs from endAt, inclusive, up to aggregateEndAt, exclusive.
        return now >= endAt && aggregateEndAt > now;
    }

    /// <summary>
    /// イベント結果発表中かどうかを判定する.
    /// </summary>
    public bool IsResultOpen()
    {
        var now = Util.DateTimeNow();
        // Runs from aggregateEndAt, inclusive, up to resultEndAt, exclusive; at resultEndAt and
        // later IsEventEnable returns false.
        return now >= aggregateEndAt && resultEndAt > now;
    }

    /// <summary>
    /// イベント参加しているかを判定する.
    /// </summary>
    public bool IsJoinEvent()
    {
        // A minimum of 0 counts every user as joined, including those with no points.
        return (pointSelf >= joinEventMinPoint);
    }

    /// <summary>
    /// イベント期間表示
    /// </summary>
    public string EventPeriod()
    {
        // The ja-JP culture makes "ddd" give the Japanese short weekday name whatever the device
        // locale is.
        return string.Format("{0}\u0008〜{1}まで",
                             startAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")),
                             endAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")));
    }

    public string AggregatePeriod()
    {
        return string.Format("{0}\u0008〜{1}まで",
                             endAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")),
                             aggregateEndAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")));
    }

    public string ResultPeriod()
    {
        return string.Format("{0}\u0008〜{1}まで",
                             aggregateEndAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")),
                             resultEndAt.ToString("M/d(ddd)H:mm", new System.Globalization.CultureInfo("ja-JP")));
    }

    /// <summary>
    /// 全体達成状態を取得する.
    /// </summary>
    public GalaxyAchieveAll GetAchieveAll(int achieveNo)
    {
        // The match compares strings, so a master value such as "05" is not found for step 5; null
        // is returned when no row matches.
        var data = achievesAll.Find(m => m["no"] == achieveNo.ToString());
        if (data == null) return null;
        return (GalaxyAchieveAll)data;
    }
    public GalaxyAchieveAll GetAchieveAllNow()
    {
        return GetAchieveAll(achieveNoAll);
    }
    public GalaxyAchieveAll GetAchieveAllNext()
    {
        // Returns null once the current step is the last one in the master list, for example step
        // 6 when the best step is 5, so callers must handle null.
        return GetAchieveAll(achieveNoAll + 1);
    }
    public GalaxyAchieveAll GetAchieveAllBest()
    {
        return GetAchieveAll(achieveNoAllBest);
    }

    /// <summary>
    /// 個人達成状態を取得する.
    /// </summary>
    public GalaxyAchieveSelf GetAchieveSelf(int achieveNo)
    {
        var data = achievesSelf.Find(m => m["no"] == achieveNo.ToString());
        if (data == null) return null;
        return (GalaxyAchieveSelf)data;
    }
    public GalaxyAchieveSelf GetAchieveSelfNow()
    {
        return GetAchieveSelf(achieveNoSelf);
    }
    public GalaxyAchieveSelf GetAchieveSelfNext()
    {
        return GetAchieveSelf(achieveNoSelf + 1);
    }
    public GalaxyAchieveSelf GetAchieveSelfBest()
    {
        return GetAchieveSelf(achieveNoSelfBest);
    }

    /// <summary>
    /// 個人EX達成状態を取得する.
    /// </summary>
    public GalaxyAchieveExtraSelf GetAchieveExtraSelf()
    {
        // Uses only the first row of the extra master list; it gives null when the list is empty.
        return (GalaxyAchieveExtraSelf)GameData.masterData.GetList("galaxy_achieve_extra_self").FirstOrDefault();
    }

    public bool IsNeedRecommendCosplay()
    {
        // The two flags are combined after the loop: the result is true only when a recommended
        // card is owned but none is equipped.
        var userCardHas = false;
        var recommendCard = false;
        var recommendMap = GameData.masterData.GetList("galaxy_recommend");
        var equipCard = GameData.userData.GetInt(Api.Key.EquipCardID);
        var ownCards = GameData.userData.GetList(Api.Key.Card);

        if (recommendMap == null) return false;

        foreach (GalaxyRecommend recommend in recommendMap)
        {
            // 現在づけているかどうか
            if (equipCard == recommend.mainId)
            {
                // Finding the equipped card ends the scan at once, and the result is then false
                // whatever is owned.
                recommendCard = true;
                break;
            }

            // IDs are compared as strings, so the owned card list and the master list may hold the
            // numbers in different types.
            var ownData = ownCards.Find(d => d["id"].ToString() == recommend.mainId.ToString());
            if (ownData == null) continue;

            // 手元に持っているかどうか
            userCardHas = true;
        }

        // 推奨している
        if (recommendCard) return false;

        // 持っていないので表示しない
        if (!userCardHas) return false;

        return true;
    }
 
    /// <summary>
    /// 次の特別日を取得する.
    /// </summary>
    public static GalaxySpecialtime TargetSpecialTime()
    {
        var specialTimes = GameData.masterData.GetList("galaxy_specialtime");
        if (specialTimes != null)
            return specialTimes.ConvertAll(m => (GalaxySpecialtime)m).OrderBy(st => st.startAtUnixTime).FirstOrDefault();
        return null;            
    }

    /// <summary>
    /// チュートリアルを開いたか判定するキー
    /// </summary>
    private string ViewTutorialKey()
    {
        return GamePlayerPrefs.GalaxyTutorial;
    }

    /// <summary>
    /// チュートリアルを開いたかどうかを判定する.
    /// </summary>
    public bool IsViewTutorial()
    {
        if (!IsEventOpen()) return false;
        if (!GamePlayerPrefs.KeyExists(ViewTutorialKey())) return true;
        // The stored value is an event number, so a new event with a different eventNo shows the
        // tutorial again, even after it was seen for an earlier event.
        if (GamePlayerPrefs.Get(ViewTutorialKey()) != eventNo.ToString()) return true;
        return false;
    }

    /// <summary>
    /// チュートリアルを表示したため、次からは表示しないようにする.
    /// </summary>
    public void ViewTutorial()
    {
        // Overwrites the stored value with the current event number, which makes IsViewTutorial
        // return false for this event from now on.
        GamePlayerPrefs.Delete(ViewTutorialKey());
        GamePlayerPrefs.Save(ViewTutorialKey(), eventNo.ToString());
    }

    /// <summary>
    /// 連続起動対策で状態初期化
    /// </summary>
    public void PreRefresh()
    {
        // Resets only the total and the clear flag; pointSelf and the step numbers keep their
        // values until a new instance is built.
        pointAll = 0;
        achieveAllClear = false;
    }
}
