/*
 * Fills one ranking-list row from a RankingRanker: the owner background, rank digits via
 * MarathonRankingNo, the level via MarathonRankingLevel, a trophy, the card icon, the nickname and
 * the distance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarathonRankingRanker : MonoBehaviour {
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

	// ----------------------------------------
	/// オーナー飾り
	// ----------------------------------------
	void SetOwner(bool flg) {
		// The owner gets its own background and the owner marker; other rows change only the
		// background sprite.
		if ( flg ) {
			imageBackgroung.sprite = backgroundOwner;
			imageOwner.SetActive(true);
		} else {
			imageBackgroung.sprite = backgroundRanker;
		}
	}

	// ----------------------------------------
	/// ランキング設定
	// ----------------------------------------
	public void SetRankingRanker(MarathonData.RankingRanker ranker) {
		SetOwner(ranker.IsOwner());
		rankingNo.SetNo(ranker.no);
		rankingLevel.SetLevel(ranker.level);
		// A trophy is added only for a positive distance. It is scaled to half before parenting,
		// and SetParent with false keeps that local scale. isNativeSize is set before the group
		// number is applied.
		if ( ranker.distance > 0 ) {
			GameObject trophyObj = GameObject.Instantiate(trophy) as GameObject;
			MarathonTrophyChanger marathonTrophyChanger = trophyObj.GetComponent<MarathonTrophyChanger>();
			trophyObj.transform.localScale = new Vector2(0.5f, 0.5f);
			trophyObj.transform.SetParent(trophyParent.transform, false);
			marathonTrophyChanger.isNativeSize = true;
			marathonTrophyChanger.SetRankingGroupNo(ranker.rankingGroupNo);
		} else {
			trophyParent.SetActive(false);
		}
		ImageInfo ownerCardIconInfo = ImageInfo.CosplayIcon(ranker.cardId);
		imageInfoLoader.Load(ownerCardIconInfo);
		textNickname.text = ranker.nickname;
		textDistance.text = ranker.DistanceStr();
	}
}
