/*
 * DailyMission lists the day's missions. Awake reads the mission dictionary, the current rank and
 * the reset time from additionalStore and fills three note labels. Start builds one
 * DailyMissionSheet and one DailyMount per mission. It then selects the current rank, which
 * highlights that mount and fills the sheet. Mount clicks come back through OnClickDailyMount.
 * DailyNextMission is the modal shown after a clear: it finds the mission matching the current
 * rank, shows it on a smaller sheet and prints the reset date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMission : DialogBase {

    public GameObject missionSheetPrefab;
    /// <summary>
    /// Instantiated once per mission into the grid in Start.
    /// </summary>
    public GameObject missionMonutPrefab;

    private DailyMissionSheet dailyMissionSheet;
	/// <summary>
	/// Filled in Awake from the values of the mission dictionary in its enumeration order; the keys
	/// are not used.
	/// </summary>
	private List<Dictionary<string, object>> missionList = new List<Dictionary<string, object>>();
    private List<DailyMount> mountList = new List<DailyMount>();
    /// <summary>
    /// Read in Awake and selected once at the end of Start.
    /// </summary>
    private int crrentMissionRank;

    protected override void Awake()
    {
		Dictionary<string, object> missionDict = (Dictionary<string, object>)GameData.userData.additionalStore[Api.Key.MissionList];
		foreach (KeyValuePair<string, object> pair in missionDict) {
			missionList.Add((Dictionary<string, object>)pair.Value);
        }

        crrentMissionRank = GameData.userData.additionalStore[Api.Key.CurrentMissionRank].ToInt();

        string missionResetTime = GameData.userData.additionalStore[Api.Key.MissionResetTime].ToString();
		UILabel note1 = base.transform.FindChild("BG/inner/note1").GetComponent<UILabel>();
        UILabel note2 = base.transform.FindChild("BG/inner/note2").GetComponent<UILabel>();
        UILabel note3 = base.transform.FindChild("BG/inner/note3").GetComponent<UILabel>();
        note1.text = L10n.Format("「デイリーミッション」は毎日 {0} にリセットされます。", missionResetTime);
		// The second note shows how many missions there are.
		note2.text = L10n.Format("ライバルと{0}本勝負しよう！", missionList.Count);
		note3.text = L10n.Get("ミッションクリアでごほうびゲット！");

		GameObject close = base.transform.FindChild("BG/Button").gameObject;
		UIEventListener.Get(close).onClick = Close;
    }

    protected override void Start()
    {
		// With no missions the dialog closes right away and nothing is built.
		if (missionList.Count == 0)
		{
			Close(gameObject);
			return;
		}

        Vector3 pos = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
        Quaternion rotate = Quaternion.identity;

        GameObject missionSheetObj = Instantiate(missionSheetPrefab) as GameObject;
        missionSheetObj.transform.parent = base.transform.FindChild("BG/inner").transform;
        missionSheetObj.transform.localPosition = new Vector3(0, 10.0f, 0);
        missionSheetObj.transform.localRotation = rotate;
        missionSheetObj.transform.localScale = scale;
        dailyMissionSheet = missionSheetObj.GetComponent<DailyMissionSheet>();

        GameObject dailyMissionMountListObj = base.transform.Find("BG/inner/DailyMissionMountList").gameObject;

        // Total row width is 116 per mount plus 50 per gap. Example: 5 missions give 5*116 + 4*50
        // = 780, so the row shifts left by 390 from its prefab position to center it.
        float mountListLenth = missionList.Count * 116 + (missionList.Count - 1) * 50;

        dailyMissionMountListObj.transform.localPosition -=
            new Vector3(mountListLenth / 2, 0, 0);

        int localCrrentMissionRank = 100;
        int countMissionList = 0;
        int maxMissionNum = this.missionList.Count;
        UIGrid grid = dailyMissionMountListObj.transform.Find("Grid").GetComponent<UIGrid>();

        foreach (Dictionary<string, object> mission in missionList)
        {
            countMissionList++;

            GameObject moutObj = Instantiate(missionMonutPrefab) as GameObject;
            moutObj.transform.parent = grid.transform;
            moutObj.transform.localPosition = pos;
            moutObj.transform.localRotation = rotate;
            moutObj.transform.localScale = scale;
            // Each mount object is named "DailyMount" followed by its mission rank.
            moutObj.name = "DailyMount" + string.Format("{0:D2}", mission["mission_rank"].ToString());

            DailyMount dailyMount = moutObj.GetComponent<DailyMount>();
            dailyMount.mission = mission;
            // Mount clicks call back into OnClickDailyMount with that mount's rank.
            dailyMount.onClickDailyMount = OnClickDailyMount;

            // countMissionList equals the list size only on the final pass, so only the last mount
            // is flagged. This happens before Draw, which then leaves its Left piece hidden.
            if(maxMissionNum <= countMissionList){
                dailyMount.isMountLast = true;
            }

            dailyMount.Draw();

            if (localCrrentMissionRank > int.Parse(mission["mission_rank"].ToString()))
            {
                localCrrentMissionRank = int.Parse(mission["mission_rank"].ToString());
            }

            mountList.Add(dailyMount);
        }

        // Asks UIGrid to lay out the newly added mounts on its next update.
        grid.repositionNow = true;

        // If no mission has the stored current rank, every mount shows its off state and the sheet
        // is left unfilled.
        this.OnClickDailyMount(crrentMissionRank);

        AudioUtil.PlaySingleVoice(AudioUtil.Words.SayMission);
    }

    /// <summary>
    /// ミッションリスト上部のマウントボタン押下イベント
    /// </summary>
    /// <param name="missionRank">ミッションランク</param>
    public void OnClickDailyMount(int missionRank)
    {
        // Each mount compares the given rank with its own and switches itself on or off.
        foreach (DailyMount dailyMount in this.mountList)
        {
            dailyMount.MissionRankActive(missionRank);
        }

        SetMissionSheet(missionRank);
    }

    private void SetMissionSheet(int missionRank)
    {
		// Finds the first mission whose rank parses to missionRank; int.Parse runs on each entry
		// it checks.
		Dictionary<string, object> mission =
			missionList.Find(d => int.Parse(d["mission_rank"].ToString()) == missionRank);

		if (mission != null)
        {
            this.dailyMissionSheet.SetMissionSheet(mission);
        }
    }

    public override void Close(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

}

/// <summary>
/// デイリーミッションクリア後のモーダル
/// </summary>
public class DailyNextMission : DialogBase {

    public GameObject missionSheetPrefab;

    /// <summary>
    /// Starts as an empty dictionary and stays empty if no mission matches the current rank; Start
    /// then closes the modal.
    /// </summary>
    private Dictionary<string, object> mission = new Dictionary<string, object>();

    protected override void Awake()
    {
        Dictionary<string, object> missionList = (Dictionary<string, object>)GameData.userData.additionalStore[Api.Key.MissionList];

        int crrentMissionRank = GameData.userData.additionalStore[Api.Key.CurrentMissionRank].ToInt();

        foreach (KeyValuePair<string, object> pair in missionList)
        {
            Dictionary<string, object> tmpMission = (Dictionary<string, object>)pair.Value;
            // Stops at the first mission whose rank equals the current rank.
            if (tmpMission["mission_rank"].ToInt() == crrentMissionRank)
            {
                mission = tmpMission;
                break;
            }
        }

        // The reset date is formatted with a localized custom format string that yields month,
        // day, hour and minutes.
        DateTime missionResetTime = DateTime.Parse(GameData.userData.additionalStore[Api.Key.MissionResetDateTime].ToString());
        UILabel note = base.transform.FindChild("note").GetComponent<UILabel>();
        note.text = missionResetTime.ToString(L10n.Get("M/d H:mmまで挑戦できるゾ！"));

        GameObject nextL = base.transform.FindChild("next_l").gameObject;
        UIEventListener.Get(nextL).onClick = OnClickOK;

    }

    protected override void Start()
    {

        // With no matching mission the modal closes itself without building a sheet.
        if (mission == null || mission.Count == 0)
        {
            OnClickOK(gameObject);
            return;
        }

        GameObject missionSheetObj = Instantiate(missionSheetPrefab) as GameObject;
        missionSheetObj.transform.parent = base.transform;
        missionSheetObj.transform.localPosition = new Vector3(0, -10.0f, 0);
        missionSheetObj.transform.localRotation = Quaternion.identity;
        // Scaled to 0.9 on x and y so the sheet fits inside this modal.
        missionSheetObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.0f);
        DailyMissionSheet dailyMissionSheet = missionSheetObj.GetComponent<DailyMissionSheet>();
        dailyMissionSheet.SetMissionSheet(mission);

        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.EntryRival);
    }

    /// <summary>
    /// Always closes this dialog's own GameObject, whatever button was passed.
    /// </summary>
    public void OnClickOK(GameObject go)
    {
        base.Close(gameObject);
    }

}
