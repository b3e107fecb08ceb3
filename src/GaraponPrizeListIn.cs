/*
 * Fills one prize-list row with a rank-coloured background, a rank badge, and the prize's icon,
 * amount and name.
 */
using UnityEngine;

public class GaraponPrizeListIn : MonoBehaviour
{
    //UIオブジェクト
    public UISprite bgSprite;
    public UISprite rankIcon;
    public UISprite ImgIcon;
    public UILabel prizeName;
    public UILabel prizeAmount;

    /// <summary>
    /// Indexed by rank - 1, so only ranks 1 to 4 have a background; any other rank throws an
    /// IndexOutOfRangeException.
    /// </summary>
    private string[] bgSpriteName = {"item_rd_l","item_bl_l","item_ye_l","item_gr_l"};

    public void SetPrize(int rank, int kind, int id, int id2, int amount)
    {
        //景品ランクによって色を変更
        this.bgSprite.spriteName = bgSpriteName[rank-1];

        //ランク表示
        this.rankIcon.spriteName = string.Format("rewards_cap{0}_jp",rank);

        AssortPrizeKind(kind, id, id2, amount);
    }

    public void AssortPrizeKind(int kind, int id, int id2, int amount)
    {
        RewardView view = new RewardViewForGarapon((int)id, (int)id2, (int)kind, (int)amount);

        //回復アイテムはリストに表示しない
        if (view.rewardKind == ItemType.Kind.Exp) {
            // Exp-kind rewards return before anything is set, so the row's icon, amount and name
            // stay as the prefab has them.
            return;
        }

        view.SetImage(this.ImgIcon.gameObject, RewardView.ImageType.Icon);
        view.SetRewardNum(this.prizeAmount);
        this.prizeName.text = view.GetRewardName();
    }
}
