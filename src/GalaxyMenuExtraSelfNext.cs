/*
 * Shows the rewards for the next extra clear. Start binds the next button to Close. A caller must
 * call Show with the current clear count, which stores it and builds the rows. When the next count
 * is a stepped clear, the title and label move up, the normal row moves down and a second, stepped
 * row is placed between them.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GalaxyMenuExtraSelfNext : DialogBase
{
    private int extraClearCount;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        var next            = transform.FindChild("BG/next_l").gameObject;
        UIEventListener.Get(next).onClick = Close;
    }


    public void Show(int count)
    {
        // Must be called before the coroutine runs, because the coroutine reads extraClearCount.
        extraClearCount = count;
        StartCoroutine("ListRewardsAll");
    }

    /// <summary>
    /// 次のごほうびを表示する.
    /// </summary>
    private IEnumerator ListRewardsAll()
    {
        var prefabList2         = Resources.Load("Prefabs/Dialog/EventUfo/UfoRewardList2") as GameObject;
        
        var achieve             = (GalaxyAchieveExtraSelf)GameData.masterData.GetList("galaxy_achieve_extra_self").FirstOrDefault();
        // Checks the count that the next clear would reach, for example 4 when the current count
        // is 3.
        var extraReleased       = achieve.IsSteppedClear(extraClearCount + 1);

        var titleObj            = transform.FindChild("BG/title").gameObject;
        var labelObj            = transform.FindChild("BG/Label").gameObject;
        if(extraReleased)
        {
            titleObj.transform.localPosition = new Vector3(0f, 230f, 0f);
            labelObj.transform.localPosition = new Vector3(0f, 140f, 0f);
        }
        
        UILabel label           = labelObj.GetComponent<UILabel>();
        label.text = L10n.Get("UFOptを集めて、もっとごほうびをゲットしよう！");

        var posList             = new Vector3(0f, -15f, 0f);
        // With a stepped clear the normal row moves from y = -15 to y = -82, leaving room for the
        // stepped row at y = 54.
        if(extraReleased) posList = new Vector3(0f, -82f, 0f);
        var scaList             = new Vector3(1f, 1f, 1f);
        var qi                  = Quaternion.identity;
        var posMid              = new Vector3(0f, 54f, 0f);
        
        // 通常リワード
        var viewList            = Instantiate(prefabList2) as GameObject;
        viewList.transform.parent   = transform.FindChild("BG").gameObject.transform;
        viewList.transform.localPosition   = posList;
        viewList.transform.localRotation   = qi;
        viewList.transform.localScale      = scaList;
        var rewardList                     = viewList.GetComponent<GalaxyRewardList2>();
        // The last argument picks the normal reward (false) or the stepped reward (true) for the
        // same count.
        rewardList.ShowExtraNextReward( achieve, extraClearCount, false );

        if(extraReleased)
        {
            var viewList2            = Instantiate(prefabList2) as GameObject;
            viewList2.transform.parent   = transform.FindChild("BG").gameObject.transform;
            viewList2.transform.localPosition   = posMid;
            viewList2.transform.localRotation   = qi;
            viewList2.transform.localScale      = scaList;
            
            var rewardList2     = viewList2.GetComponent<GalaxyRewardList2>();
            rewardList2.ShowExtraNextReward( achieve, extraClearCount, true );
        }

        // Nothing in this coroutine yields before this point, so all rows are built in the same
        // frame as the Show call.
        yield break;
    }
}
