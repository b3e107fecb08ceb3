/*
 * Fills one row of the friend ranking list from a MarathonData.RankingRanker. SetRankingRanker
 * picks the owner or ranker background, writes the position number supplied by the caller and the
 * level, and adds a half-scale trophy only when the ranker has run some distance. It then starts
 * the thumbnail load and sets the three text fields. ModalMarathonRanking.SetRankingFriend creates
 * and fills each row once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarathonRankingRankerFriend : MonoBehaviour {
	public Image imageBackgroung;
	public Sprite backgroundOwner;
	public Sprite backgroundRanker;

	public MarathonRankingNo rankingNo;
	public MarathonRankingLevel rankingLevel;
	public GameObject trophyParent;
	public GameObject trophy;
	public ImageInfoLoader imageInfoLoader;
	public GameObject imageOwner;
	public Text textNickname;
	public Text textDistance;
	public Text textNoWorld;

	/// <summary>
	/// imageOwner is only ever switched on here, so a non-owner row shows the marker only if the
	/// prefab already has it active.
	/// </summary>
	void SetOwner(bool flg)
	{
		if(flg)
		{
			imageBackgroung.sprite = backgroundOwner;
			imageOwner.SetActive(true);
		}else{
			imageBackgroung.sprite = backgroundRanker;
		}
	}

	/// <summary>
	/// friendRankingNo is the 1-based position within the friend list, counted by the caller rather
	/// than read from ranker.
	/// </summary>
	public void SetRankingRanker(MarathonData.RankingRanker ranker,int friendRankingNo)
	{
		// オーナーかどうか
		SetOwner(ranker.IsOwner());

		// ランキング番号
		rankingNo.SetNo(friendRankingNo);

		// レベル
		rankingLevel.SetLevel(ranker.level);

		// ランキングトロフィー
		if(ranker.distance>0)
		{
			var trophyObj = Instantiate(trophy) as GameObject;
			var marathonTrophyChanger = trophyObj.GetComponent<MarathonTrophyChanger>();
			trophyObj.transform.localScale = new Vector2(0.5f,0.5f);
			trophyObj.transform.SetParent(trophyParent.transform,false);
			// isNativeSize has to be set before SetRankingGroupNo, because that call reads it to
			// decide whether to resize the sprite.
			marathonTrophyChanger.isNativeSize = true;
			marathonTrophyChanger.SetRankingGroupNo(ranker.rankingGroupNo);
		}else{
			// With zero or negative distance, no trophy is created and the whole trophy holder is
			// hidden.
			trophyParent.SetActive(false);
		}

		// サムネイル
		var imageInfo = ImageInfo.CosplayIcon(ranker.cardId);
		imageInfoLoader.Load(imageInfo);

		// テキスト
		textNickname.text = ranker.nickname;
		textDistance.text = ranker.FriendDistanceStr();
		textNoWorld.text = ranker.FriendRankingNo();
	}
}
