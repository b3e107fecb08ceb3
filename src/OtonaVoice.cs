/*
 * Button handlers that each play a random running voice for one adult; isClick is set before the
 * call and cleared right after it.
 */
using UnityEngine;

public class OtonaVoice : MonoBehaviour {

	bool isClick = false;
	
	public void OnClickHiroshiVoice()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.HiroshiRun);
		isClick = false;
	}
	
	public void OnClickMisaeVoice()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.MisaeRun);
		isClick = false;
	}
	
	public void OnClickKamenVoice()
	{
		if (isClick) {
			return;
		}
		isClick = true;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.KamenRun);
		isClick = false;
	}
}
