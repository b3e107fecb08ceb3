/*
 * Shows the bargain how-to dialog: the daily point cap, today's collected total, and one row per
 * bargain_point master entry with how often that type was received today. Draw closes the dialog
 * at once when the bargain is unavailable; otherwise it fills the labels and builds the rows
 * through SetGlridList. Closing runs the bargainRefresh callback, if one is set, before the close
 * voice and the base close.
 */
using System.Collections.Generic;
using UnityEngine;

public class BargainHowTo : DialogBase
{
    public GameObject howToInPrefab;

    public BargainRefresh bargainRefresh;
    
    /// <summary>
    /// True when today's total has reached the daily cap; every row is then shown as done.
    /// </summary>
    private bool isDailyMaxTotalPoint;

    public void Draw()
    {
        BargainStatus bargainStatus = new BargainStatus();

        if (!bargainStatus.IsBargainEnable()) {
            Close(this.gameObject);
            return;
        }

        BargainSetting bargainSetting = bargainStatus.GetBargainSetting();

        // 閉じるボタン
        GameObject buttonCancel = transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(buttonCancel).onClick = Close;

        // For example, a total of 500 against a cap of 500 sets the flag; nothing in this class
        // sets it back to false.
        if (bargainStatus.GetUserBargainTotalPoint() >= bargainSetting.daily_max_total_point) {
            isDailyMaxTotalPoint = true;
        }

        GameObject textLabelGroup = transform.FindChild("BG/InnerBG/ScrollView/TextBody").gameObject;
        
        textLabelGroup.transform.FindChild("Label1").GetComponent<UILabel>().text 
            = L10n.Format("※1日合計 {0}ptまでためることができます。", bargainSetting.daily_max_total_point);
        textLabelGroup.transform.FindChild("Label3").GetComponent<UILabel>().text 
            = L10n.Get("※「みさえテンション」は毎日AM6：00にリセットされます。");
        textLabelGroup.transform.FindChild("Label4").GetComponent<UILabel>().text 
            = L10n.Get("※ptが1日の上限に達している場合、受け取ることができません。");
        textLabelGroup.transform.FindChild("Label5").GetComponent<UILabel>().text 
            = L10n.Get("※1日の上限を超えてptを受け取る場合、端数は無効となります。");

        transform.FindChild("BG/InnerBG/LabelTodayPoint").GetComponent<UILabel>().text 
			= L10n.Format("（今日あつめたpt {0}/{1} ）", bargainStatus.GetUserBargainTotalPoint(), bargainSetting.daily_max_total_point);

        SetGlridList(bargainStatus.GetListBargainPointCount());
    }

    /// <summary>
    /// Always closes this dialog's own object, whatever object the click passed in.
    /// </summary>
    public override void Close(GameObject go)
    {
        if (bargainRefresh != null)
        {
            bargainRefresh();
        }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(this.gameObject);
    }
    
    /// <summary>
    /// Rows follow master order, numbered from 1 and named ListNo1001, ListNo1002 and so on; a type
    /// missing from the count map gets a count of 0.
    /// </summary>
    private void SetGlridList(Dictionary<int, int> listBargainPointCount)
    {
        GameObject glrid = transform.FindChild("BG/InnerBG/ScrollView/GridList").gameObject;
        UIGrid uiGlrid = glrid.GetComponent<UIGrid>();
        
        Vector3 initPosition = new Vector3(0f, 0f, 0f);
        Vector3 initScale = new Vector3(1.0f, 1.0f, 1.0f);
        Quaternion initRotation = Quaternion.identity;
        
        int indexNo = 1;
        List<Dictionary<string, string>> masterBargainPoints = GameData.masterData.GetList("bargain_point");
        foreach (BargainPoint bargainPoint in masterBargainPoints) {
            GameObject go = (GameObject)GameObject.Instantiate(howToInPrefab);
            
            go.transform.parent = glrid.transform;
            go.transform.localPosition = initPosition;
            go.transform.localRotation = initRotation;
            go.transform.localScale = initScale;
            
            go.name = string.Format("ListNo{0}", indexNo + 1000);
            BargainHowToIn bargainIn = go.GetComponent<BargainHowToIn>();
            bargainIn.bargainPoint = bargainPoint;
            bargainIn.indexNo = indexNo;
            bargainIn.bargainPointCount = listBargainPointCount.ContainsKey(bargainPoint.type)
                ? listBargainPointCount[bargainPoint.type]
                : 0;
            bargainIn.isIconCheck = isDailyMaxTotalPoint;
            bargainIn.Draw();
            
            indexNo++;
        }
        
        // Asks the grid to lay out the rows once all of them have been added.
        uiGlrid.repositionNow = true;
    }
}
