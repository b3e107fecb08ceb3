/*
 * Draws an extra-challenge mission row: the condition as an image or as text, a counter showing
 * extraCount, the category character through MissionCharacterYard, the reward, and a received mark
 * that follows the mission's cleared state.
 */
using UnityEngine;

public class EventMissionListExtra : MonoBehaviour
{
	public GameObject missioinCharaYard = null;

	//=========================================================
	//	描画
	//=========================================================

	public void Draw( EventMissionDataList.BaseData mission, int categoryId, int extraCount )
	{
		// 画像
		if (mission.IsTypeImage ()) {
			ViewConditionImage (mission.TypeSpriteName (), mission.GetCondition ());
		} else {
			ViewConditionText( mission.GetCondition(), mission.GetTitle() );
		}
		// エクストラチャレンジの数字エフェクト
		Transform amariText = transform.FindChild("WordTitle/Counter/Number");
		AtlasNumber atlasNum = amariText.GetComponent<AtlasNumber>();
		
		// The counter is shifted left by 42 units for each missing digit. Values from 1 to 9 use
		// -2 (x -84), 10 to 99 use -1 (x -42), and 100 and up use 0. Values below 1, including 0
		// and negatives, fall into the first case.
		int positionNumbr = -2;
		if(extraCount >= 100)
		{
			positionNumbr = 0;
		}
		else if(extraCount >= 10)
		{
			positionNumbr = -1;
		}
		
		amariText.localPosition = new Vector3((42 * positionNumbr),0,0);
		atlasNum.number = extraCount;

		// The cleared flag is passed through to the yard, which chooses the sprite name from both
		// the category and the cleared state.
		ViewCategoryChara (categoryId, mission.IsCleared());
		ViewReward(mission.item_id, mission.kind, mission.item_num );

		Transform clearTransform = transform.FindChild("RewardGet");
		clearTransform.gameObject.SetActive(mission.IsCleared());
	}

	//=========================================================
	//	個別描画
	//=========================================================

	private void ViewConditionImage( string typeSpriteName, string condition )
	{
		UISprite typeImage = transform.FindChild("TypeImage").GetComponent<UISprite>();
		typeImage.spriteName = typeSpriteName;
		typeImage.alpha = 1;
		
		UILabel cond = transform.FindChild("MissionCondition").GetComponent<UILabel>();
		cond.text = condition;
	}
	
	private void ViewConditionText( string condition, string title )
	{
		// ミッション名
		UILabel ti = transform.FindChild("MissionTitle").GetComponent<UILabel>();
		ti.text = title;
		
		// 達成条件
		UILabel cond = transform.FindChild("MissionCondition").GetComponent<UILabel>();
		cond.text = condition;
	}

	private void ViewCategoryChara( int categoryId, bool isCleard )
	{
		// A negative categoryId skips the character, leaving it as it is in the prefab. Otherwise
		// both the atlas and the sprite are resolved from the category id through the yard.
		if( categoryId >= 0 )
		{
			MissionCharacterYard yard = missioinCharaYard.GetComponent<MissionCharacterYard>();

			GameObject chara = transform.FindChild("Chara").gameObject;
			
			UISprite charaSheet = chara.GetComponent<UISprite>();
			charaSheet.atlas = yard.GetCharaAtlas( yard.GetAtlasIndexFromCategoryId( categoryId ) );
			charaSheet.spriteName = yard.CharaSpriteName( categoryId, isCleard );
			
			chara.SetActive(true);
		}
	}

	private void ViewReward( int itemId, int kind, int itemNum )
	{
		GameObject reward = transform.Find("Reward").gameObject;
		GameObject rewardImg = reward.transform.Find("RewardImg").gameObject;
		UILabel rewardNum = reward.transform.Find("RewardNum").GetComponent<UILabel>();

		RewardView rewardView = new RewardView( itemId, kind, itemNum );
		rewardView.SetImage( rewardImg, RewardView.ImageType.Icon );
		rewardView.SetRewardNum( rewardNum );

		reward.SetActive(true);
	}
	
}
