/*
 * Fills a mission sheet from a single mission dictionary: rival picture, type image, reward,
 * condition text and rival name. DailyMission calls it on selection and DailyNextMission calls it
 * once in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMissionSheet : MonoBehaviour {

    /// <summary>
    /// ミッションシート
    /// </summary>
    public void SetMissionSheet(Dictionary<string, object> mission)
    {
        AtlasChangeMissionChara.TYPE type = AtlasChangeMissionChara.TYPE.Normal;

        // is_cleared equal to 1 switches the rival picture to its cleared variant; int.Parse
        // throws on a non-numeric value.
        if (int.Parse(mission["is_cleared"].ToString()) == 1){
            type = AtlasChangeMissionChara.TYPE.Cleared;
        }

        GameObject rivalImgObj = base.transform.Find("Sheet/RivalImg").gameObject;
        AtlasChangeMissionChara.Draw(rivalImgObj, mission["mission_character_id"].ToInt(), type);

        UISprite missionType = base.transform.FindChild("Sheet/TypeImage").GetComponent<UISprite>();
        // Type sprite is "mission_" plus the type id plus "_jp".
        missionType.spriteName = String.Format("mission_{0}_jp", mission["mission_type_id"].ToInt());

        GameObject rewardImgObj = base.transform.Find("Sheet/Reward/RewardImg").gameObject;
        GameObject rewardNumObj = base.transform.Find("Sheet/Reward/RewardNum").gameObject;
        RewardView rewardView = new RewardView(mission["item_id"].ToInt(), mission["kind"].ToInt(), mission["item_num"].ToInt());
        rewardView.SetImage(rewardImgObj, RewardView.ImageType.Icon);
        rewardView.SetRewardNum(rewardNumObj.GetComponent<UILabel>());

        UILabel missionCondition = base.transform.FindChild("Sheet/MissionCondition").GetComponent<UILabel>();
        UILabel missionRival = base.transform.FindChild("Sheet/RivalBG/RivalName").GetComponent<UILabel>();
        missionCondition.text = mission["mission_message"].ToString();
        // The rival label combines the mission rank and the character name through a localized
        // format.
        missionRival.text = L10n.Format("ミッション{0} {1}"
                                    , mission["mission_rank"].ToInt()
                                    , mission["character_name"].ToString());
    }
}
