/*
 * Shows the blinking bonus label once weekday bonus data arrives. Update waits for a positive
 * bonus_id, checks isBonus(1) a single time and then stops checking; nothing here hides the label
 * again.
 */
using UnityEngine;

/// <summary>
/// ウィークデイボーナスラベル
/// </summary>

public class WeekdayBonusLabel : MonoBehaviour {

	private GameObject blinkTarget;

	private bool checkBonus = false;

	void Start() {
		blinkTarget = transform.FindChild ("blinkLabel").gameObject;
		UILabel label = blinkTarget.GetComponent<UILabel> ();
		label.text = L10n.Get ("スゲーナタイム");
	}

	void Update () {
		if (!checkBonus) {
			if (GameData.weekdayBonus.bonus_id > 0) {
				if(GameData.weekdayBonus.isBonus(1)) {
					blinkTarget.SetActive(true);
				}
				checkBonus = true;
			}
		}
	}
}
