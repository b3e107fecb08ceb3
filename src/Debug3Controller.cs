/*
 * Second debug panel: it sets adult item levels and sends the all-cosplay, all-supporter and
 * all-adult requests with a level. It also sends a UUID rename, edits the locally saved last app
 * version, and resets video ads and daily missions. Start fills the three adult pick lists from
 * master data and wires the buttons. Most handlers write into the shared dataParams and start the
 * DebugUpdate coroutine with a ptn pattern name, while the last-version handler works only on
 * local prefs and then reloads the Title scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Debug3Controller : DebugBase
{
    // 大人
    List<Dictionary<string, string>> adultEffect;
    /// <summary>
    /// One list per adult character, filled by AdultUpdate.
    /// </summary>
    UIPopupList popupList1, popupList2, popupList3;


    /// <summary>
    /// Each setup call relies on the panel's child names; a missing child throws here and stops the
    /// rest of Start from running.
    /// </summary>
    protected override void Start()
    {
        // 大人
        AdultUpdate();

        // UUID
        UuidRename();

        // All Add
        AddAll();

        // Last App Version
        UpdateLastAppVersion();

        // リセット動画広告
        GameObject go = transform.FindChild("ResetVideoAd/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickResetVideoAd;

        // リセット日替わりミッション
        go = transform.FindChild("ResetDailyMission/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickResetDailyMission;
    }

    private void AdultUpdate()
    {
        adultEffect = GameData.masterData.GetList("adult_effect");

        popupList1 = transform.FindChild("Adult/Popup List1").GetComponent<UIPopupList>();
        popupList2 = transform.FindChild("Adult/Popup List2").GetComponent<UIPopupList>();
        popupList3 = transform.FindChild("Adult/Popup List3").GetComponent<UIPopupList>();
        
        // Ok Button
        GameObject go = transform.FindChild("Adult/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonAdultUpdate;

        popupList1.items = new List<string>();
        popupList2.items = new List<string>();
        popupList3.items = new List<string>();
        popupList1.items.Add(string.Empty);
        popupList2.items.Add(string.Empty);
        popupList3.items.Add(string.Empty);
        foreach (AdultEffect adult in adultEffect)
        {
            // adult_id is cast to AdultBase.AdultChara; rows whose id matches none of the three
            // cases fall through the switch and appear in no list.
            switch ((AdultBase.AdultChara)adult.adult_id)
            {
                case AdultBase.AdultChara.Hiroshi:
                    popupList1.items.Add(adult.item_name);
                    break;

                case AdultBase.AdultChara.Misae:
                    popupList2.items.Add(adult.item_name);
                    break;

                case AdultBase.AdultChara.ActionK:
                    popupList3.items.Add(adult.item_name);
                    break;
            }
        }

        popupList1.value = popupList1.items[0];
        popupList2.value = popupList2.items[0];
        // Each list starts on its empty entry, so nothing is selected until the tester picks an
        // item.
        popupList3.value = popupList3.items[0];
    }

    public void OnClickButtonAdultUpdate(GameObject go)
    {
        // Both stay 0, and are sent as 0, when no list's value matches an item_name.
        int adult_id = 0;
        int item_id = 0;

        foreach (AdultEffect adult in adultEffect)
        {
            // Rows are matched by item_name alone, so the first row in master order whose name
            // equals any list's value supplies both ids.
            if (popupList1.value == adult.item_name)
            {
                adult_id = adult.adult_id;
                item_id = adult.item_id;
                break;
            }
            if (popupList2.value == adult.item_name)
            {
                adult_id = adult.adult_id;
                item_id = adult.item_id;
                break;
            }
            if (popupList3.value == adult.item_name)
            {
                adult_id = adult.adult_id;
                item_id = adult.item_id;
                break;
            }
        }
        dataParams["adult_id"] = adult_id;
        dataParams["item_id"] = item_id;
        // lv is the raw input text, while adult_id and item_id are sent as ints.
        dataParams["lv"] = transform.FindChild("Adult/Input").GetComponent<UIInput>().value;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "update_adult_level");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickReleaseAdultSeat2(GameObject go)
    {
        // The seat number is fixed per handler: 2 here and 3 in the next one.
        dataParams["seat_num"] = 2;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "release_adult_seat");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickReleaseAdultSeat3(GameObject go)
    {
        dataParams["seat_num"] = 3;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "release_adult_seat");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    private void UuidRename()
    {
        UILabel uuidPP = transform.FindChild("RenameUuid/UuidPP").GetComponent<UILabel>();
        UILabel uuidUI = transform.FindChild("RenameUuid/UuidUI").GetComponent<UILabel>();
        // Appends the value from Uuid.Get on a new line under this label's existing text, and the
        // value from Uuid.GetNew under the other label's.
        uuidPP.text = string.Format("{0}\n{1}", uuidPP.text, Uuid.Get());
        uuidUI.text = string.Format("{0}\n{1}", uuidUI.text, Uuid.GetNew());
        GameObject go = transform.FindChild("RenameUuid/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickRenameUuid;
    }

    public void OnClickRenameUuid(GameObject go)
    {
        // Input that is empty after Util.Trim returns before any request is sent or anything is
        // saved.
        string inputUuid = Util.Trim(transform.FindChild("RenameUuid/Input").GetComponent<UIInput>().value);
        if (inputUuid == string.Empty) return;

        dataParams["rename_uuid"] = inputUuid;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "rename_uuid");
        // Extra top-level flag sent alongside ptn and params, which no other request in this class
        // carries.
        data2.Add("unLoadLevelTitle", "1");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);

        // The trimmed UUID is saved locally right after the coroutine is started, not from its
        // result.
        GamePlayerPrefs.Save(GamePlayerPrefs.Uuid, dataParams["rename_uuid"].ToString());
    }

    private void AddAll()
    {
        UIEventListener.Get(transform.FindChild("AddAllCosplay/Update").gameObject).onClick = OnClickAllAddCosplay;
        UIEventListener.Get(transform.FindChild("AddAllSupporter/Update").gameObject).onClick = OnClickAllAddSupporter;
        UIEventListener.Get(transform.FindChild("AddAllAdult/Update").gameObject).onClick = OnClickAllAddAdult;
    }

    public void OnClickAllAddCosplay(GameObject go)
    {
        // The level is passed as raw input text; the supporter and adult variants below differ
        // only in input path and pattern name.
        string lv = transform.FindChild("AddAllCosplay/Input").GetComponent<UIInput>().value;
        dataParams["lv"] = lv;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "cosplay_all");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickAllAddSupporter(GameObject go)
    {
        string lv = transform.FindChild("AddAllSupporter/Input").GetComponent<UIInput>().value;
        dataParams["lv"] = lv;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "supporter_all");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickAllAddAdult(GameObject go)
    {
        string lv = transform.FindChild("AddAllAdult/Input").GetComponent<UIInput>().value;
        dataParams["lv"] = lv;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "adult_all");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }


    /// <summary>
    /// 最終起動アプリのバージョンを更新する
    /// </summary>
    private void UpdateLastAppVersion()
    {
        // Stays null when no version is stored, which gives the label below null text.
        string strLastAppVer = null;
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastAppVersion))
        {
            strLastAppVer = GamePlayerPrefs.Get(GamePlayerPrefs.LastAppVersion);
        }

        UILabel uuidPP = transform.FindChild("LastAppVersion/Input/Label").GetComponent<UILabel>();
        uuidPP.text = strLastAppVer;
        GameObject go = transform.FindChild("LastAppVersion/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickUpdateLastAppVersion;
    }

    /// <summary>
    /// 最終起動アプリのバージョンを更新する
    /// </summary>
    /// <param name="go"></param>
    public void OnClickUpdateLastAppVersion(GameObject go)
    {
        string strLastAppVer = transform.FindChild("LastAppVersion/Input").GetComponent<UIInput>().value;
        // Input that is empty after Util.Trim removes the key; otherwise the untrimmed input is
        // saved as typed.
        if (string.IsNullOrEmpty(Util.Trim(strLastAppVer)))
        {
            GamePlayerPrefs.Delete(GamePlayerPrefs.LastAppVersion);
        }
        else
        {
            GamePlayerPrefs.Save(GamePlayerPrefs.LastAppVersion, strLastAppVer);
        }

        // The Title scene is loaded after every click, whether the key was deleted or saved.
        SceneLoader.LoadLevel("Title", false);
    }

    public void OnClickResetVideoAd(GameObject go)
    {
        // Adds no keys of its own; dataParams is sent as it currently stands, as in the daily
        // mission reset below.
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "video_ad_reset");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickResetDailyMission(GameObject go)
    {
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "reset_daily_mission");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }
}
