/*
 * Shows a ranker's level as digit sprites. numbers is indexed by digit value 0 to 9, and up to
 * three images show hundreds, tens and ones.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MarathonRankingLevel : MonoBehaviour {
	public List<Sprite> numbers;
	public Image imageSingleDigit;
	public Image imageDubleDigit;
	public Image imageTripleDigit;

	// ----------------------------------------
	/// レベル設定
	// ----------------------------------------
	public void SetLevel(int level) {
		// A level of 0 is shown as 1.
		if ( level == 0 ) {
			level = 1;
		}
		if ( level >= 100 ) {
			imageSingleDigit.gameObject.SetActive(true);
			imageDubleDigit.gameObject.SetActive(true);
			imageTripleDigit.gameObject.SetActive(true);
			// For 123, the triple image gets numbers[1], the double numbers[2] and the single
			// numbers[3]. Integer division already floors.
			imageTripleDigit.sprite = numbers[Mathf.FloorToInt(level / 100)];
			imageDubleDigit.sprite = numbers[Mathf.FloorToInt((level % 100) / 10)];
			imageSingleDigit.sprite = numbers[(level % 10)];
		} else if ( level >= 10 ) {
			imageSingleDigit.gameObject.SetActive(true);
			imageDubleDigit.gameObject.SetActive(true);
			imageTripleDigit.gameObject.SetActive(false);
			imageDubleDigit.sprite = numbers[Mathf.FloorToInt(level / 10)];
			imageSingleDigit.sprite = numbers[(level % 10)];
			imageDubleDigit.transform.localPosition = new Vector2(-13.0f, 0.0f);
			imageSingleDigit.transform.localPosition = new Vector2(13.0f, 0.0f);
		} else {
			// A one-digit level uses the middle image alone, e.g. 7 shows numbers[7] there without
			// changing its position.
			imageSingleDigit.gameObject.SetActive(false);
			imageDubleDigit.gameObject.SetActive(true);
			imageTripleDigit.gameObject.SetActive(false);
			imageDubleDigit.sprite = numbers[level];
		}
	}
}
