/*
 * Detail panel for the mission picked in a bingo tab. It draws the sheet and the mission number,
 * the condition as an image or as text, and the reward, and it toggles the received mark from the
 * mission's cleared state. tabIndex and bingoIndex must be set before Draw, because the sheet and
 * number sprites come from them and not from the category.
 */
using UnityEngine;

public class EventMissionList2 : MonoBehaviour
{
	public bool isGetIcon;
	public bool isViewCategoryChara;

	public int tabIndex = 1;
	public int bingoIndex = 1;

	//=========================================================
	//	描画
	//=========================================================

	public void Draw( EventMissionDataList.BaseData mission, EventMissionDataCategory.BaseCategory category )
	{
		// 台紙画像
		ViewSheetInfo( category.SheetAtlasIndex(), category.SheetSpriteName() );
		
		// The child lookups in this class use capitalized names such as "MissionCondition" and
		// "Sheet", so the panel prefab must have children with exactly those names.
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
		// 報酬
		ViewReward( mission.item_id, mission.kind, mission.item_num );

		// The mark is set both ways, so redrawing the shared panel with another mission hides a
		// mark left by a cleared one.
		Transform clearTransform = transform.FindChild("RewardGet");
		clearTransform.gameObject.SetActive(mission.IsCleared());
	}

	//=========================================================
	//	個別描画
	//=========================================================

	private void ViewSheetInfo( int sheetAtlasIndex, string sheetSpriteName )
	{
		UISprite sheet = transform.FindChild("Sheet").GetComponent<UISprite>();
		// Both parameters are ignored; for example, tabIndex 2 and bingoIndex 5 give "em_sheet2"
		// and "mission5_jp".
		sheet.spriteName = string.Format("em_sheet{0}", tabIndex);

		UISprite title = transform.FindChild("WordMissionNo").GetComponent<UISprite>();
		title.spriteName = string.Format("mission{0}_jp", bingoIndex);
	}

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

	private void ViewCleared( string clearSpriteName )
	{
		Transform clearTransform = transform.FindChild("RewardGet");
		clearTransform.gameObject.SetActive(true);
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
