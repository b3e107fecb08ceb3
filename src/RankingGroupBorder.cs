/*
 * One border row in the ranking list, showing a ranking group's trophy and an optional next-border
 * text; ModalMarathonRanking sets the group, the text and its visibility on each instance it
 * creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingGroupBorder : MonoBehaviour
{
	// ----- public -----
	public Text textNextBorder;

	public GameObject trophyParent;
	public GameObject trophy;

	// ----- setter -----
	public void SetTextNextBorder( string border )
	{
		textNextBorder.text = border;
	}

	public void SetGroupRankingGroupNo( int rankingGroupNo )
	{
		// Each call adds a new trophy clone; the group is applied before parenting, so group 0
		// deactivates the clone.
		var trophyObj = Instantiate(trophy) as GameObject;
		var marathonTrophyChanger = trophyObj.GetComponent<MarathonTrophyChanger>();
		marathonTrophyChanger.SetRankingGroupNo( rankingGroupNo );
		trophyObj.transform.localScale = new Vector2(0.5f,0.5f); // リスト内が大きいので縮小
		trophyObj.transform.SetParent(trophyParent.transform,false);
	}

	public void ViewBorder( bool flg )
	{
		textNextBorder.gameObject.SetActive(flg);
	}
}
