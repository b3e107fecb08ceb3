/*
 * Shows the trophy sprite for a ranking group. Awake hides the Image. SetRankingGroupNo then
 * deactivates the object for group 0, or shows trophySprites[groupNo - 1] (group 3 uses index 2),
 * or stays hidden when the number is past the list end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MarathonTrophyChanger : MonoBehaviour
{
	public List<Sprite> trophySprites;
	public bool isNativeSize;

	Image image;
 
	void Awake()
	{
		image = GetComponent<Image>();
		image.enabled = false;
	}

	public void SetRankingGroupNo(int groupNo)
	{
		if(groupNo == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		if(( groupNo - 1 ) >= trophySprites.Count)return;
		image.sprite = trophySprites[ groupNo - 1];
		// isNativeSize must be set before this call to take effect.
		if(isNativeSize)image.SetNativeSize();
		image.enabled = true;
	}
}
