/*
 * Shows the final point total after the event in overall or personal mode, switching the icons and
 * writing into one label.
 */
using UnityEngine;

public class GalaxyUfoGaugeAfter : MonoBehaviour
{
	bool isInitialized = false;

	GameObject iConAll;
	GameObject iConSelf;

	UILabel labelPt;
	UILabel labelPtAll;
	UILabel labelPtSelf;

	void Initialize()
	{
		if (isInitialized) return;

		iConAll  = this.transform.FindChild("BG/IconAll").gameObject;
		iConSelf = this.transform.FindChild("BG/IconOne").gameObject;

		labelPt = this.transform.FindChild("BG/Label").GetComponent<UILabel>();

		isInitialized = true;
	}

	public void ShowAll(bool isResult, long nowPt)
	{
		this.Initialize();

		iConSelf.SetActive(false);
		iConAll.SetActive(true);

		// The overall total is shown only once results are open; before that, a pending message
		// takes its place.
		if (isResult)
		{
			labelPt.text = string.Format("[ffd800]{0:#,0}pt[-]", nowPt);
		}
		else
		{
			labelPt.text = L10n.Get("集計中！結果をお楽しみに！");
		}
    }

	public void ShowSelf(long nowPt)
	{
		this.Initialize();

		iConAll.SetActive(false);
		iConSelf.SetActive(true);

		labelPt.text = string.Format("[ffd800]{0:#,0}pt[-]", nowPt);
	}
}
