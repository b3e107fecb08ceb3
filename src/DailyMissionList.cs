/*
 * Draws one mission row from its mission dictionary. The sheet image, rival name, reward, mission
 * type and detail text, and rival picture are set by Draw, and each atlas is picked from a list by
 * rank or by character id. isHidden hides the mission details, and isClear picks the cleared rival
 * picture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMissionList : MonoBehaviour {
    public Dictionary<string, object> mission;
    public bool isClear;

    public bool isHidden;

    public List<UIAtlas> mSheet = new List<UIAtlas>();
    public List<UIAtlas> mChar = new List<UIAtlas>();

    public void Draw()
    {
        GameObject missionSheetObj = base.transform.Find("sheet").gameObject;
        // Each sheet atlas covers five ranks. With integer division, ranks 1–5 use mSheet[0] and
        // 6–10 use mSheet[1]. The sprite is "mission_sheet_" plus the rank.
        missionSheetObj.GetComponent<UISprite>().atlas = this.mSheet[(Int32.Parse(mission["mission_rank"].ToString()) - 1) / 5];
        missionSheetObj.GetComponent<UISprite>().spriteName = String.Format("mission_sheet_{0}", mission["mission_rank"].ToString());

        GameObject missionNameObj = base.transform.Find("missionRival").gameObject;
        missionNameObj.GetComponent<UILabel>().text = L10n.Format("{0}人目 {1}", mission["mission_rank"].ToString(), mission["character_name"].ToString());

        GameObject rewardImgObj = base.transform.Find("rewardImg").gameObject;
        GameObject rewardNumObj = base.transform.Find("rewardNum").gameObject;
        // The reward is built from item_id, kind and item_num and shown as an icon plus a count
        // label.
        RewardView rewardView = new RewardView(mission["item_id"].ToInt(), mission["kind"].ToInt(), mission["item_num"].ToInt());
        rewardView.SetImage(rewardImgObj, RewardView.ImageType.Icon);
        rewardView.SetMissionRewardNum(rewardNumObj.GetComponent<UILabel>());

        // For a hidden mission, the detail label keeps its prefab text and the type sprite is the
        // fixed "mission_999_jp".
        if (!this.isHidden)
        {
            GameObject missionTypeObj = base.transform.Find("missionType").gameObject;
            missionTypeObj.GetComponent<UISprite>().spriteName = String.Format("mission_{0}_jp", mission["mission_type_id"].ToString());
            GameObject missionDetailObj = base.transform.Find("missionDetail").gameObject;
            missionDetailObj.GetComponent<UILabel>().text = mission["mission_message"].ToString();
        }
        else
        {
            GameObject missionTypeObj = base.transform.Find("missionType").gameObject;
            missionTypeObj.GetComponent<UISprite>().spriteName = "mission_999_jp";
        }

        GameObject rivalImgObj = base.transform.Find("rivalImg").gameObject;
        // Atlas index is ((id / 100) - 1) / 10 with integer division. Example: id 1503 gives 15,
        // then 14 / 10 = 1, so mChar[1]; ids from 100 to 1099 use mChar[0].
        rivalImgObj.GetComponent<UISprite>().atlas = this.mChar[((Int32.Parse(mission["mission_character_id"].ToString()) / 100) - 1) / 10];
        // A cleared mission shows the "_02" rival sprite and keeps the clear icon as the prefab
        // has it. An uncleared one shows "_01" and hides the icon.
        if (this.isClear)
        {
            rivalImgObj.GetComponent<UISprite>().spriteName = String.Format("mission_chr{0}_02",mission["mission_character_id"]);
        }
        else {
            rivalImgObj.GetComponent<UISprite>().spriteName = String.Format("mission_chr{0}_01", mission["mission_character_id"]);
            GameObject checkIcon = base.transform.Find("clear").gameObject;
            checkIcon.SetActive (false);
        }

    }
}
