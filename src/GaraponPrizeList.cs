/*
 * Fetches the prize list from the server and builds one row per prize under the grid. Setup runs
 * on the first Update rather than in Awake, and the innerAwaked flag keeps it to a single run.
 * Closing invokes the optional SwitchTouchBtn callback with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaraponPrizeList : DialogBase
{
    public Action<bool> SwitchTouchBtn;
    private bool innerAwaked = false;
    public GameObject listInObj;
    public UIGrid grid;

    public override void Close(GameObject go)
    {
        if (SwitchTouchBtn != null) {
            SwitchTouchBtn(false);
        }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    void InnerAwake()
    {
        GameObject buttonClose = this.transform.Find("ButtonClose").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;

        StartCoroutine("GetPrizeList");
        innerAwaked = true;
    }

    protected override void Update()
    {
        if (!innerAwaked)
        {
            this.InnerAwake();
            return;
        }
    }

    /// <summary>
    /// Continues only after the request coroutine finishes and expects apiResult to hold a prize
    /// list. Each entry supplies rank, kind, both ids and quantity to its row.
    /// </summary>
    IEnumerator GetPrizeList()
    {
        var req = RequestController.Create(Api.RequestApi.GetGaraponPrizeList);
        req.errorDialogParent = GameObject.Find("UI Root");
        yield return StartCoroutine(req.SendRequest());

        var prize_list = CastArrObjToDictionary((List<System.Object>)req.apiResult["prize"]);
        foreach(var prize in prize_list) {
            GameObject obj = Instantiate (listInObj) as GameObject;
            obj.transform.parent = grid.transform;
            obj.transform.localScale = Vector3.one;
            // Builds a sortable row name: prize_rank 2 and prize_no 5 give 1000000000 + 200 + 5 =
            // 1000000205. Names of this form order by rank and then by number, as long as prize_no
            // stays below 100.
            var sortName = 1000000000 + (prize["prize_rank"]).ToInt()*100 + (prize["prize_no"]).ToInt();
            obj.name = string.Format("ListNo{0}", sortName);
            GaraponPrizeListIn script = obj.GetComponent<GaraponPrizeListIn>();
            script.SetPrize((prize["disp_rank"]).ToInt(), (prize["prize_kind"]).ToInt(),
                            (prize["prize_id"]).ToInt(), (prize["prize_id2"]).ToInt(), (prize["quantity"]).ToInt());
        }

        grid.Reposition();
    }

    protected List<Dictionary<string, object>> CastArrObjToDictionary(List<System.Object> obj)
    {
        // Any element that is not a Dictionary<string, object> becomes null through the as cast.
        return obj.ConvertAll<Dictionary<string, object>>(delegate (object o) {
            return o as Dictionary<string, object>;
        });
    }
}
