/*
 * Fills a {0} placeholder in the label's own text with the ranker count, e.g. 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingGroupBorderRanker : MonoBehaviour
{
	// ----- public -----
	public Text textBorder;

	// ----- setter -----
	public void SetTextBorderNum( int borderNum )
	{
		textBorder.text = string.Format(textBorder.text, borderNum);
	}
}
