/*
 * Draws the UFO point progress bar and label in either overall or personal mode. Both modes share
 * PointResult, which fills the bar by progress between two reward thresholds.
 */
using UnityEngine;

public class GalaxyUfoGauge : MonoBehaviour
{
	bool isInitialized = false;

	GameObject iConAll;
	GameObject iConSelf;

	UISlider slider;
	UILabel labelPt;

	void Initialize()
	{
		if (isInitialized) return;

		iConAll  = this.transform.FindChild("BG/IconAll").gameObject;
		iConSelf = this.transform.FindChild("BG/IconOne").gameObject;

		slider  = this.transform.FindChild("BG/Event/Slider").GetComponent<UISlider>();
		labelPt = this.transform.FindChild("BG/Event/Label").GetComponent<UILabel>();

		slider.value = 0.0f;

		isInitialized = true;
	}

	public void ShowAll(long nowPt, long nextStartPt, long nextEndPt, bool isLastSpart)
	{
		this.Initialize();

		iConSelf.SetActive(false);
		iConAll.SetActive(true);

		// In last-spurt mode the slider is hidden, and ShowSelf turns it back on.
		if (isLastSpart)
		{
			slider.gameObject.SetActive(false);

			labelPt.text = L10n.Get("終了まであと少し！みんなでUFOをたいじしよう！");
		}
		else if (nowPt == 0)
		{
			slider.value = 0.0f;

			labelPt.text = L10n.Get("--- 集計中 ---");
		}
		else
		{
			PointResult(nowPt, nextStartPt, nextEndPt);
		}
    }

	public void ShowSelf(long nowPt, long nextStartPt, long nextEndPt)
	{
		this.Initialize();

		iConAll.SetActive(false);
		iConSelf.SetActive(true);

		slider.gameObject.SetActive(true);

		PointResult(nowPt, nextStartPt, nextEndPt);
    }

	// 次のごほうびまで
	void PointResult(long nowPt, long nextStartPt, long nextEndPt)
	{
		// A next threshold of 0 means there is no next reward, so the bar fills and the completion
		// message shows.
		if (nextEndPt > 0)
		{
			long nowGetPt   = (long)Mathf.Max(0, nowPt - nextStartPt);
			long fixInefPt  = nextEndPt - nowPt;

			// 0の場合は計算が実行されなかった
			if (nowGetPt == 0)
			{
				slider.value = 0.0f;
			}
			else
			{
				// Example: thresholds 1000 and 3000 with 1500 points gives 500*100/2000 = 25 in
				// integer division, so the value is 0.25. The bar moves in hundredths.
				slider.value = Mathf.Floor(nowGetPt * 100 / (nextEndPt - nextStartPt)) / 100;
			}

			// The label shows the points still needed, not the bar's fraction.
			labelPt.text = L10n.Format("次のごほうびまで [ffd800]{0:#,0}pt[-]", fixInefPt);
		}
		else
		{
			slider.value = 1.0f;

			labelPt.text = L10n.Get("スペシャルごほうびゲットおめでとう！");
		}
	}
}
