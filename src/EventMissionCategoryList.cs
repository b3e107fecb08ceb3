/*
 * Fills a category summary panel from a BaseCategory: a character sprite from the mChar atlas
 * list, the title, a "cleared/total" count and the clear icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMissionCategoryList : MonoBehaviour
{
	public List<UIAtlas> mChar = new List<UIAtlas>();

	//=========================================================
	//	描画
	//=========================================================

	public void Draw( EventMissionDataCategory.BaseCategory category )
	{
		// キャラクター
		ViewCategoryChara( category.CharaAtlasIndex(), category.CharaSpriteName() );

		// カテゴリ情報
		ViewCategoryInfo( category.category_name, category.cleared_count, category.setting_count );

		// クリア履歴
		ViewCleared( category.IconClearSpriteName() );
	}

	private void ViewCategoryChara( int charaAtlasIndex, string charaSpriteName )
	{
		GameObject chara = transform.FindChild("Chara").gameObject;

		UISprite charaSheet = chara.GetComponent<UISprite>();
		// CharaAtlasIndex must be a valid index into mChar; no range check is made here.
		charaSheet.atlas = mChar[charaAtlasIndex];
		charaSheet.spriteName = charaSpriteName;
		
		chara.SetActive(true);
	}

	// クリアアイコン
	private void ViewCleared( string clearSpriteName )
	{
		UISprite sprite = transform.FindChild("IconClear").GetComponent<UISprite>();
		sprite.spriteName = clearSpriteName;
	}

	private void ViewCategoryInfo( string categoryName, int clearedCnt, int totalCnt )
	{
		UILabel status = transform.FindChild("Status").GetComponent<UILabel>();
		// For example, 3 cleared of 10 set shows "3/10".
		status.text = string.Format("{0}/{1}", clearedCnt, totalCnt);

		UILabel title = transform.FindChild("Title").GetComponent<UILabel>();
		title.text = categoryName;
	}

}
