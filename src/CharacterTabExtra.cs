/*
 * Builds the event-mission tab on the character screen. Awake caches child objects by name and
 * hooks the tab click. Draw then fills the tab from the user's extra-mission JSON, and SetClickTab
 * switches it on or off. When the JSON flags a stepped reward, a reward panel is shown and the
 * mission list shifts left to make room.
 */
using UnityEngine;

/// <summary>
/// キャラ画面に表示されるイベントミッション用タブ
/// </summary>
public class CharacterTabExtra : CharacterTabBase {

    /// <summary>
    /// Draw instantiates this prefab and parents it under the TabCharacter object.
    /// </summary>
    public GameObject missionListExtraPrefab;

    private UIButton uiButton;
    private GameObject tabObj;
    private GameObject tabCharaObj;
    private GameObject skippedReward;
    private EventMissionListExtra eventMissionList;


    /// <summary>
    /// Draw and SetClickTab use the objects cached here, so Awake must run before them.
    /// </summary>
    void Awake()
    {
        tabObj = transform.FindChild("Tab").gameObject;
        tabCharaObj = transform.FindChild("TabCharacter").gameObject;
        skippedReward = tabCharaObj.transform.FindChild("Reward").gameObject;

        uiButton = tabObj.transform.GetComponent<UIButton>();

        UIEventListener.Get(tabObj).onClick = OnClickCategory;

        tabCharaObj.transform.FindChild("Label2").GetComponent<UILabel>().text = L10n.Get("ミッションクリアすると次のミッションが出るゾ！");
    }

    /// <summary>
    /// キャラ画面に表示されるタブを表示する
    /// </summary>
    public override void Draw()
    {
        Vector3 position = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(1, 1, 1);
        Quaternion rotation = Quaternion.identity;

        // This JSON supplies category_id, extra_count and every stepped_* value read below.
        var jsonData = GameData.userData.eventMissionData.missionExtra;
        var extraData = new EventMissionDataList.Extra(jsonData);

        GameObject eventMissionListExtraObj = GameObject.Instantiate(missionListExtraPrefab) as GameObject;
        eventMissionListExtraObj.transform.parent = tabCharaObj.transform;
        eventMissionListExtraObj.transform.localPosition = position;
        eventMissionListExtraObj.transform.localRotation = rotation;
        eventMissionListExtraObj.transform.localScale = scale;
        // This is the default offset, and it replaces the zero position set just above.
        eventMissionListExtraObj.transform.localPosition = new Vector3(0f, -33f, 0f);

        eventMissionList = eventMissionListExtraObj.GetComponent<EventMissionListExtra>();
        eventMissionList.Draw(extraData , jsonData["category_id"].ToInt(), jsonData["extra_count"].ToInt());
        
        // ミッションスキップのご褒美獲得表示
        if (jsonData.IsMatch("stepped_reward", v => v.ToString() == "1"))
        {
            // This block runs only when stepped_reward's string form is exactly "1".
            GameObject steppedRewardImgObj = skippedReward.transform.Find("RewardImg").gameObject;
            UILabel steppedRewardLabel = skippedReward.transform.Find("RewardNum").GetComponent<UILabel>();
            RewardView steppedRewardIcon = new RewardView(
                jsonData["stepped_item_id"].ToInt(),
                jsonData["stepped_kind"].ToInt(),
                jsonData["stepped_item_num"].ToInt()
            );
            steppedRewardIcon.SetImage(steppedRewardImgObj, RewardView.ImageType.Icon);
            steppedRewardIcon.SetRewardNum(steppedRewardLabel);

            UILabel skippedLabelTop = skippedReward.transform.FindChild("LabelTop").GetComponent<UILabel>();
            UILabel skippedLabelBottom = skippedReward.transform.FindChild("LabelBottom").GetComponent<UILabel>();
            // The {0} slot takes stepped_last_count, the number of clears still needed.
            skippedLabelTop.text = L10n.Format("[573317]あと[D71E1E]{0}[-]こ\nクリアで[-]", jsonData["stepped_last_count"]);
            skippedLabelBottom.text = L10n.Get("ゲット！");

            skippedReward.SetActive(true);
            // The list moves from x = 0 to x = -70 so the reward panel beside it stays visible.
            eventMissionListExtraObj.transform.localPosition = new Vector3(-70f, -33f, 0f);
        }

        //Tabの拡大率を設定する
        SetTabTransform(tabObj);
    }


    /// <summary>
    /// The active tab disables its button so it can't be clicked again; an inactive tab re-enables
    /// the button and hides its content.
    /// </summary>
    protected override void SetClickTab( bool isActive ){

        if( isActive ){
            uiButton.enabled = false;
            tabCharaObj.SetActive(true);
        }else{
            uiButton.enabled = true;
            tabCharaObj.SetActive(false);
        }
    }
    /// <summary>
    /// This index goes to onClickCategory when the tab is clicked.
    /// </summary>
    public int tabExtraIndex = 1;
    public override void OnClickCategory( GameObject go ){
        onClickCategory( tabExtraIndex, false );
    }
}
