/*
 * Shows a rank as sprites for 1 to 19 and as text otherwise, where 0 gives the out-of-ranking
 * text.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MarathonRankingNo : MonoBehaviour {
	public List<Sprite> singleDigitList;
	public List<Sprite> dubleDigitList;
	public Text textNo;
	public Image imageSingleDigit;
	public Image imageDubleDigit;

	// ----------------------------------------
	/// ランキング設定
	// ----------------------------------------
	public void SetNo(int no) {
		if ( no == 0 ) {
			imageSingleDigit.gameObject.SetActive(false);
			imageDubleDigit.gameObject.SetActive(false);
			textNo.text = L10n.Get("ランキング外");
		} else if ( no > 19 ) {
			imageSingleDigit.gameObject.SetActive(false);
			imageDubleDigit.gameObject.SetActive(false);
			textNo.text = L10n.Format("{0}位", no);
		} else if ( no >= 10) {
			no = Mathf.Min(99, no);
			// Ranks 10 to 19 take both digits from dubleDigitList, e.g. 15 uses dubleDigitList[1]
			// and dubleDigitList[5].
			imageDubleDigit.sprite = dubleDigitList[Mathf.FloorToInt(no / 10)];
			imageSingleDigit.sprite = dubleDigitList[(no % 10)];
			imageDubleDigit.SetNativeSize();
			imageSingleDigit.SetNativeSize();
		} else {
			imageDubleDigit.gameObject.SetActive(false);
			// Ranks 1 to 9 use singleDigitList, centered at the origin with the tens image hidden.
			imageSingleDigit.sprite = singleDigitList[no];
			imageSingleDigit.transform.localPosition = new Vector2(0.0f, 0.0f);
			imageSingleDigit.SetNativeSize();
		}
	}
}
