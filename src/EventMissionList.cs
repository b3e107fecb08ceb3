/*
 * Fills one mission row prefab from a mission and its category: the backing sheet, the condition
 * as an image or as text, an optional category character, the reward and, for cleared missions,
 * the clear mark. Flags set on the prefab choose the variant: isBingo and isComp force special
 * sheets, isViewCategoryChara adds the character, and isGetIcon adds the received icon on cleared
 * rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMissionList : MonoBehaviour
{
	public List<UIAtlas> mSheet = new List<UIAtlas>();
	public List<UIAtlas> mChar = new List<UIAtlas>();
	public bool isGetIcon;
	public bool isViewCategoryChara;
	public bool isBingo;
	public bool isComp;

	//=========================================================
	//	描画
	//=========================================================

	public void Draw( EventMissionDataList.BaseData mission, EventMissionDataCategory.BaseCategory category )
	{
		// 台紙画像
		if(isBingo)
		{
			ViewSheetInfo (2, "em_sheet8");
		}
		else if(isComp)
		{
			ViewSheetInfo (2, "em_sheet9");
		}
		else
		{
			ViewSheetInfo( category.SheetAtlasIndex(), category.SheetSpriteName() );
		}

		// Image-type missions set the type sprite and the condition but leave the title label
		// untouched; text missions set the title and the condition instead.
		if( mission.IsTypeImage() )
		{
			// 画像
			ViewConditionImage( mission.TypeSpriteName(), mission.GetCondition() );
		}
		else
		{
			// 文章
			ViewConditionText( mission.GetCondition(), mission.GetTitle() );
		}
		// キャラクター
		if(isViewCategoryChara)
		{
			ViewCategoryChara( category.CharaAtlasIndex(), category.CharaSpriteName() );
		}
		// 報酬
		ViewReward( mission.item_id, mission.kind, mission.item_num );

		// クリア描画
		if(mission.IsCleared())
		{
			// クリア状態描画
			ViewCleared( mission.ClearSpriteName() );
		}
	}

	//=========================================================
	//	個別描画
	//=========================================================

	private void ViewSheetInfo( int sheetAtlasIndex, string sheetSpriteName )
	{
		UISprite sheet = transform.FindChild("sheet").GetComponent<UISprite>();
		sheet.atlas = mSheet[sheetAtlasIndex];
		sheet.spriteName = sheetSpriteName;
	}

	private void ViewConditionImage( string typeSpriteName, string condition )
	{
		UISprite typeImage = transform.FindChild("TypeImage").GetComponent<UISprite>();
		typeImage.spriteName = typeSpriteName;
		typeImage.alpha = 1;

		UILabel cond = transform.FindChild("missionCondition").GetComponent<UILabel>();
		cond.text = condition;
	}

	private void ViewConditionText( string condition, string title ) 
	{
		// ミッション名
		UILabel ti = transform.FindChild("missionTitle").GetComponent<UILabel>();
		ti.text = title;

		// 達成条件
		UILabel cond = transform.FindChild("missionCondition").GetComponent<UILabel>();
		cond.text = condition;
	}

	private void ViewCategoryChara( int charaAtlasIndex, string charaSpriteName )
	{
		// Skipped for a negative atlas index or an empty sprite name. When the character is shown,
		// the reward block is moved to (275, 65); ViewReward runs later and does not change that
		// position.
		if( charaAtlasIndex >= 0 && charaSpriteName != string.Empty )
		{
			GameObject reward = transform.Find("reward").gameObject;
			GameObject chara = transform.FindChild("Chara").gameObject;
			
			UISprite charaSheet = chara.GetComponent<UISprite>();
			charaSheet.atlas = mChar[charaAtlasIndex];
			charaSheet.spriteName = charaSpriteName;
			
			chara.SetActive(true);

			reward.transform.localPosition = new Vector3(275.0f, 65.0f, 0.0f);
		}
	}

	private void ViewCleared( string clearSpriteName )
	{
		GameObject clear = transform.FindChild("clear").gameObject;
		UISprite sprite = clear.GetComponent<UISprite>();
		sprite.spriteName = clearSpriteName;

		if( isGetIcon )
		{
			transform.FindChild( "rewardGet" ).gameObject.SetActive( true );
		}

		clear.SetActive( true );
	}

	private void ViewReward( int itemId, int kind, int itemNum )
	{
		GameObject reward = transform.Find("reward").gameObject;
		GameObject rewardImg = reward.transform.Find("rewardImg").gameObject;
		UILabel rewardNum = reward.transform.Find("rewardNum").GetComponent<UILabel>();

		RewardView rewardView = new RewardView( itemId, kind, itemNum );
		rewardView.SetImage( rewardImg, RewardView.ImageType.Icon );
		rewardView.SetRewardNum( rewardNum );

		reward.SetActive(true);
	}
	
}
