/*
 * Cycles through event log entries, each drawn as a cosplay icon and body text, in a current row
 * and a next row. UpdateLog replaces the list and raises a flag. That flag makes the coroutine
 * started in Start leave its inner loop and start again from the first entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GalaxyUfoOtherInfo : MonoBehaviour
{
	List<Dictionary<string, object>> listLog = new List<Dictionary<string, object>>();
	bool isUpdateLog = false;

	GameObject listView;
	GameObject listNext;

	void Start()
	{
		listView = this.transform.FindChild("ScrollView/ListView").gameObject;
		listNext = this.transform.FindChild("ScrollView/ListNext").gameObject;

		StartCoroutine("RefreshLog");
	}

	public void UpdateLog(List<object> listLog__)
	{
		// Each element must be a Dictionary<string, object> with "card_id" and "body" keys,
		// because RefreshLog reads both.
		listLog = listLog__.ConvertAll<Dictionary<string, object>>((object l) => { return (Dictionary<string, object>)l; });
		isUpdateLog = true;
	}

	IEnumerator RefreshLog()
	{
		GameObject iconView = listView.transform.FindChild("CosplayIconSprite").gameObject;
		UILabel labelView = listView.transform.FindChild("BG/LabelTips").GetComponent<UILabel>();

		GameObject iconNext = listNext.transform.FindChild("CosplayIconSprite").gameObject;
		UILabel labelNext = listNext.transform.FindChild("BG/LabelTips").GetComponent<UILabel>();

		WaitForSeconds shortWait = new WaitForSeconds(3.0f);
		WaitForSeconds longWait  = new WaitForSeconds(5.0f);

		while(true)
		{
			isUpdateLog = false;

			// With no entries it only polls, every 3 seconds.
			if (listLog.Count > 0)
			{
				int counter = 0;

				// Each pass shows entry counter and previews the one after it, wrapping to 0. With
				// 3 entries the pairs go 0/1, 1/2, 2/0, every 5 seconds until new logs arrive.
				while (!isUpdateLog)
				{
					AtlasChangeCosplay.DrawCosplayId(iconView, listLog[counter]["card_id"].ToInt(), AtlasChangeCosplay.TYPE.Icon);
					labelView.text = listLog[counter]["body"].ToString();

					counter++;
					if (counter >= listLog.Count) counter = 0;

					AtlasChangeCosplay.DrawCosplayId(iconNext, listLog[counter]["card_id"].ToInt(), AtlasChangeCosplay.TYPE.Icon);
					labelNext.text = listLog[counter]["body"].ToString();

					yield return longWait;
				}
			}

			yield return shortWait;
		}
	}
}
