/*
 * Shows the result screen after a solo run. Awake copies the totals, the per-level defeat counts
 * and the bonus points from RefCache into labels and four SpriteCountNumber counters, and starts a
 * delayed unload of unused assets. Tapping the background jumps every counter to its end. The
 * close button only closes once counting is finished: the first tap during counting just finishes
 * it. After a close, RefCache holds "GalaxyRunResultView", and when this screen is opened again
 * with that key present, the count animation is skipped at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyRunResult : MonoBehaviour
{
	private bool trigger = false;
	/// <summary>
	/// Set by the score counter's end callback, or by the first close tap.
	/// </summary>
	private bool isCountfinish;
	
	private SpriteCountNumber score;
	private SpriteCountNumber ufoPoint;
	private SpriteCountNumber friendPointTotal;
	private SpriteCountNumber specialPointTotal;
	
	private bool isCleared
	{
		get { return RefCache.Get<object>("GalaxyClearedAchieveNo").ToInt() > 0;}
	}

	void Awake()
	{
		UILabel explain = transform.FindChild ("BG/Explain").GetComponent<UILabel>();
		explain.text = L10n.Format("※1回のひとりでランでゲットできるUFOptは最大{0}ptまでです。", string.Format("{0:#,0}", RefCache.Get<object>("GalaxyUfoPtCap").ToInt()));

		this.score = transform.FindChild ("RecordPoint").GetComponent<SpriteCountNumber>();
		this.ufoPoint = transform.FindChild ("list2/ScorePoint").GetComponent<SpriteCountNumber>();
		this.friendPointTotal = transform.FindChild ("list3/ScorePoint").GetComponent<SpriteCountNumber>();
		this.specialPointTotal = transform.FindChild ("list4/ScorePoint").GetComponent<SpriteCountNumber>();
		
		// Only the score counter reports its end; the other three counters are not watched.
		this.score.endOfCounter = CounterFinish;
		
		InitializeScore ();
		InitializeUfoCount ();
		InitializeScoreDetail ();

		this.StartCoroutine("ResourcesUnloadUnusedAssets");
	}
	
	void Start ()
	{
		GameObject bg = transform.FindChild("BG").gameObject;
		GameObject close = transform.FindChild("BtnClose").gameObject;
		UIEventListener.Get(bg).onClick = OnClickCounterFinish;
		UIEventListener.Get(close).onClick = OnClickClose;

		// If the screen was already closed once, the counters are finished one frame after Start.
		if (RefCache.Contains ("GalaxyRunResultView")) {
			this.StartCoroutine("CounterSkip");
		}
	}
	
	private void CounterFinish()
	{
		isCountfinish = true;
	}
	
	private void InitializeScore()
	{
		this.score.number = RefCache.Get<object>("GalaxyTotalPt").ToLong ();
	}
	
	private void InitializeUfoCount()
	{
		UILabel count1 = transform.FindChild ("Ufo1/NumBg/Num").GetComponent<UILabel> ();
		UILabel count2 = transform.FindChild ("Ufo2/NumBg/Num").GetComponent<UILabel> ();
		UILabel count3 = transform.FindChild ("Ufo3/NumBg/Num").GetComponent<UILabel> ();
		UILabel count4 = transform.FindChild ("Ufo4/NumBg/Num").GetComponent<UILabel> ();
		
		count1.text = string.Format("{0:#,0}体", RefCache.Get<object> ("GalaxyLv1Count").ToLong ());
		count2.text = string.Format("{0:#,0}体", RefCache.Get<object> ("GalaxyLv2Count").ToLong ());
		count3.text = string.Format("{0:#,0}体", RefCache.Get<object> ("GalaxyLv3Count").ToLong ());
		count4.text = string.Format("{0:#,0}体", RefCache.Get<object> ("GalaxyLv4Count").ToLong ());
	}
	
	private void InitializeScoreDetail()
	{
		UILabel totalDefeated = transform.FindChild ("list1/plus").GetComponent<UILabel> ();
		UILabel plusFriend = transform.FindChild ("list3/plus").GetComponent<UILabel> ();
		UILabel plusSpecial = transform.FindChild ("list4/plus").GetComponent<UILabel> ();
		
		// Total defeated is the sum of the four per-level counts shown in the Ufo1 to Ufo4 labels.
		long defeatedCounter = RefCache.Get<object> ("GalaxyLv1Count").ToLong () + RefCache.Get<object> ("GalaxyLv2Count").ToLong () + RefCache.Get<object> ("GalaxyLv3Count").ToLong () + RefCache.Get<object> ("GalaxyLv4Count").ToLong ();
		long friendPlus = RefCache.Get<object> ("GalaxyFriendPtPlus").ToLong ();
		long specialPlus = RefCache.Get<object> ("GalaxySpecialPtPlus").ToLong ();
		
		totalDefeated.text = L10n.Format("{0:#,0}体", defeatedCounter);
		// Bonus labels stay empty unless the bonus is positive.
		plusFriend.text = friendPlus > 0 ? string.Format("+{0}pt", friendPlus) : string.Empty;
		plusSpecial.text = specialPlus > 0 ? string.Format("+{0}pt", specialPlus) : string.Empty;
		
		this.ufoPoint.number = RefCache.Get<object> ("GalaxyUfoPt").ToLong ();
		this.friendPointTotal.number = RefCache.Get<object> ("GalaxyFriendPt").ToLong ();
		this.specialPointTotal.number = RefCache.Get<object> ("GalaxySpecialPt").ToLong ();
	}

	public void OnClickClose(GameObject go)
	{
		if (trigger) return;


		// A close tap during counting only finishes the counters and returns, so the next tap
		// closes the screen.
		if (!isCountfinish) {
			isCountfinish = true;
			OnClickCounterFinish(this.gameObject);
			return;
		}

		trigger = true;

		// Marks the result as seen, which Start checks to skip counting next time.
		RefCache.Set("GalaxyRunResultView", "1");
		RunDialogController.ShowDialog(gameObject);
	}


	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		int timer = 0;
		// Waits 8 frames before unloading, and does nothing if AssetSweeper already reports it is
		// running.
		while(timer < 8)
		{

			yield return null;
			timer++;
		}
		
		if(AssetSweeper.isRunning == true)
		{
			yield break;
		}
		
		AssetSweeper.UnloadUnusedAssets();
	}

	IEnumerator CounterSkip()
	{
		yield return null;
		OnClickCounterFinish(this.gameObject);
	}
	
	public void OnClickCounterFinish(GameObject go)
	{
		score.CountFinish ();
		ufoPoint.CountFinish ();
		friendPointTotal.CountFinish ();
		specialPointTotal.CountFinish ();
	}
	
}
