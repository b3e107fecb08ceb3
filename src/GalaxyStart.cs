/*
 * Shows the normal or the fever UFO icon, depending on whether a galaxy special time is active,
 * with a remaining-time label during fever. It watches a CountDownTimer as an IObserver: each
 * notification updates the label, and when the count reaches zero SetCountDown reads the next
 * special time and toggles the icons again.
 */
using UnityEngine;

public class GalaxyStart : MonoBehaviour, IObserver
{
	private GameObject ufoNormal;
	private GameObject ufoFever;
	private UILabel ufoFeverLast;
	
	#region CountDown
	private CountDownTimer source__;
	/// <summary>
	/// Assigning a timer removes this observer from the previous one and adds it to the new one;
	/// assigning null only detaches.
	/// </summary>
	public CountDownTimer source
	{
		private get{
			return this.source__;
		} set{
			if(this.source__ != null){
				this.source__.RemoveObserver(this);
				this.source__ = null;
			}
			if(value != null){
				value.AddObserver(this);
				this.source__ = value;
			}
		}
	}
	#endregion
	
	void Awake()
	{
		ufoNormal = transform.FindChild ("Fever/IconUfoNormal").gameObject;
		ufoFever = transform.FindChild ("Fever/IconUfoFever").gameObject;
		ufoFeverLast = transform.FindChild ("Time/LabelTime").GetComponent<UILabel> ();
		ufoFeverLast.parent.gameObject.SetActive (false);
		ufoNormal.SetActive (false);
		ufoFever.SetActive (false);
	}
	
	void Start ()
	{
		this.source = new CountDownTimer();
		
		SetCountDown ();
	}
	
	void SetCountDown()
	{
		ufoFeverLast.text = string.Empty;
		
		GalaxySpecialtime target = GalaxyData.TargetSpecialTime ();
		
		if (target != null) {
			// The timer counts down to the special time's next timestamp, whether that is the end
			// of an active time or the start of a coming one.
			this.source.Refresh(target.NextTimeStamp());
			
			if(target.IsEnable()){
				ufoFeverLast.parent.gameObject.SetActive (true);
				ufoNormal.SetActive (false);
				ufoFever.SetActive (true);
			}else{
				ufoFeverLast.parent.gameObject.SetActive (false);
				ufoFever.SetActive (false);
				ufoNormal.SetActive (true);
			}
		} else {
			ufoFeverLast.parent.gameObject.SetActive (false);
			ufoFever.SetActive (false);
			ufoNormal.SetActive (true);
		}
	}
	
	void OnDestroy()
	{	
		// Detaches from the timer so it stops notifying this destroyed object.
		source = null;
	}
	
	#region IObserver implementation
	void IObserver.OnNotify ()
	{
		// While time remains, the label shows it; at zero or below, the state is refreshed from
		// the next special time.
		if (this.source.currentValue > 0) {
			ufoFeverLast.text = L10n.Format("あと{0}",Util.LastTimeText((int)this.source.currentValue, false));
		} else {
			SetCountDown();
		}
	}
	#endregion
}
