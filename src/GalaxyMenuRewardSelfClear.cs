/*
 * Lists the personal step rewards the player has newly cleared. Awake reads the last shown step
 * and the current step from additionalStore. Start binds the next button and, when the current
 * step is above 0, fills a scroll grid with one row for each master step above the shown one and
 * up to the current one. Closing runs the optional closeFunc callback and then closes the dialog.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class GalaxyMenuRewardSelfClear : DialogBase
{
    public Action closeFunc;

    private int clearedAchieveNo;
    private int clearedAchieveNoFirst;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        UILabel note            = transform.FindChild("BG/Parts/note1").GetComponent<UILabel>();
        note.text               = L10n.Get("「みんなのUFOpt」ごほうびはイベント終了後じゅしん箱に届きます。");
        
        clearedAchieveNo        = GameData.userData.additionalStore["galaxyClearedAchieveNo"].ToInt();
        // Steps up to and including clearedAchieveNoFirst count as already shown, and no row is
        // made for them.
        clearedAchieveNoFirst   = GameData.userData.additionalStore["galaxyClearedAchieveNoFirst"].ToInt();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        if(clearedAchieveNoFirst >= clearedAchieveNo)
        {
            OnClickClose(gameObject);
        }

        var next                        = transform.FindChild("BG/Parts/next_l").gameObject;
        UIEventListener.Get(next).onClick = OnClickClose;

        if(clearedAchieveNo > 0 )
        {
            transform.FindChild("BG").gameObject.SetActive(true);
            Show();
        }
        else
        {
            OnClickClose(gameObject);
        }
    }


    /// <summary>
    /// Show this instance.
    /// </summary>
    private void Show()
    {
        StartCoroutine("ListRewardsAll");
    }


    /// <summary>
    /// クリアしたごほうびを一覧表示する.
    /// </summary>
    private IEnumerator ListRewardsAll()
    {
        var scrollView      = transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();
        var grid            = transform.FindChild("BG/ScrollView/Grid").GetComponent<UIGrid>();
        // The scroll view and the grid stay hidden while rows are added, so the list is shown only
        // after the grid has been repositioned.
        scrollView.gameObject.SetActive(false);
        yield return null;
        grid.gameObject.SetActive(false);
        yield return null;
        
        var posList         = new Vector3(0f, 0f, 0f);
        var scaList         = new Vector3(1f, 1f, 1f);
        var qi              = Quaternion.identity;

        var prefabList2     = Resources.Load("Prefabs/Dialog/EventUfo/UfoRewardList2") as GameObject;

        var achieves        = GameData.masterData.GetList("galaxy_achieve_self");
        foreach(GalaxyAchieveSelf achieve in achieves)
        {
            // Keeps only steps with first < no <= cleared; with first = 2 and cleared = 5, steps
            // 3, 4 and 5 get rows.
            if(clearedAchieveNoFirst >= achieve.no) continue;
            if(achieve.no > clearedAchieveNo) continue;
            
            var viewList        = Instantiate(prefabList2) as GameObject;
            viewList.transform.parent   = grid.gameObject.transform;
            viewList.transform.localPosition   = posList;
            viewList.transform.localRotation   = qi;
            viewList.transform.localScale      = scaList;
            // Higher steps get smaller names, for example step 3 becomes List999999996 and step 5
            // becomes List999999994.
            viewList.transform.name            = string.Format("List{0}", 999999999 - achieve.no);

            var rewardList      = viewList.GetComponent<GalaxyRewardList2>();
            rewardList.ShowClearedReward(achieve);
            yield return null;
        }

        // Reposition is requested before the grid is shown again, and ResetPosition waits one
        // frame so the new layout is in place.
        grid.repositionNow = true;
        grid.gameObject.SetActive(true);
        yield return null;
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(true);
        yield break;
    }

    public void OnClickClose(GameObject go)
    {
        // The callback runs before the dialog closes, whether the close came from the button or
        // from Start.
        if(closeFunc != null)
        {
            closeFunc();
        }
        
        Close(gameObject);
    }
}
