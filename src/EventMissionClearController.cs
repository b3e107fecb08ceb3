/*
 * Builds the event-mission clear screen as a scrolling list. Awake hides the result background and
 * both badges, then adds rows for bingo and complete missions, then for cleared missions, then an
 * optional extra mission. Finally it sizes the list collider from the count of mission rows. Each
 * step that draws rows also sets which badge shows, so the last step to run decides the badge.
 * Both buttons share a click latch. The second button may clear a shared RefCache ad flag before
 * pushing the score dialog.
 */
using Kuchen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventMissionClearController : MonoBehaviour
{
    public GameObject missionCategoryPrefab;
    public GameObject missionListPrefab;
    public GameObject missionList2Prefab;
    public GameObject missionListExtraPrefab;
    public GameObject missionListExtraSteppedPrefab;
    public GameObject missionListExtraLabel;

    /// <summary>
    /// Local transform given to every row from CreateRenderer and to the stepped extra row; the 0.8
    /// scale shrinks rows inside the grid.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;
    private Quaternion defaultRotation = Quaternion.identity;
    private Vector3 defaultScale = new Vector3(0.8f, 0.8f, 1.0f);

    /// <summary>
    /// Click latch shared by both buttons; nothing in this class clears it, so only the first
    /// accepted click acts.
    /// </summary>
    private bool trigger;

    /// <summary>
    /// Same key string as EventMissionScoreController.UsingAdKey; writing false here makes that
    /// dialog leave the banner alone, and that dialog removes the key when destroyed.
    /// </summary>
    private const string UsingAdKey = "EventMissionScoreController.usingGoogleAdMob.ToString";

    private bool isEventMissionScore
    {
        get { return RefCache.Get<object>("runEventMissionIsScore").ToBool(); }
    }
    private bool isSkipVoice
    {
        get { return GetSkipVoice(); }
        set { SetSkipVoice(value); }
    }

    void Awake()
    {
        InitializeHideBG();
        InitializeBadge();

        // listCount counts mission rows only; category headers, the extra label and the extra rows
        // are left out of it.
        var listCount = 0;
        listCount += InitializeEventMissionBingo();
        listCount += InitializeEventMissionClear();
        // Runs after both lists so its badge choice wins, and before InitializeSlideList because
        // it may change the cell height that the collider size uses.
        InitializeExtraMission();
        InitializeSlideList(listCount);

        if (!isSkipVoice)
        {
            if (Time.frameCount % 2 == 0)
            {
                AudioUtil.PlaySingleVoice("say_mission_complete_a");
            }
            else
            {
                AudioUtil.PlaySingleVoice("say_mission_complete_b");
            }
            isSkipVoice = true;
        }

        StartCoroutine("ResourcesUnloadUnusedAssets");
    }

    /// <summary>
    /// 音声を再生済みかどうか
    /// </summary>
    private bool GetSkipVoice()
    {
        return RefCache.Contains("EventMissionClearController.skipVoice") ? RefCache.Get<string>("EventMissionClearController.skipVoice").ToBool() : false;
    }

    /// <summary>
    /// 音声を再生済みかどうかを保存
    /// </summary>
    private void SetSkipVoice(bool value)
    {
        RefCache.Set("EventMissionClearController.skipVoice", value.ToString());
    }

    public void OnClickButton1()
    {
        if (trigger)
        {
            return;
        }

        trigger = true;

        RunDialogController.ShowDialog(gameObject);
    }

    public void OnClickButton2()
    {
        if (trigger)
        {
            return;
        }

        trigger = true;
        // Only the score variant opens the EventMissionScore dialog, with the ad flag cleared
        // first; the latch is set either way.
        if (isEventMissionScore)
        {
            RefCache.Set(UsingAdKey, false.ToString());
            RunDialogController.Push("RunDialog/EventMissionScore");
            RunDialogController.ShowDialog(gameObject);
        }
    }

    private void InitializeHideBG()
    {
        RefCache.Get<GameObject>("runResultIntersBG").SetActive(false);
    }

    private void InitializeBadge()
    {
        transform.Find("Badge").gameObject.SetActive(false);
        transform.Find("BadgeExtra").gameObject.SetActive(false);
    }

    private int InitializeEventMissionBingo()
    {
        var missionBingoResource = GameData.userData.eventMissionData.missionBingo;
        if (missionBingoResource == null)
        {
            return 0;
        }

        var missionCategoryResource = GameData.userData.eventMissionData.missionCategory;
        var grid = transform.Find("ScrollView/Grid");
        // Row names are MissionList_ plus a counter. Bingo rows count from 101001, the complete
        // row uses 100001 and its label 100000, and cleared rows start at 110001. As strings they
        // therefore order label, complete, bingo, cleared.
        var num = 101000;
        var listCount = 0;
        EventMissionDataCategory.BaseCategory category = null;
        EventMissionDataList.BaseData missionData = null;

        foreach (var v in missionBingoResource)
        {
            // An entry is kept only when its key has a category or is the literal comp; any other
            // entry gets no row and no count.
            if (!missionCategoryResource.ContainsKey(v.Key) && !v.Key.Equals("comp"))
            {
                continue;
            }

            var isBingo = false;
            var isComp = false;

            var missionId = string.Empty;

            // A key found in the category table takes the bingo path, even if that key is comp.
            if (missionCategoryResource.ContainsKey(v.Key))
            {
                category = new EventMissionDataCategory.Bingo((Dictionary<string, object>)missionCategoryResource[v.Key]);
                missionData = new EventMissionDataList.Bingo((Dictionary<string, object>)v.Value);
                isBingo = true;
                missionId = string.Format("MissionList_{0}", ++num);
            }
            else
            {
                category = new EventMissionDataCategory.Comp();
                missionData = new EventMissionDataList.Comp((Dictionary<string, object>)v.Value);
                isComp = true;
                missionId = "MissionList_100001";

                // コンプリート報酬は常にOpen状態とする
                if (GameData.userData.eventMissionData.isExtraOpen)
                {
                    GameData.userData.additionalStore[Api.Key.MissionExtraOpen] = 1;
                }

                // エクストラ見出し
                if (GameData.userData.eventMissionData.extraCategory > 0)
                {
                    // The label is created just before the complete row, so in both creation order
                    // and name it comes directly above it.
                    var label = CreateRenderer<EventMissionExtraLabel>(missionListExtraLabel, "MissionList_100000", grid);
                    Util.ChangeLayersRecursively(label.transform, "NGUIPanel");
                    label.Draw(GameData.userData.eventMissionData.extraCategory);
                }
            }

            // Each kept entry yields one EventMissionList row and adds one to listCount.
            var renderer = CreateRenderer<EventMissionList>(missionListPrefab, missionId, grid);
            Util.ChangeLayersRecursively(renderer.transform, "NGUIPanel");

            renderer.isGetIcon = true;
            renderer.isViewCategoryChara = true;
            renderer.isBingo = isBingo;
            renderer.isComp = isComp;
            renderer.Draw(missionData, category);

            ++listCount;
        }

        // Reached whenever bingo data exists, even if every entry was skipped.
        transform.Find("Badge").gameObject.SetActive(true);
        transform.Find("BadgeExtra").gameObject.SetActive(false);

        return listCount;
    }

    private int InitializeEventMissionClear()
    {
        var missionClearResource = GameData.userData.eventMissionData.missionCleared;
        if (missionClearResource == null)
        {
            return 0;
        }

        var missionCategoryResource = GameData.userData.eventMissionData.missionCategory;

        var grid = transform.Find("ScrollView/Grid");
        var num = 110000;
        var listCount = 0;

        foreach (var v in missionClearResource)
        {
            // Categories without a category entry are skipped whole, missions included.
            if (!missionCategoryResource.ContainsKey(v.Key))
            {
                continue;
            }

            var category = new EventMissionDataCategory.Status((Dictionary<string, object>)missionCategoryResource[v.Key]);
            // The header takes the next number before its missions do: a category with two
            // missions uses 110001 for the header and 110002 and 110003 for its rows.
            var catRenderer = CreateRenderer<EventMissionCategoryList>(missionCategoryPrefab, string.Format("MissionList_{0}", ++num), grid);
            Util.ChangeLayersRecursively(catRenderer.transform, "NGUIPanel");
            catRenderer.Draw(category);

            var missionResource = (Dictionary<string, object>)v.Value;
            foreach (var v2 in missionResource)
            {
                var missionData = new EventMissionDataList.Cleared((Dictionary<string, object>)v2.Value);
                var renderer = CreateRenderer<EventMissionList2>(missionList2Prefab, string.Format("MissionList_{0}", ++num), grid);
                Util.ChangeLayersRecursively(renderer.transform, "NGUIPanel");
                // The row's own category part is hidden, leaving the category to the header row
                // above it.
                renderer.transform.Find("EventMissionCategory2").gameObject.SetActive(false);
                renderer.isGetIcon = true;
                // The inner dictionary key is parsed as an int and becomes bingoIndex.
                renderer.bingoIndex = v2.Key.ToInt();
                renderer.Draw(missionData, category);

                ++listCount;
            }
        }

        transform.Find("Badge").gameObject.SetActive(true);
        transform.Find("BadgeExtra").gameObject.SetActive(false);

        return listCount;
    }

    private void InitializeExtraMission()
    {
        var missionResource = GameData.userData.eventMissionData.missionExtra;
        if (missionResource == null)
        {
            return;
        }

        // When the extra data is missing, empty or not cleared, nothing is drawn and the badges
        // stay as the earlier steps left them.
        if (missionResource.Count == 0)
        {
            return;
        }

        var missionData = new EventMissionDataList.Extra(missionResource);
        if (!missionData.IsCleared())
        {
            return;
        }

        var grid = transform.Find("ScrollView/Grid");
        var renderer = CreateRenderer<EventMissionListExtra>(missionListExtraPrefab, "ExtraRenderer01", grid);
        renderer.Draw(missionData, missionResource["category_id"].ToInt(), missionResource["extra_count"].ToInt());

        // Stepped only when the string form of stepped_reward_clear equals "1".
        var isStepped = missionResource.IsMatch("stepped_reward_clear", (v) => { return v.ToString().Equals("1"); });

        if (isStepped)
        {
            // Built directly, not through CreateRenderer; the reward icon and count come from the
            // stepped_item_id, stepped_kind and stepped_item_num fields.
            var renderer2 = (GameObject)Instantiate(missionListExtraSteppedPrefab);
            var trans = renderer2.transform;
            trans.name = "ExtraRenderer10";
            trans.parent = grid;
            trans.localPosition = defaultPosition;
            trans.localRotation = defaultRotation;
            trans.localScale = defaultScale;

            var rewardIconResource = trans.Find("Reward/RewardImg").gameObject;
            var rewardNumResource = trans.Find("Reward/RewardNum").GetComponent<UILabel>();
            var rewardView = new RewardView(missionResource["stepped_item_id"].ToInt(), missionResource["stepped_kind"].ToInt(), missionResource["stepped_item_num"].ToInt());
            rewardView.SetImage(rewardIconResource, RewardView.ImageType.Icon);
            rewardView.SetRewardNum(rewardNumResource);

            var labelCleared = trans.Find("LabelCleared").GetComponent<UILabel>();
            labelCleared.text = L10n.Format("[573317][D71E1E]{0}[-]こクリア達成！[-]", missionResource["stepped_cleared_count"]);

            var scrollView = base.transform.Find("ScrollView");
            var localPosition = scrollView.localPosition;
            var uiGrid = grid.GetComponent<UIGrid>();

            // With a stepped row the cell height becomes 135 and the scroll view moves down 20
            // units. Without one it moves down 160, and BadgeExtra replaces Badge.
            uiGrid.cellHeight = 135;
            localPosition.y -= 20;

            scrollView.localPosition = localPosition;

            transform.Find("Badge").gameObject.SetActive(true);
            transform.Find("BadgeExtra").gameObject.SetActive(false);
        }
        else
        {
            var scrollView = base.transform.Find("ScrollView");
            var localPosition = scrollView.localPosition;

            localPosition.y -= 160;
            scrollView.localPosition = localPosition;

            transform.Find("Badge").gameObject.SetActive(false);
            transform.Find("BadgeExtra").gameObject.SetActive(true);
        }
    }

    private void InitializeSlideList(int listCount)
    {
        var uiGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        uiGrid.repositionNow = true;

        var scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        scrollView.ResetPosition();

        var grid = transform.Find("ScrollView").GetComponent<UIPanel>();
        grid.alpha = 1f;

        var boxCollider = uiGrid.GetComponent<BoxCollider>();
        // The collider covers listCount cells: with cellHeight 135 and 4 rows its height is 540.
        // It is sized from cell settings, since repositionNow only flags the grid to lay out on
        // its next update.
        boxCollider.size = new Vector3(uiGrid.cellWidth, uiGrid.cellHeight * listCount, 1.0f);
    }

    private T CreateRenderer<T>(GameObject prefab, string name, Transform parent) where T : MonoBehaviour
    {
        var g = (GameObject)Instantiate(prefab);
        g.name = name;
        var trans = g.transform;
        trans.parent = parent;
        trans.localPosition = defaultPosition;
        trans.localRotation = defaultRotation;
        trans.localScale = defaultScale;
        // GetComponent returns null if the prefab has no T.
        return trans.GetComponent<T>();
    }

    /// <summary>
    /// 不要なアセットを開放する
    /// </summary>
    private IEnumerator ResourcesUnloadUnusedAssets()
    {
        // Same eight-frame wait and single-sweep guard as the other clear screens.
        for (var i = 0; i < 8; ++i)
        {
            yield return null;
        }

        if (!AssetSweeper.isRunning)
        {
            AssetSweeper.UnloadUnusedAssets();
        }
    }
}
