/*
 * Debug panel that builds update requests for league, cosplay and supporter levels, score, bargain
 * point, user rank and event missions. Start wires each button and fills the pick lists from
 * master data. Each click handler writes the chosen values into the shared dataParams dictionary,
 * then starts the DebugUpdate coroutine with a request that names a pattern under ptn and carries
 * those parameters under params. Pick lists begin with an empty entry, and a selection is turned
 * back into an id by rebuilding each master row's display text and comparing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Debug2Controller : DebugBase
{
    // リーグ
    List<Dictionary<string, string>> leagueBase;
    /// <summary>
    /// League entries are split across these two lists, filled by LeagueUpdate.
    /// </summary>
    UIPopupList popupList, popupList2;

    // 女子
    List<Dictionary<string, string>> cosplayBase;
    /// <summary>
    /// One list per rarity: 1, 2 and 3 have their own lists, and every other value goes to the
    /// fourth.
    /// </summary>
    UIPopupList popupList11, popupList12, popupList13, popupList14;

    // 男子
    List<Dictionary<string, string>> supporterBase;
    UIPopupList popupList21, popupList22, popupList23, popupList24;

    /// <summary>
    /// Paths passed to FindChild must match the panel's child hierarchy; a missing child makes the
    /// following .gameObject or GetComponent access throw.
    /// </summary>
    protected override void Start()
    {
        GameObject go = transform.FindChild("Score/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonUpdateUserScore;
        go = transform.FindChild("BargainPoint/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickBargainPointUpdate;
        go = transform.FindChild("EventMission/Reset").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonResetEventMissionClear;
        go = transform.FindChild("EventMission/MC1").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonEventMissionMC1;
        go = transform.FindChild("UserRank/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickUserRankUpdate;

        // リーグ
        LeagueUpdate();

        // 女子
        CosplayUpdate();

        // 男子
        SupporterUpdate();
    }


    /// <summary>
    /// Updates the league.
    /// </summary>
    private void LeagueUpdate()
    {
        // Rows come back as string dictionaries; the foreach below casts each one to LeagueBase to
        // read id and name.
        leagueBase = GameData.masterData.GetList("league_base");

        popupList = transform.FindChild("League/Popup List").GetComponent<UIPopupList>();
        popupList2 = transform.FindChild("League/Popup List2").GetComponent<UIPopupList>();

        // Ok Button
        GameObject go = transform.FindChild("League/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonLeagueUpdate;

        // i is compared before it is incremented, so positions 0 through mid go to the first list.
        // For 5 leagues mid is (5+1)/2 = 3, so positions 0 to 3 fill popupList and only the fifth
        // goes to popupList2. For 4 leagues mid is 2, and the split is 3 and 1.
        int mid = (leagueBase.Count+1) / 2;
        int i = 0;
        popupList.items = new List<string>();
        popupList2.items = new List<string>();
        // The leading empty entry becomes the default value set below and stands for no selection
        // in that list.
        popupList.items.Add(string.Empty);
        popupList2.items.Add(string.Empty);
        foreach (LeagueBase data in leagueBase)
        {
            if (i++ > mid)
            {
                popupList2.items.Add(string.Format("[{0}]{1}", data.id, data.name));
            }
            else
            {
                popupList.items.Add(string.Format("[{0}]{1}", data.id, data.name));
            }
        }

        popupList.value = popupList.items[0];
        popupList2.value = popupList2.items[0];
    }

    /// <summary>
    /// UIEventListener
    /// </summary>
    /// <param name="go">GameObject.</param>
    public void OnClickButtonLeagueUpdate(GameObject go)
    {
        // Fallback id, sent when neither list's value matches any league, for example when both
        // lists still show the empty entry.
        int id = 1;
        foreach (LeagueBase data in leagueBase)
        {
            // The label is rebuilt with the same format used to fill the lists; the first league
            // in master order that matches either list's value wins.
            if (string.Format("[{0}]{1}", data.id, data.name) == popupList.value
                || string.Format("[{0}]{1}", data.id, data.name) == popupList2.value)
            {
                id = data.id;
                break;
            }
        }
        // dataParams is shared by every handler in this class; this key is overwritten on each
        // click.
        dataParams["league"] = id;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "update_league");
        data2.Add("params", dataParams);
        // Starts the coroutine by method name, so a DebugUpdate method taking one parameter that
        // accepts this dictionary must exist on this behaviour.
        StartCoroutine("DebugUpdate", data2);
    }

    private void CosplayUpdate()
    {
        cosplayBase = GameData.masterData.GetList("cosplay_base");

        popupList11 = transform.FindChild("Cosplay/Popup List1").GetComponent<UIPopupList>();
        popupList12 = transform.FindChild("Cosplay/Popup List2").GetComponent<UIPopupList>();
        popupList13 = transform.FindChild("Cosplay/Popup List3").GetComponent<UIPopupList>();
        popupList14 = transform.FindChild("Cosplay/Popup List4").GetComponent<UIPopupList>();

        // Ok Button
        GameObject go = transform.FindChild("Cosplay/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonCosplayUpdate;

        popupList11.items = new List<string>();
        popupList12.items = new List<string>();
        popupList13.items = new List<string>();
        popupList14.items = new List<string>();
        popupList11.items.Add(string.Empty);
        popupList12.items.Add(string.Empty);
        popupList13.items.Add(string.Empty);
        popupList14.items.Add(string.Empty);
        // Rarity routes each card: rare 1, 2 and 3 go to their own lists, and any other value,
        // such as 0 or 4, lands in popupList14.
        foreach (CosplayBase data in cosplayBase)
        {
            if (data.rare == 1)
            {
                popupList11.items.Add(data.name1);
            }
            else if (data.rare == 2)
            {
                popupList12.items.Add(data.name1);
            }
            else if (data.rare == 3)
            {
                popupList13.items.Add(data.name1);
            }
            else
            {
                popupList14.items.Add(data.name1);
            }
        }

        popupList11.value = popupList11.items[0];
        popupList12.value = popupList12.items[0];
        popupList13.value = popupList13.items[0];
        popupList14.value = popupList14.items[0];
    }

    public void OnClickButtonCosplayUpdate(GameObject go)
    {
        string id = string.Empty;
        // Each master row is tested against all four selections in turn, so the first card in
        // master order whose name1 matches any list wins; id stays empty when none matches.
        foreach (CosplayBase data in cosplayBase)
        {
            if (data.name1 == popupList11.value)
            {
                id = data.card_id.ToString();
                break;
            }
            if (data.name1 == popupList12.value)
            {
                id = data.card_id.ToString();
                break;
            }
            if (data.name1 == popupList13.value)
            {
                id = data.card_id.ToString();
                break;
            }
            if (data.name1 == popupList14.value)
            {
                id = data.card_id.ToString();
                break;
            }
        }
        dataParams["id"] = id;
        // The level is sent as the raw input text, with no parsing or range check.
        dataParams["lv"] = transform.FindChild("Cosplay/Input").GetComponent<UIInput>().value;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "update_cosplay_level");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    private void SupporterUpdate()
    {
        supporterBase = GameData.masterData.GetList("supporter_base");

        popupList21 = transform.FindChild("Supporter/Popup List1").GetComponent<UIPopupList>();
        popupList22 = transform.FindChild("Supporter/Popup List2").GetComponent<UIPopupList>();
        popupList23 = transform.FindChild("Supporter/Popup List3").GetComponent<UIPopupList>();
        popupList24 = transform.FindChild("Supporter/Popup List4").GetComponent<UIPopupList>();

        // Ok Button
        GameObject go = transform.FindChild("Supporter/Update").gameObject;
        UIEventListener.Get(go).onClick = OnClickButtonSupporterUpdate;

        popupList21.items = new List<string>();
        popupList22.items = new List<string>();
        popupList23.items = new List<string>();
        popupList24.items = new List<string>();
        popupList21.items.Add(string.Empty);
        popupList22.items.Add(string.Empty);
        popupList23.items.Add(string.Empty);
        popupList24.items.Add(string.Empty);
        // Supporters are shown, and later matched, by firstname followed directly by name with no
        // separator.
        foreach (SupporterBase data in supporterBase)
        {
            if (data.rare == 1)
            {
                popupList21.items.Add(data.firstname + data.name);
            }
            else if (data.rare == 2)
            {
                popupList22.items.Add(data.firstname + data.name);
            }
            else if (data.rare == 3)
            {
                popupList23.items.Add(data.firstname + data.name);
            }
            else
            {
                popupList24.items.Add(data.firstname + data.name);
            }
        }

        popupList21.value = popupList21.items[0];
        popupList22.value = popupList22.items[0];
        popupList23.value = popupList23.items[0];
        popupList24.value = popupList24.items[0];
    }

    public void OnClickButtonSupporterUpdate(GameObject go)
    {
        string id = string.Empty;
        // Matches on the same concatenation used for the list text; the first row in master order
        // that matches any list supplies character_id, otherwise id is sent empty.
        foreach (SupporterBase data in supporterBase)
        {
            if (data.firstname + data.name == popupList21.value)
            {
                id = data.character_id.ToString();
                break;
            }
            if (data.firstname + data.name == popupList22.value)
            {
                id = data.character_id.ToString();
                break;
            }
            if (data.firstname + data.name == popupList23.value)
            {
                id = data.character_id.ToString();
                break;
            }
            if(data.firstname + data.name == popupList24.value)
            {
                id = data.character_id.ToString();
                break;
            }
        }
        dataParams["id"] = id;
        dataParams["lv"] = transform.FindChild("Supporter/Input").GetComponent<UIInput>().value;

        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("ptn", "update_supporter_level");
        data2.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data2);
    }

    public void OnClickButtonUpdateUserScore(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The score input text is stored unparsed; the bargain point and user rank handlers store
        // their own inputs the same way.
        dataParams["score"] = transform.FindChild("Score/Input").GetComponent<UIInput>().value;
        data.Add("ptn", "update_user_score");
        data.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data);
    }

    /// <summary>
    /// Private, unlike the other handlers, but UIEventListener still reaches it through the
    /// delegate assigned in Start.
    /// </summary>
    private void OnClickBargainPointUpdate(GameObject go)
    {
        dataParams["point"] = transform.FindChild("BargainPoint/Input").GetComponent<UIInput>().value;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ptn", "update_bargain_point");
        data.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data);
    }

    public void OnClickButtonResetEventMissionClear(GameObject go)
    {
        // Adds no keys of its own; dataParams is sent as it currently stands.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ptn", "reset_event_mission_clear");
        data.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data);
    }

    /// <summary>
    /// Same shape as the reset request, differing only in the pattern name.
    /// </summary>
    public void OnClickButtonEventMissionMC1(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("ptn", "event_mission_mc1");
        data.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data);
    }

    public void OnClickUserRankUpdate(GameObject go)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        dataParams["level"] = transform.FindChild("UserRank/Input").GetComponent<UIInput>().value;
        data.Add("ptn", "update_user_rank");
        data.Add("params", dataParams);
        StartCoroutine("DebugUpdate", data);
    }
}
