/*
 * Lists the extra-stage rewards the player has newly cleared. Both counts are read in Awake from
 * additionalStore. Start closes the dialog at once when there is nothing new, and otherwise fills
 * a scroll grid with one row per newly cleared count. An extra row is added when that count is a
 * stepped clear. Closing runs the optional closeFunc callback and then closes the dialog.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;

public class GalaxyMenuExtraSelfClear : DialogBase
{
    public Action closeFunc;

    private int clearedAchieveNo;
    private int clearedAchieveNoFirst;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        UILabel note                = transform.FindChild("BG/Parts/note1").GetComponent<UILabel>();
        note.text                   = L10n.Get("「みんなのUFOpt」ごほうびはイベント終了後じゅしん箱に届きます。");

        clearedAchieveNo            = GameData.userData.additionalStore["galaxyExtraClearedCount"].ToInt();
        // The first value is the count already shown; only counts above it, up to
        // clearedAchieveNo, get rows.
        clearedAchieveNoFirst       = GameData.userData.additionalStore["galaxyExtraClearedCountFirst"].ToInt();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Nothing new to show, so the dialog closes and Start stops here.
        if(clearedAchieveNoFirst >= clearedAchieveNo)
        {
            OnClickClose(gameObject);
            return;
        }

        var next                        = transform.FindChild("BG/Parts/next_l").gameObject;
        UIEventListener.Get(next).onClick = OnClickClose;

        // Only a negative first count can reach the else branch, because the check above has
        // already returned when first is at least the cleared count.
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
        // The scroll view and the grid are hidden, each for one frame, while rows are added, and
        // they are shown again only after the grid is repositioned.
        scrollView.gameObject.SetActive(false);
        yield return null;
        grid.gameObject.SetActive(false);
        yield return null;
        
        var posList         = new Vector3(0f, 0f, 0f);
        var scaList         = new Vector3(1f, 1f, 1f);
        var qi              = Quaternion.identity;
        
        var prefabList2     = Resources.Load("Prefabs/Dialog/EventUfo/UfoRewardList2") as GameObject;
        
        var achieve         = (GalaxyAchieveExtraSelf)GameData.masterData.GetList("galaxy_achieve_extra_self").FirstOrDefault();
        
        // Each row name subtracts the counter from 1000000000, so the names get smaller as rows
        // are added: List999999999, then List999999998 and so on.
        int counter = 1;
        // With first = 2 and cleared = 4, i = 2 is skipped, and i = 3 and i = 4 give reward rows
        // for clear counts 2 and 3.
        for(var i = clearedAchieveNoFirst; i <= clearedAchieveNo; i++ )
        {
            // すでに表示しているので飛ばす
            if(i == clearedAchieveNoFirst) continue;

            // Rewards are indexed by the count before this clear, so the rows are for i - 1, while
            // the stepped check below uses i itself.
            var cleardCount  = i - 1;
            
            // 通常リワード
            var viewList        = Instantiate(prefabList2) as GameObject;
            viewList.transform.parent   = grid.gameObject.transform;
            viewList.transform.localPosition   = posList;
            viewList.transform.localRotation   = qi;
            viewList.transform.localScale      = scaList;
            viewList.transform.name     = string.Format("List{0}", 1000000000 - counter++);
            
            var rewardList      = viewList.GetComponent<GalaxyRewardList2>();
            rewardList.ShowClearedReward( achieve, cleardCount , false);
            yield return null;
            
            // 段階リワード
            if(achieve.IsSteppedClear(i))
            {
                var viewList2        = Instantiate(prefabList2) as GameObject;
                viewList2.transform.parent   = grid.gameObject.transform;
                viewList2.transform.localPosition   = posList;
                viewList2.transform.localRotation   = qi;
                viewList2.transform.localScale      = scaList;
                viewList2.transform.name            = string.Format("List{0}", 1000000000 - counter++);
                
                var rewardList2      = viewList2.GetComponent<GalaxyRewardList2>();
                rewardList2.ShowClearedReward( achieve, cleardCount , true);
                yield return null;
            }
        }
        
        // Reposition is requested before the grid is shown again, and the scroll view is reset one
        // frame later, after the layout has run.
        grid.repositionNow = true;
        grid.gameObject.SetActive(true);
        yield return null;
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(true);
        yield break;
    }

    public void OnClickClose(GameObject go)
    {
        // The callback runs before Close, so it also runs when Start closes the dialog because
        // there is nothing to show.
        if(closeFunc != null)
        {
            closeFunc();
        }
        
        Close(gameObject);
    }
}
