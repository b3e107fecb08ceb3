/*
 * Fills a new-player bonus dialog from a list of day-numbered reward entries. It marks the days
 * already reached and features today's, tomorrow's and the final reward in three panels. Show
 * stores the current day, the entries and the deadline, then runs SetLoginBonusInfo. That method
 * draws each entry into its list slot and, for each featured panel the entry matches, hides the
 * two unused visuals among item, cosplay and adult. Afterwards it rearranges the panels for day 6
 * or 7, shifts the current-day marker and formats the deadline.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewcomerBonus : DialogBase {
  /// <summary>
  /// 1-based current day, compared against each entry's nth_time.
  /// </summary>
  private int newcomerBonusTime;    //今日は何日目？
  private DateTime newcomerBonusLimit;
  /// <summary>
  /// The loop in SetLoginBonusInfo casts every element to Dictionary&lt;string,object&gt;, so any
  /// other element type throws InvalidCastException.
  /// </summary>
  private List<object> newcomerBonusItems = new List<object>();

	public override void Close(GameObject go){
		base.Close(go);
	}


	protected override void Start ()
	{
    GameObject btnClose = transform.FindChild("ButtonClose").gameObject;
    UIEventListener.Get(btnClose).onClick = this.Close;
	}

  /// <summary>
  /// Replaces the initial empty list and draws immediately; the dialog shows no bonus data until
  /// this is called.
  /// </summary>
  public void Show(int newcomerBonusTime__, List<object> newcomerBonusItems__, DateTime newcomerBonusLimit__) {
    newcomerBonusTime = newcomerBonusTime__;
    newcomerBonusItems = newcomerBonusItems__;
    newcomerBonusLimit = newcomerBonusLimit__;
    SetLoginBonusInfo();
  }

  //新着報酬
  private void SetLoginBonusInfo(){
    foreach(Dictionary<string,object> dic in newcomerBonusItems){
      // Each value goes through ToString and int.Parse, so boxed numbers and numeric strings both
      // parse. A missing key throws KeyNotFoundException, and non-integer text throws
      // FormatException.
      int nthTime = int.Parse(dic["nth_time"].ToString());
      int itemId = int.Parse(dic["item_id"].ToString());
      int kind = int.Parse(dic["kind"].ToString());
      int itemNum = int.Parse(dic["item_num"].ToString());

      RewardView rewardView = new RewardView(itemId, kind, itemNum);

      // List slots are named by day, so nth_time 3 draws into BonusList/Item3.
      GameObject itemObj = transform.FindChild(string.Format("BonusList/Item{0}", nthTime)).gameObject;

      UILabel itemNumLab = itemObj.transform.FindChild("Num").GetComponent<UILabel>();
      rewardView.SetImage(itemObj, RewardView.ImageType.Icon);
      rewardView.SetLoginRewardNum(itemNumLab);

      GameObject bonusObj = null;
      UILabel bonusNumLab = null;
      // kind 5 uses the cosplay visual, kind 7 the adult visual, and every other kind the plain
      // item visual.
      if(kind == 5){
        CosplayBase cosplayBase = rewardView.GetMasterCosplayBase();
        // An entry can match more than one panel. With 7 entries on day 6, entry 7 is both
        // tomorrow's and the last. bonusObj and bonusNumLab then end up pointing at the Last
        // panel, so only that panel gets the image and count.
        if(nthTime == newcomerBonusTime){
          transform.FindChild("Bonus/Today/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Today/Adult").gameObject.SetActive(false);
          transform.FindChild("Bonus/Today/Cosplay/Rare").GetComponent<UISprite>().spriteName = cosplayBase.imgRare;
          bonusObj = transform.FindChild("Bonus/Today/Cosplay").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Today/Num").GetComponent<UILabel>();
        }
        if(nthTime == newcomerBonusTime + 1){
          transform.FindChild("Bonus/Tomorrow/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Tomorrow/Adult").gameObject.SetActive(false);
          transform.FindChild("Bonus/Tomorrow/Cosplay/Rare").GetComponent<UISprite>().spriteName = cosplayBase.imgRare;
          bonusObj = transform.FindChild("Bonus/Tomorrow/Cosplay").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Tomorrow/Num").GetComponent<UILabel>();
        }
        // The final day is the entry whose nth_time equals the number of entries, for example
        // entry 7 of 7.
        if(nthTime == newcomerBonusItems.Count){
          transform.FindChild("Bonus/Last/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Last/Adult").gameObject.SetActive(false);
          transform.FindChild("Bonus/Last/Cosplay/Rare").GetComponent<UISprite>().spriteName = cosplayBase.imgRare;
          bonusObj = transform.FindChild("Bonus/Last/Cosplay").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Last/Num").GetComponent<UILabel>();
          // The Last count label is hidden, although SetLoginRewardNum below still writes its
          // text.
          bonusNumLab.gameObject.SetActive(false);
        }
        if(bonusObj != null && bonusNumLab != null){
          rewardView.SetImageToItemSize(bonusObj, RewardView.ImageType.Enable, "l");
          rewardView.SetLoginRewardNum(bonusNumLab);
        }

        //アダルト
      }else if(kind == 7){
        AdultEffect adultEffect = rewardView.GetMasterAdultEffect();
        if(nthTime == newcomerBonusTime){
          transform.FindChild("Bonus/Today/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Today/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Today/Adult/Rare").GetComponent<UISprite>().spriteName = adultEffect.imgRare;
          bonusObj = transform.FindChild("Bonus/Today/Adult").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Today/Num").GetComponent<UILabel>();
        }
        if(nthTime == newcomerBonusTime + 1){
          transform.FindChild("Bonus/Tomorrow/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Tomorrow/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Tomorrow/Adult/Rare").GetComponent<UISprite>().spriteName = adultEffect.imgRare;
          bonusObj = transform.FindChild("Bonus/Tomorrow/Adult").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Tomorrow/Num").GetComponent<UILabel>();
        }
        if(nthTime == newcomerBonusItems.Count){
          transform.FindChild("Bonus/Last/Item").gameObject.SetActive(false);
          transform.FindChild("Bonus/Last/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Last/Adult/Rare").GetComponent<UISprite>().spriteName = adultEffect.imgRare;
          bonusObj = transform.FindChild("Bonus/Last/Adult").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Last/Num").GetComponent<UILabel>();
          bonusNumLab.gameObject.SetActive(false);
        }
        if(bonusObj != null && bonusNumLab != null){
          rewardView.SetImageToItemSize(bonusObj, RewardView.ImageType.Enable, "l");
          rewardView.SetLoginRewardNum(bonusNumLab);
        }
        //通常の報酬
      }else{
        if(nthTime == newcomerBonusTime){
          transform.FindChild("Bonus/Today/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Today/Adult").gameObject.SetActive(false);
          bonusObj = transform.FindChild("Bonus/Today/Item").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Today/Num").GetComponent<UILabel>(); 
        }
        if(nthTime == newcomerBonusTime + 1){
          transform.FindChild("Bonus/Tomorrow/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Tomorrow/Adult").gameObject.SetActive(false);
          bonusObj = transform.FindChild("Bonus/Tomorrow/Item").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Tomorrow/Num").GetComponent<UILabel>(); 
        }
        if(nthTime == newcomerBonusItems.Count){
          transform.FindChild("Bonus/Last/Cosplay").gameObject.SetActive(false);
          transform.FindChild("Bonus/Last/Adult").gameObject.SetActive(false);
          // Only the plain-item branch turns on the Last panel's Bace child.
          transform.FindChild("Bonus/Last/Bace").gameObject.SetActive(true);
          bonusObj = transform.FindChild("Bonus/Last/Item").gameObject;
          bonusNumLab = transform.FindChild("Bonus/Last/Num").GetComponent<UILabel>(); 
        }
        if(bonusObj != null && bonusNumLab != null){
          rewardView.SetImageToItemSize(bonusObj, RewardView.ImageType.Enable, "l");
          rewardView.SetLoginRewardNum(bonusNumLab);
        }
      }

      // Get is hidden from today's slot onward. On day 3, slots 3 and later lose it, while slots 1
      // and 2 are left as they were.
      if(nthTime >= newcomerBonusTime){
        itemObj.transform.FindChild("Get").gameObject.SetActive(false);
      }
    }//foreach
    // On day 6 the Tomorrow panel is hidden, Today and Last are placed at x -110 and 140, and Last
    // switches to Title2. On day 7 only Last remains, centered, with its background sprite off and
    // the flash, stars and Title3 shown.
    if(newcomerBonusTime == 6){//明日がラスト
      transform.FindChild("Bonus/Tomorrow").gameObject.SetActive(false);
      transform.FindChild("Bonus/Today").transform.localPosition = new Vector3(-110.0f, 0.0f, 0.0f);
      transform.FindChild("Bonus/Last").transform.localPosition = new Vector3(140.0f, 0.0f, 0.0f);

      transform.FindChild("Bonus/Last/Title").gameObject.SetActive(false);
      transform.FindChild("Bonus/Last/Title2").gameObject.SetActive(true);
    }else if(newcomerBonusTime == 7){//本日がラスト
      transform.FindChild("Bonus/Today").gameObject.SetActive(false);
      transform.FindChild("Bonus/Tomorrow").gameObject.SetActive(false);
      transform.FindChild("Bonus/Last").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      transform.FindChild("Bonus/Last").GetComponent<UISprite>().enabled = false;
      transform.FindChild("Bonus/Last/SpriteFlash").gameObject.SetActive(true);

      transform.FindChild("Bonus/Last/Title").gameObject.SetActive(false);
      transform.FindChild("Bonus/Last/Title3").gameObject.SetActive(true);
      transform.FindChild("Bonus/Last/Stars").gameObject.SetActive(true);

    }
    // The marker moves 142 units for each day past the first, so day 4 shifts it 426 to the right.
    // Because it uses +=, a second Show call would shift it again.
    transform.FindChild("BonusList/Current").transform.localPosition += new Vector3((newcomerBonusTime - 1) * 142.0f, 0.0f, 0.0f);
    // The localized text serves as a DateTime format string, so M, d, H and mm are pattern tokens
    // and the other characters pass through unchanged.
    transform.FindChild("BonusList/Limit/Label").GetComponent<UILabel>().text = newcomerBonusLimit.ToString(L10n.Get("M月d日 H:mmまで"));
  }
}
