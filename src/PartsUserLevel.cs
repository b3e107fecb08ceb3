/*
 * Shows the player's level number and an experience bar. Refresh hides the number, places it by
 * digit count, and sets the slider to the share of experience gained between this level's and the
 * next level's need_exp from the user_rank master list. It then shows the number again.
 */
using UnityEngine;

public class PartsUserLevel : MonoBehaviour
{
	private bool		isInitialize		= false;

	private GameObject	objLevel			= null;
	private AtlasNumber	atlasNumber			= null;
	private UISlider	expSlider			= null;

	private void Initialize ()
	{
		if (isInitialize) {
			return;
		}

		objLevel 		= transform.FindChild ("LabelLevel").gameObject;
		atlasNumber		= objLevel.GetComponent<AtlasNumber> ();

		expSlider		= GetComponent<UISlider> ();

		isInitialize	= true;
	}

	public void Refresh ()
	{
		Initialize ();

		int level = GameData.userData.GetInt (Api.Key.Level);
		objLevel.SetActive (false);
		SetViewPosition (level);
		expSlider.value = ExpRate (level);
		atlasNumber.number = level;
		objLevel.SetActive (true);
	}

	/// <summary>
	/// Lvx10でObjectのポジションを変更
	/// </summary>
	/// <param name="level">レベル</param>
	private void SetViewPosition (int level)
	{
		// The number shifts right as digits are added: one digit at x -25, two at -12.5, three or
		// more at 0.
		if (level < 10) {
			objLevel.transform.localPosition = new Vector3 (-25, 4, 0);
		} else if (level < 100) {
			objLevel.transform.localPosition = new Vector3 (-12.5f, 4, 0);
		} else {
			objLevel.transform.localPosition = new Vector3 (0, 4, 0);
		}
	}

	/// <summary>
	/// 必要経験値から溜まっている経験値の比率を算出
	/// </summary>
	/// <param name="level">レベル</param>
	private float ExpRate (int level)
	{
		float rate = 0f;

		var userRankList = GameData.masterData.GetList ("user_rank");

		var tmpLevel = userRankList.Find (s => int.Parse (s ["no"]) == level);
		var tmpLevelNext = userRankList.Find (s => int.Parse (s ["no"]) == level + 1);

		if (tmpLevel != null && tmpLevelNext != null) {
			// Example: need_exp 100 at this level and 300 at the next, with 180 exp, gives
			// (180-100)/(300-100) = 0.4.
			rate = (float)((GameData.userData.GetInt (Api.Key.Exp) - tmpLevel ["need_exp"].ToInt ())) / (float)(tmpLevelNext ["need_exp"].ToInt () - tmpLevel ["need_exp"].ToInt ());
		} else {
			// If the row for this level or the next one is missing, the bar is shown full.
			rate = 1f;
		}
		
		return rate;
	}
}
