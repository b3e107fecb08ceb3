/*
 * Builds the view of a marathon reward ranking. RewardOwnerRanking fills a ranking label and shows
 * one of two images. RewardRankingGroup highlights a group when its number equals the owner's
 * group number, adds a trophy for that group and lays out one reward entry per item in a row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardOwnerRanking : MonoBehaviour {
    public GameObject ImageResult;
    public GameObject ImageLast;
    public Text textOwnerRanking;

    public void SetRanking(string ranking){
        textOwnerRanking.text = ranking;
    }

    /// <summary>
    /// Exactly one of the two images is active: true shows ImageResult and false shows ImageLast.
    /// </summary>
    public void SetResult(bool flg){
        ImageLast.SetActive(!flg);
        ImageResult.SetActive(flg);
    }
}

public class RewardRankingGroup : MonoBehaviour {
    public GameObject rewardRanking;
    public GameObject rewardRankingParent;
    public GameObject ownerBadge;
    public Image imageBackground;
    public Sprite backgroundOwner;
    public Sprite backgroundOther;

    public GameObject trophyParent;
    public GameObject trophy;

    public Text textRanking;

    public void SetRewardRankingGroup(MarathonData.RankingGroup rankingGroup, int ownerRankingGroupNo){
        
        if(ownerRankingGroupNo == rankingGroup.rankingGroupNo){
            imageBackground.sprite = backgroundOwner;
            ownerBadge.SetActive(true);
        } else {
            imageBackground.sprite = backgroundOther;
            ownerBadge.SetActive(false);
        }

        // Each call instantiates a fresh trophy and fresh reward entries under their parents, and
        // nothing here removes earlier ones.
        GameObject trophyObj = Instantiate(trophy);
        MarathonTrophyChanger trophyChanger = trophyObj.GetComponent<MarathonTrophyChanger>();
        trophyObj.transform.SetParent(trophyParent.transform, false);
        trophyChanger.SetRankingGroupNo(rankingGroup.rankingGroupNo);

        textRanking.text = rankingGroup.rankingGroupRankingStr();

        float oneWidth = 0;
        foreach (MarathonData.RewardItem rewardItem in rankingGroup.RewardAll()) {
            GameObject rankingListObj = Instantiate(rewardRanking);
            rankingListObj.transform.SetParent(rewardRankingParent.transform, false);
            // Entries sit at x = 0, 180, 360 and so on. The position is set after parenting with
            // worldPositionStays false, so it is relative to rewardRankingParent.
            rankingListObj.transform.localPosition = new Vector2(oneWidth,0);
            MarathonRewardOne oneReward = rankingListObj.GetComponent<MarathonRewardOne>();
            oneReward.SetReward(rewardItem);

            oneWidth += 180;
        }

    }

}
