/*
 * Shows either a countdown to the special UFO time or the time left in it, driven by a
 * CountDownTimer that notifies this component as an observer. SetCountDown picks the icon and
 * visible label from GalaxyData.TargetSpecialTime. When the timer reaches zero, the notification
 * calls SetCountDown again for the next period.
 */
using UnityEngine;

public class GalaxyUfoFeverInfo : MonoBehaviour, IObserver
{
	UISprite spriteIcon;
	UILabel labelNormal;
	UILabel labelFever;

	CountDownTimer source__;

	public CountDownTimer source
	{
		private get
		{
			return this.source__;
		}
		// Detaches from the old timer first, so only one timer notifies this object. Assigning
		// null, as OnDestroy does, only detaches.
		set
		{
			if (this.source__ != null)
			{
				this.source__.RemoveObserver(this);
				this.source__ = null;
			}

			if (value != null)
			{
				value.AddObserver(this);
				this.source__ = value;
			}
		}
	}

	void Awake()
	{
		spriteIcon  = this.transform.FindChild("BG/IconUfo").GetComponent<UISprite>();
		labelNormal = this.transform.FindChild("BG/Label").GetComponent<UILabel>();
		labelFever  = this.transform.FindChild("BG/LabelFever").GetComponent<UILabel>();
	}

	void Start()
	{
		source = new CountDownTimer();

		SetCountDown();
	}

	void SetCountDown()
	{
		labelNormal.text = string.Empty;
		labelFever.text  = string.Empty;

		// With no special time, the timer is not refreshed and the normal label is shown with
		// empty text.
		GalaxySpecialtime spTime = GalaxyData.TargetSpecialTime();

		if (spTime != null)
		{
			source.Refresh(spTime.NextTimeStamp());

			if (spTime.IsEnable())
			{
				spriteIcon.spriteName = "result_ufoptTtl3Ico";

				labelNormal.gameObject.SetActive(false);
				labelFever.gameObject.SetActive(true);

				return;
			}
		}

		spriteIcon.spriteName = "result_ufoptTtl2Ico";
		labelFever.gameObject.SetActive(false);
		labelNormal.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		this.source = null;
	}

	/// <summary>
	/// Both labels are rewritten each tick, and only the active one is visible.
	/// </summary>
	void IObserver.OnNotify()
	{
		if (source.currentValue > 0)
		{
			labelFever.text = L10n.Format("[ffd800]レインボーUFO出現率UP中！あと{0}[-]", Util.LastTimestampTextFromLastTime2((int)source.currentValue));
			labelNormal.text = L10n.Format("レインボーUFO出現率UPまで[ffd800]{0}[-]", Util.LastTimestampTextFromLastTime2((int)source.currentValue));
		}
		else
		{
			this.SetCountDown();
		}
	}
}
