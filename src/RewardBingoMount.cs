/*
 * Draws one reward cell: the item icon from bingoInfo, which must be set before Draw, plus the Get
 * mark and the lit background once that mission is cleared.
 */
using UnityEngine;

public class RewardBingoMount : MonoBehaviour
{
    public EventMissionDataList.BaseData bingoInfo;

    public void Draw()
    {
        GameObject rewardIconObj = this.transform.FindChild("IconItem").gameObject;
		RewardView view = new RewardView( this.bingoInfo.item_id, this.bingoInfo.kind, this.bingoInfo.item_num );
		view.SetImage(rewardIconObj, RewardView.ImageType.Icon);

		if (this.bingoInfo.IsCleared()) {
			this.transform.FindChild("Get").gameObject.SetActive(true);
			this.transform.GetComponent<UISprite>().spriteName = "reward_bingo_mount_on";
		}
    }
}
