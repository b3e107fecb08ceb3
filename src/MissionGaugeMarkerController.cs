/*
 * Moves this marker along a mission gauge to show percent. Each Update, once GaugeHead and
 * GaugeOrigin are found, it sets x from the origin by the filled width plus half a chip. Pixels
 * are converted at 30 per unit.
 */
using UnityEngine;

public class MissionGaugeMarkerController : MonoBehaviour
{
	
	public int percent = 0;	
	public int maxWidthPixels = 280;
	public int ChipPixels	  = 24;
	public GameObject player;
	public Transform gaugeHead;
	public Transform gaugeOrigin;
	private const float PixelsPerMeter = 30;
	private float HalfChipPixels;
	private bool innerAwaked = false;
	    
    void Update()
	{
		if(!innerAwaked)
		{
			InnerAwake();
			return;
		}
		
		ApplyToMissionMarker(percent);
	}
	
	private void InnerAwake()
	{
		gaugeHead = gaugeHead ? gaugeHead : transform.Find("GaugeHead");
		gaugeOrigin = gaugeOrigin ? gaugeOrigin : transform.Find("GaugeOrigin");	
		
		if(!gaugeHead)
		{
			return;
		}
		
		if(!gaugeOrigin)
		{
			return;
		}
		
		HalfChipPixels = ChipPixels / 2f;
		
		innerAwaked = true;	
	}

    private void ApplyToMissionMarker(int percent)
    {
		// The product is integer before dividing by 100f: 50 percent of 280 is 14000 / 100 = 140
		// px.
		float gaugePixels = maxWidthPixels * percent / 100f;
		
		Vector3 gaugeHeadPos = gaugeOrigin.position;
		// Adding half the 24 px chip gives 152 px, which is 5.07 units right of the origin.
		gaugeHeadPos.x += (gaugePixels + HalfChipPixels) / PixelsPerMeter;
		// The marker keeps its own y and takes z from the origin.
		gaugeHeadPos.y = transform.position.y;
		transform.position = gaugeHeadPos;
    }
	
	public void SetPlayer(ref GameObject obj){player = obj;}
}
