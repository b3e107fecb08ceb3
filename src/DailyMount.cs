/*
 * One rank button in the mission row. Awake caches the button and its On/Off backgrounds and wires
 * the click. Draw sets the icon, rank number, clear word and connector. MissionRankActive switches
 * the look, and a click sends this mount's rank back through onClickDailyMount.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyMount : MonoBehaviour {

    public bool isActive;
    /// <summary>
    /// Set by DailyMission before Draw; the last mount in the row does not show its Left piece.
    /// </summary>
    public bool isMountLast;

    public delegate void DelegateOnClickDailyMount(int missionRank);

    public Dictionary<string, object> mission;
    /// <summary>
    /// DailyMission assigns this before Draw; OnClickBingoMount calls it with this mount's rank.
    /// </summary>
    public DelegateOnClickDailyMount onClickDailyMount;

    private UIButton uiButton;
    private GameObject buttonOn;
    private GameObject buttonOff;

    void Awake()
    {
        GameObject buttonObj = transform.FindChild("DailyMountButton").gameObject;
        this.uiButton = buttonObj.GetComponent<UIButton>();
        this.buttonOn = buttonObj.transform.FindChild("BgOn").gameObject;
        this.buttonOff = buttonObj.transform.FindChild("BgOff").gameObject;
        UIEventListener.Get(buttonObj).onClick = OnClickBingoMount;
    }

    public void Draw()
    {
        UISprite icon = base.transform.FindChild("DailyMountButton/IconMisson").GetComponent<UISprite>();
        UISprite missionNo = base.transform.FindChild("DailyMountButton/MissionNo").GetComponent<UISprite>();

        // The icon sprite name comes from Util.MissionSpriteIconName for the mission type id.
        icon.spriteName = Util.MissionSpriteIconName(mission["mission_type_id"].ToInt());

        missionNo.spriteName = string.Format("mission{0}_jp", mission["mission_rank"].ToString());

        icon.gameObject.SetActive(true);
        missionNo.gameObject.SetActive(true);

        // A cleared mission shows the WordClear marker; otherwise the marker is left as the prefab
        // has it.
        if (mission["is_cleared"].ToInt() == 1)
        {
            base.transform.FindChild("DailyMountButton/WordClear").gameObject.SetActive(true);
        }

        // Every mount except the last activates its Left piece.
        if(!this.isMountLast){
            base.transform.FindChild("Left").gameObject.SetActive(true);
        }
    }

    public void MissionRankActive(int missionRank)
    {
        IsButtonActive(missionRank == mission["mission_rank"].ToInt());
    }

    /// <summary>
    /// Hides both backgrounds and then shows one. Active uses the On sprite as the tween target
    /// with the UIButton disabled; inactive uses Off with it enabled.
    /// </summary>
    private void IsButtonActive(bool isActive)
    {
        buttonOn.gameObject.SetActive(false);
        buttonOff.gameObject.SetActive(false);

        if (isActive)
        {
            this.uiButton.tweenTarget = this.buttonOn;
            this.uiButton.enabled = false;
            this.buttonOn.gameObject.SetActive(true);
        }
        else
        {
            this.uiButton.tweenTarget = this.buttonOff;
            this.uiButton.enabled = true;
            this.buttonOff.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends this mount's own rank, so DailyMission selects it and redraws the sheet.
    /// </summary>
    public void OnClickBingoMount(GameObject go)
    {
        onClickDailyMount(mission["mission_rank"].ToInt());
    }

}
