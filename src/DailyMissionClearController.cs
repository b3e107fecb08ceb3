/*
 * Builds the daily-mission clear screen in Awake. It reads the current mission dictionary from
 * RefCache, fills the result number and unit sprite, adds a mission sheet under itself and sets
 * the note text. It then plays a completion voice unless a flag stored in RefCache says one
 * already played, and schedules an asset sweep.
 */
using Kuchen;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyMissionClearController : MonoBehaviour 
{
    public GameObject missionSheetPrefab;

    /// <summary>
    /// Backed by RefCache, not a field, so the value outlives this component; its key differs from
    /// EventMissionClearController's, so the two screens track the voice separately.
    /// </summary>
    private bool isSkipVoice
    {
        get { return GetSkipVoice(); }
        set { SetSkipVoice(value); }
    }

    void Awake()
    {
        var data = RefCache.Get<Dictionary<string, object>>("runDailyCurrentMission");

        InitializeResult(data);
        InitializeSheet(data);
        InitializeNote();

        if (!isSkipVoice)
        {
            // Frame parity picks the clip: an even frame count plays variant a, an odd one variant
            // b.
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

        // Started by method name, so renaming ResourcesUnloadUnusedAssets leaves this call with
        // nothing to start.
        StartCoroutine("ResourcesUnloadUnusedAssets");
    }

    public void OnClickButton1()
    {
        RunDialogController.ShowDialog(gameObject);
    }

    /// <summary>
    /// 音声を再生済みかどうか
    /// </summary>
    private bool GetSkipVoice()
    {
        // A missing key reads as false; SetSkipVoice stores the bool.ToString form that ToBool
        // reads back.
        return RefCache.Contains("MissionClearController.skipVoice") ? RefCache.Get<string>("MissionClearController.skipVoice").ToBool() : false;
    }

    /// <summary>
    /// 音声を再生済みかどうかを保存
    /// </summary>
    private void SetSkipVoice(bool value)
    {
        RefCache.Set("MissionClearController.skipVoice", value.ToString());
    }

    private void InitializeResult(Dictionary<string, object> data)
    {
        var result = RefCache.Get<object>("runDailyMissionResult").ToLong();
        // When mission_type_id is 20, the value is split into its integer part and its last digit,
        // shown around a decimal point: 123 gives FloorToInt(12.3) = 12 and 123 % 10 = 3. Any
        // other type shows the raw value in recordPoint1 and hides the three split objects.
        if (data["mission_type_id"].ToInt() == 20)
        {
            transform.Find("recordPoint1").gameObject.SetActive(false);
            var recordPoint2 = Mathf.FloorToInt((float)result / 10);
            var n1 = transform.Find("recordPoint2").GetComponent<SpriteNumber>();
            n1.number = recordPoint2;
            var recordPoint2Decimal = result % 10;
            var n2 = transform.Find("recordPoint2Decimal").GetComponent<SpriteNumber>();
            n2.number = recordPoint2Decimal;
        }
        else
        {
            transform.Find("recordPoint2").gameObject.SetActive(false);
            transform.Find("recordPoint2Decimal").gameObject.SetActive(false);
            transform.Find("recordPoint2DecimalPoint").gameObject.SetActive(false);
            var n3 = transform.Find("recordPoint1").GetComponent<SpriteNumber>();
            n3.number = result;
        }

        var unit = transform.FindChild("unit").GetComponent<UISprite>();
        // D2 pads to two digits, so unit_type 3 selects unit_03_jp.
        unit.spriteName = string.Format("unit_{0:D2}_jp", data["unit_type"].ToInt());
    }

    private void InitializeSheet(Dictionary<string, object> data)
    {
        var sheet = (GameObject)Instantiate(missionSheetPrefab);
        sheet.transform.parent = transform;
        sheet.transform.localPosition = new Vector3(0.0f, -5.0f, 0.0f);
        sheet.transform.localRotation = Quaternion.identity;
        sheet.transform.localScale = new Vector3(0.9f, 0.9f, 0.0f);

        var tween = sheet.transform.FindChild("Sheet").GetComponent<TweenScale>();
        // The tween and the Get marker are switched on before SetMissionSheet fills the sheet from
        // the same dictionary.
        tween.enabled = true;
        var get = sheet.transform.FindChild("Sheet/Get").gameObject;
        get.SetActive(true);

        var result = sheet.GetComponent<DailyMissionSheet>();
        result.SetMissionSheet(data);
    }

    private void InitializeNote()
    {
        transform.Find("note1").GetComponent<UILabel>().text = L10n.Get("ごほうびはじゅしん箱で受け取れるゾ！");
    }

    /// <summary>
    /// 不要なアセットを開放する
    /// </summary>
    private IEnumerator ResourcesUnloadUnusedAssets()
    {
        // Waits eight frames, then sweeps only if AssetSweeper is not already running.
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
