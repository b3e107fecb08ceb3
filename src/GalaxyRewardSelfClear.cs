/*
 * Shows a result dialog listing the rewards cleared during the last run, but only when the cached
 * clear state says something new was cleared; otherwise it passes straight on to
 * RunDialogController. The clear state is read from RefCache keys: a flag for extra clears, plus
 * start ("First") and end values for extra clear counts and for achievement numbers.
 * ListRewardsAll runs as a coroutine and creates one GalaxyRewardList2 row per newly cleared step
 * under a UIGrid, waiting one frame after each row. The rows come from the extra-achievement table
 * when the extra flag is set, and from the self-achievement table otherwise.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyRewardSelfClear : MonoBehaviour
{
	private bool trigger = false;

	/// <summary>
	/// True only when the cached "GalaxyExtraCleared" value converts to 1.
	/// </summary>
	private bool isExtraCleard
	{
		get { return RefCache.Get<object>("GalaxyExtraCleared").ToInt() == 1 ? true: false;}
	}
	
	private int extraClearedCount
	{
		get { return RefCache.Get<object>("GalaxyExtraClearedCount").ToInt();}
	}

	private int extraClearedCountFirst
	{
		get { return RefCache.Get<object>("GalaxyExtraClearedCountFirst").ToInt();}
	}
	
	private int clearedAchieveNo
	{
		get { return RefCache.Get<object>("GalaxyClearedAchieveNo").ToInt();}
	}
	private int clearedAchieveNoFirst
	{
		get { return RefCache.Get<object>("GalaxyClearedAchieveNoFirst").ToInt();}
	}

	void Awake()
	{
		UILabel text = transform.FindChild("BG/Parts/note1").GetComponent<UILabel>();
		text.text = L10n.Get("「みんなのUFOpt」ごほうびはイベント終了後じゅしん箱に届きます。");
	}
	
	void Start ()
	{
		// The list is shown if extra clears happened with a positive count, or if any self
		// achievement number was cleared; in every other case the dialog hands off without showing
		// a list.
		if((isExtraCleard && extraClearedCount > 0) || clearedAchieveNo > 0)
		{
			GameObject next = transform.FindChild("BG/Parts/next_l").gameObject;
			GameObject score = transform.FindChild("BG/Parts/btn_score").gameObject;
			UIEventListener.Get(next).onClick = OnClickClose;
			UIEventListener.Get(score).onClick = OnClickResult;
			transform.FindChild("BG").gameObject.SetActive(true);
	
			Show();
		} else {
			RunDialogController.ShowDialog(gameObject);
		}
	}

	private void Show()
	{
		StartCoroutine ("ListRewardsAll");
	}

	IEnumerator ListRewardsAll()
	{
		UIScrollView scrollView = transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = transform.FindChild("BG/ScrollView/Grid").GetComponent<UIGrid>();

		// The scroll view and grid are hidden while rows are added and shown again only once the
		// layout is rebuilt at the end.
		scrollView.gameObject.SetActive(false);
		yield return null;
		grid.gameObject.SetActive(false);
		yield return null;

		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 sca = new Vector3(1.0f, 1.0f, 1.0f);
		Quaternion qi = Quaternion.identity;

		GameObject prefabList2 = Resources.Load<GameObject> ("Prefabs/Dialog/EventUfo/UfoRewardList2");

		if(isExtraCleard)
		{
			GalaxyAchieveExtraSelf achieve = (GalaxyAchieveExtraSelf)GameData.masterData.GetList ("galaxy_achieve_extra_self").FirstOrDefault();
			int counter = 1;
			// Starts at the first count and skips it, so rows cover counts first+1 through
			// extraClearedCount. For example, first 2 and count 4 give i = 3 and 4, which are
			// shown with clear counts 2 and 3.
			for ( int i = this.extraClearedCountFirst; i <= this.extraClearedCount; ++i) {
				if(i == extraClearedCountFirst)
				{
					continue;
				}
				
				int cleardCount = i - 1;
				GameObject viewList = (GameObject)Instantiate (prefabList2); 
				viewList.transform.parent = grid.gameObject.transform;
				viewList.transform.localPosition = pos;
				viewList.transform.localRotation = qi;
				viewList.transform.localScale = sca;
				// counter goes up for each row, so names fall from List999999999 downward, running
				// opposite to creation order.
				viewList.transform.name = string.Format ("List{0}", 1000000000 - counter++);
				GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
				rewardList.ShowClearedReward(achieve, cleardCount, false);
				yield return null;
				// A step that IsSteppedClear reports as cleared gets a second row with the stepped
				// reward for the same clear count.
				if(achieve.IsSteppedClear(i))
				{
					GameObject viewList2 = (GameObject)Instantiate (prefabList2); 
					viewList2.transform.parent = grid.gameObject.transform;
					viewList2.transform.localPosition = pos;
					viewList2.transform.localRotation = qi;
					viewList2.transform.localScale = sca;
					viewList2.transform.name = string.Format ("List{0}", 1000000000 - counter++);
					GalaxyRewardList2 rewardList2 = viewList2.GetComponent<GalaxyRewardList2>();
					rewardList2.ShowClearedReward(achieve, cleardCount, true);
					yield return null;
				}
			}
		}
		else
		{
			List<Dictionary<string, string>> achieves = GameData.masterData.GetList ("galaxy_achieve_self");
			foreach(GalaxyAchieveSelf achieve in achieves)
			{
				// Together with the next check, this keeps achievements whose no is in
				// (clearedAchieveNoFirst, clearedAchieveNo]. For example, 1 and 3 keep numbers 2
				// and 3.
				if(clearedAchieveNoFirst >= achieve.no)
				{
					continue;
				}
				if(achieve.no > clearedAchieveNo)
				{
					continue;
				}
				GameObject viewList = (GameObject)Instantiate (prefabList2);
				viewList.transform.parent = grid.gameObject.transform;
				viewList.transform.localPosition = pos;
				viewList.transform.localRotation = qi;
				viewList.transform.localScale = sca;
				viewList.transform.name = string.Format ("List{0}", 1000000000 - achieve.no);
				GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
				rewardList.ShowClearedReward(achieve);
				yield return null;
			}
		}
		// The grid is repositioned and re-enabled, and after one frame the scroll view is reset so
		// it starts from the rebuilt layout.
		grid.repositionNow = true;
		grid.gameObject.SetActive(true);
		yield return null;
		scrollView.ResetPosition();
		scrollView.gameObject.SetActive(true);
	}

	public void OnClickResult(GameObject go)
	{	
		// trigger blocks repeat taps, so the result dialog is pushed only once.
		if (trigger) return;
		trigger = true;
		
		RunDialogController.Push("RunDialog/ResultUfoPoint1");
		RunDialogController.ShowDialog(gameObject);
	}
	
	public void OnClickClose(GameObject go)
	{
		RunDialogController.ShowDialog(gameObject);
	}
}
