/*
 * Handles the first skip-to-menu click only. It plays a voice, sets the SE volume to full, and
 * loads Download unless the stored MenuAccession flag parses as true, in which case it loads Menu.
 */
using UnityEngine;

public class SkipController : MonoBehaviour 
{
	private bool trigger = false;

	public void OnClickSkipToMenu()
	{
		if (trigger == false)
		{
			AudioUtil.PlaySingleVoice("say_tutorial_skip");
			AudioPlayer.volumeSE = 1.0f;
			trigger = true;
			bool isAccession = false;
			if (GameData.userData.additionalStore.ContainsKey(Api.AdditionalStoreKey.MenuAccession))
			{
				// bool.Parse throws unless the stored text reads as true or false.
				isAccession = bool.Parse (GameData.userData.additionalStore[Api.AdditionalStoreKey.MenuAccession].ToString());
			}
			
			if (!isAccession)
			{
				SceneLoader.LoadLevel("Download");
			}
			else
			{
				SceneLoader.LoadLevel("Menu");
			}
		}
	}
}
