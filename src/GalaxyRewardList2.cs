/*
 * Fills one row of a reward list: an icon, count and name for the reward, a points figure, and a
 * background that shows either a goal still to reach or a reward already cleared. The public Show,
 * ShowClearedReward and ShowExtraNextReward overloads all run the same steps: SetUfoPt writes the
 * threshold, a SetReward overload picks the reward, and then SetBG or SetBGCleared switches child
 * objects on and off. Every child is looked up by its path under "BG", so the row prefab must
 * contain those paths. The "All", "Self" and "Extra" achievement kinds differ mainly in which
 * background variant is switched on.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyRewardList2 : MonoBehaviour
{

	/// <summary>
	/// Chooses which background variant SetBG and SetBGCleared switch on; only Extra shows the
	/// "BG/IconExtra" object.
	/// </summary>
	public enum RewardType
	{
		All,
		Self,
		Extra
	}

	/// <summary>
	/// Puts the row in the not-yet-cleared state: the goal panel is shown, the clear panel and both
	/// "Icon" markers are hidden, and exactly one goal background variant (BgAll, BgOne or
	/// BgOneExtra) is active.
	/// </summary>
	private void SetBG(RewardType rewardType)
	{
		GameObject rewardBG = transform.FindChild ("BG/Icon/GetAll").gameObject;
		GameObject rewardBGOne = transform.FindChild ("BG/Icon/GetOne").gameObject;
		GameObject rewardBGE = transform.FindChild ("BG/IconExtra").gameObject;
		GameObject goal = transform.FindChild ("BG/BGGoal").gameObject;
		GameObject clear = transform.FindChild ("BG/BGClear").gameObject;

		GameObject goalBgAll = transform.FindChild ("BG/BGGoal/BgAll").gameObject;
		GameObject goalBgOne = transform.FindChild ("BG/BGGoal/BgOne").gameObject;
		GameObject goalBgOneE = transform.FindChild ("BG/BGGoal/BgOneExtra").gameObject;
		switch(rewardType)
		{
		case RewardType.All:
			rewardBGE.SetActive(false);
			goalBgAll.SetActive(true);
			goalBgOne.SetActive(false);
			goalBgOneE.SetActive(false);
			rewardBGE.SetActive(false);
			break;
		case RewardType.Extra:
			rewardBGE.SetActive(true);
			goalBgAll.SetActive(false);
			goalBgOne.SetActive(false);
			goalBgOneE.SetActive(true);
			break;
		// Self falls through to here and gets the BgOne variant.
		default:
			rewardBGE.SetActive(false);
			goalBgAll.SetActive(false);
			goalBgOne.SetActive(true);
			goalBgOneE.SetActive(false);
			break;
		}

		rewardBG.SetActive (false);
		rewardBGOne.SetActive (false);
		goal.SetActive (true);
		clear.SetActive (false);
	}

	/// <summary>
	/// Puts the row in the cleared state: the goal panel is hidden and the clear panel shown. isGet
	/// picks which marker is visible, GetOne when true and GetAll when false, so exactly one of
	/// them is on.
	/// </summary>
	private void SetBGCleared(RewardType rewardType, bool isGet)
	{
		GameObject goal = transform.FindChild ("BG/BGGoal").gameObject;
		GameObject clear = transform.FindChild ("BG/BGClear").gameObject;

		goal.SetActive (false);
		clear.SetActive (true);

		GameObject rewardBG = transform.FindChild ("BG/Icon/GetAll").gameObject;
		GameObject rewardBGOne = transform.FindChild ("BG/Icon/GetOne").gameObject;
		if(isGet)
		{
			rewardBG.SetActive(false);
			rewardBGOne.SetActive(true);
		}
		else
		{
			rewardBG.SetActive(true);
			rewardBGOne.SetActive(false);
		}


		GameObject rewardBGE = transform.FindChild ("BG/IconExtra").gameObject;
		// The extra icon is shown only for Extra and hidden for the other kinds, whatever its
		// earlier state.
		rewardBGE.SetActive(rewardType == RewardType.Extra);

	}

	public void ShowClearedReward(GalaxyAchieveAll achieve)
	{
		SetUfoPt (achieve.thresholdPoint);
		SetReward (achieve);
		// Passes isGet = false, so a cleared "All" reward shows the GetAll marker.
		SetBGCleared(RewardType.All, false);
	}

	public void ShowClearedReward(GalaxyAchieveSelf achieve)
	{
		
		SetUfoPt (achieve.thresholdPoint);
		SetReward (achieve);
		// Self rewards always pass isGet = true and show the GetOne marker.
		SetBGCleared(RewardType.Self, true);
	}

	/// <summary>
	/// Extra rewards are drawn with the goal background from SetBG, and the GetOne marker is then
	/// switched on by hand after SetBG has hidden it. isStepped chooses between the stepped reward
	/// and the regular reward for the same clearCount.
	/// </summary>
	public void ShowClearedReward( GalaxyAchieveExtraSelf achieve, int clearCount, bool isStepped)
	{
		SetUfoPt (achieve.GetThresholdPoint(clearCount));
		if(isStepped)
		{
			SetReward (achieve.GetSteppedReward(clearCount));
		}
		else
		{
			SetReward (achieve.GetReward(clearCount));
		}
		SetBG(RewardType.Extra);

		GameObject rewardBGOne = transform.FindChild ("BG/Icon/GetOne").gameObject;
		rewardBGOne.SetActive(true);
	}

	/// <summary>
	/// Same as the cleared extra row but without the GetOne marker, so it reads as the next reward
	/// still to reach.
	/// </summary>
	public void ShowExtraNextReward( GalaxyAchieveExtraSelf achieve, int clearCount, bool isStepped = false)
	{
		SetUfoPt (achieve.GetThresholdPoint(clearCount));
		if(isStepped)
		{
			SetReward (achieve.GetSteppedReward(clearCount));
		}
		else
		{
			SetReward (achieve.GetReward(clearCount));
		}
		SetBG(RewardType.Extra);
	}

	/// <summary>
	/// achieveNoBest is not read here; isGet only matters when isCleared is true.
	/// </summary>
	public void Show(GalaxyAchieveAll achieve, bool isCleared, int achieveNoBest, bool isGet = false)
	{
		SetUfoPt (achieve.thresholdPoint);
		SetReward (achieve);
		
		if(isCleared)
		{
			SetBGCleared(RewardType.All, isGet);
		}
		else
		{
			SetBG(RewardType.All);
		}
	}

	public void Show(GalaxyAchieveSelf achieve, bool isCleared, int achieveNoBest)
	{
		SetUfoPt (achieve.thresholdPoint);
		SetReward (achieve);
		
		if(isCleared)
		{
			SetBGCleared(RewardType.Self, true);
		}
		else
		{
			SetBG(RewardType.Self);
		}
	}

	public void Show(GalaxyAchieveExtraSelf achieve, int clearCount, bool isCleared, bool isStepped)
	{
		SetUfoPt (achieve.GetThresholdPoint(clearCount));
		if(isStepped)
		{
			SetReward (achieve.GetSteppedReward(clearCount));
		}
		else
		{
			SetReward (achieve.GetReward(clearCount));
		}

		if(isCleared)
		{
			SetBGCleared(RewardType.Extra, true);
		}
		else
		{
			SetBG(RewardType.Extra);
		}
	}

	/// <summary>
	/// Moves the point label right according to the number of digits, then sets the number the
	/// AtlasNumber component displays.
	/// </summary>
	private void SetUfoPt(long point)
	{
		GameObject ufoPoint = transform.FindChild ("BG/UfoPt").gameObject;
		int sinceKeta = point.ToString().Length - 1;

		// sinceKeta/3 is integer division, so this counts completed groups of three digits past
		// the first.
		int dotPos = (int)Mathf.Floor(sinceKeta/3);

		// Examples: 5 gives sinceKeta 0, dotPos 0, so pos = 0 + |0-1|*8 = 8. 12345 gives 4 and 1,
		// so pos = 112 + 0 = 112. 1234567 gives 6 and 2, so pos = 168 + 8 = 176.
		float pos = (28 * sinceKeta) + (Mathf.Abs(Mathf.Floor(dotPos)-1)*8);
		// The offset is added to the current localPosition rather than to a stored origin.
		Vector3 setPos = ufoPoint.transform.localPosition + new Vector3 (pos, 0, 0);

		ufoPoint.transform.localPosition = setPos;
		var ufoNunber = ufoPoint.GetComponent<AtlasNumber> ();

		ufoNunber.number = point;
	}

	private void SetReward(GalaxyAchieveAll achieve)
	{
		List<Dictionary<string, string>> list = achieve.Rewards();
		// The break stops after the first entry, so only the first reward in the list is
		// displayed.
		foreach(GalaxyAchieveRewardsAll reward in list)
		{
			SetRewardInfo(reward.itemId, reward.kind, reward.itemNum);
			break;
		}
	}

	private void SetReward(GalaxyAchieveSelf achieve)
	{
		List<Dictionary<string, string>> list = achieve.Rewards();
		foreach(GalaxyAchieveRewardsSelf reward in list)
		{
			SetRewardInfo(reward.itemId, reward.kind, reward.itemNum);
			break;
		}
	}

	private void SetReward(Dictionary<string, int> reward)
	{
		SetRewardInfo ((int)reward ["itemId"], (int)reward ["kind"], (int)reward ["itemNum"]);
	}

	/// <summary>
	/// Rebuilds the icon, count and name labels through RewardView. The icon is deactivated while
	/// its image is set and then reactivated.
	/// </summary>
	private void SetRewardInfo(int itemId, int kind, int itemNum)
	{
		GameObject itemIcon = transform.FindChild ("BG/Reward/RewardImg").gameObject;
		GameObject itemNum1 = transform.FindChild ("BG/Reward/Label2").gameObject;
		GameObject itemName1 = transform.FindChild ("BG/Reward/Label1").gameObject;
		
		itemIcon.SetActive (false);
		RewardView view = new RewardView(itemId, kind, itemNum);
		view.SetImage(itemIcon, RewardView.ImageType.Icon);
		itemIcon.SetActive (true);
		view.SetRewardNum (itemNum1);
		view.SetRewardName (itemName1);
		
	}
}
