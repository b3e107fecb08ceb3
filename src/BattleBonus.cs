/*
 * Shows the reward dialog after a group-run milestone. SetBonusInfo writes the achieved count and
 * the next target, then gathers up to three reward entries as dictionaries holding item_id, kind
 * and item_num. It fills the prefab's Grid/BattleBonus1 to 3 slots in that order: gold first,
 * medals second and an optional item third, each added only when its values are positive.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleBonus : DialogBase
{
    protected override void Awake()
    {
        GameObject buttonClose = this.gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;
    }

    public override void Close(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    /// <summary>
    /// item_id, kind and item_num default to 0, so callers that pass only gold and medals get no
    /// third reward. All three values must be positive for the item to be listed.
    /// </summary>
    public void SetBonusInfo(int count, int next, int gold_num, int medal_num, int item_id = 0, int kind = 0, int item_num = 0)
    {
        UILabel label1 = this.transform.FindChild("Label1").GetComponent<UILabel>();
        UILabel label2 = this.transform.FindChild("Label2").GetComponent<UILabel>();

        label1.text = L10n.Format("[512600]みんなでラン [ff3c00]{0}[-] 回 たっせい！[-]", count);
        label2.text = L10n.Format("[512600]つぎのごほうびは [331100]{0} 回目にもらえるゾ！[-][-]", next);

        var rewardItem = new List<Dictionary<string, object>>();
        var rewardData = new Dictionary<string, object>();
        if (gold_num > 0) {
            // Gold and medal entries use fixed item_id and kind values; only the quantity comes
            // from the arguments.
            rewardData = this.GetDefaultPrizeData();
            rewardData["item_id"] = 2002;
            rewardData["kind"] = 2;
            rewardData["item_num"] = gold_num;
            rewardItem.Add(rewardData);
        }
        if (medal_num > 0) {
            rewardData = this.GetDefaultPrizeData();
            rewardData["item_id"] = 3001;
            rewardData["kind"] = 3;
            rewardData["item_num"] = medal_num;
            rewardItem.Add(rewardData);
        }
        if (item_id > 0 && kind > 0 && item_num > 0) {
            rewardData = this.GetDefaultPrizeData();
            rewardData["item_id"] = item_id;
            rewardData["kind"] = kind;
            rewardData["item_num"] = item_num;
            rewardItem.Add(rewardData);
        }
        if (rewardItem.Count == 0) {
            this.Close(this.gameObject);
        }

        var idx = 1;
        var grid = this.transform.FindChild("Grid").GetComponent<UIGrid>();
        var gridPosition = grid.gameObject.transform.localPosition;
        // Shifts the grid left by 100 for each extra reward so the filled slots stay centred: one
        // reward gives x = 0, and three give (3-1)*(-100) = -200.
        gridPosition.x = (rewardItem.Count-1)*(-100);
        grid.gameObject.transform.localPosition = gridPosition;
        foreach(var reward in rewardItem) {
            // Slots are found by name, so the prefab must contain Grid/BattleBonus1 through
            // BattleBonus3. Slots left unfilled keep whatever active state the prefab gives them.
            var obj = this.transform.FindChild(string.Format("Grid/BattleBonus{0}", idx)).gameObject;
            var view = new RewardView(reward["item_id"].ToInt(), reward["kind"].ToInt(), reward["item_num"].ToInt());
            view.SetImageToItemSize(obj, RewardView.ImageType.Enable, "l");
            obj.transform.FindChild("numBG/Num").GetComponent<UILabel>().text = reward["item_num"].ToString();
            obj.SetActive(true);
            idx++;
            if (idx > 3) {
                //3つ目までしか表示しない
                break;
            }
        }

        grid.repositionNow = true;

        AudioUtil.PlaySingleVoice("battle_bonus");
    }

    /// <summary>
    /// Builds a fresh dictionary on each call, so every reward entry is its own object rather than
    /// one shared instance.
    /// </summary>
    private Dictionary<string, object> GetDefaultPrizeData()
    {
        var data = new Dictionary<string, object> {
            {"item_id", 0},
            {"kind", 0},
            {"item_num", 0}
        };
        return data;
    }
}
