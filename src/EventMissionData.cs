/*
 * Parses one event's mission record from an API response into typed properties and builds an
 * ordered, per-category list of mission entries for display. The record constructor reads the
 * title, the dates, the counts, the extra-mission flags and the nested category, cleared, noclear
 * and bingo dictionaries. It then calls SetEventMissionCategoryDataAll, which merges the cleared
 * and noclear entries by category id and mission number. GetMissionFeed counts the noclear
 * missions that are not yet cleared, and the parameterless constructor leaves isEnable false to
 * mark an empty instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventMissionData
{
	/// <summary>
	/// ミッションの種類
	/// </summary>
	public enum MissionType
	{
		Cleared = 0,    // クリアミッション
		NoClear = 1,    // ノークリアミッション
		Bingo = 2,      // ビンゴミッション
		Extra = 3,      // エクストラミッション
	}

	/// <summary>
	/// ミッションが初期化されているかどうか
	/// </summary>
	public bool isEnable { get; private set; }

	/// <summary>
	/// ミッションのタイトル
	/// </summary>
	/// <value>The title.</value>
	public string title { get; private set; }

	/// <summary>
	/// 本イベントのエクストラミッションがあるか
	/// </summary>
	/// <value><c>true</c> if is extra; otherwise, <c>false</c>.</value>
	public bool isExtra { get; private set; }

	/// <summary>
	/// ミッションの開始日時
	/// </summary>
	/// <value>The start at.</value>
	public DateTime start_at { get; private set; }

	/// <summary>
	/// ミッションの終了日時
	/// </summary>
	/// <value>The end at.</value>
	public DateTime end_at { get; private set; }

	/// <summary>
	/// 大項目の件数
	/// </summary>
	public int categoryCount { get; private set; }

	/// <summary>
	/// ビンゴ項目の件数
	/// </summary>
	public int bingoCount { get; private set; }

	/// <summary>
	/// エクストラミッションが開いているか
	/// </summary>
	/// <value>The is open.</value>
	public bool isExtraOpen { get; private set; }

	/// <summary>
	/// エクストラクリアミッションの最終カテゴリーID
	/// </summary>
	public int extraCategory { get; private set; }

	/// <summary>
	/// ヘルプ画像アセットバンドル名のリスト
	/// </summary>
	public string helpAssetBundleName { get; private set; }

	/// <summary>
	/// カテゴリーのTemplate
	/// </summary>
	public Dictionary<string, object> missionCategory { get; private set; }

	/// <summary>
	/// クリアミッションのData
	/// </summary>
	public Dictionary<string, object> missionCleared { get; private set; }

	/// <summary>
	/// ノークリアミッションのData
	/// </summary>
	public Dictionary<string, object> missionNoClear { get; private set; }
	
	/// <summary>
	/// ビンゴミッションのData
	/// </summary>
	public Dictionary<string, object> missionBingo { get; private set; }

	/// <summary>
	/// エクストラクリアミッションのData
	/// </summary>
	public Dictionary<string, object> missionExtra { get; private set; }

	/// <summary>
	/// 表示用のクリア、ノークリアミッションのData
	/// </summary>
	public Dictionary<int, List<EventMissionDataList.BaseData>> missionCategoryDataAll { get; private set; }

	/// <summary>
	/// 初期化されていないとき用
	/// </summary>
	public EventMissionData()
	{
		// Only isEnable is set, so every other property keeps its default, such as null
		// dictionaries and zero counts.
		isEnable = false;
	}

	/// <summary>
	/// ExchangeMenuと同じ形で値を取得しにいく
	/// </summary>
	/// <param name="record">Mission.</param>
	public EventMissionData( Dictionary<string, object> record )
	{
		title = record[ Api.Key.MissionTitle ].ToString();
		// Only the exact string "1" counts as true; any other value, including "true", gives
		// false.
		isExtra = ( record[ Api.Key.MissionExtra ].ToString() == "1" ) ? true : false;
		// Missing required keys throw KeyNotFoundException and DateTime.Parse throws
		// FormatException on an unparseable date, so a malformed record fails construction.
		start_at = DateTime.Parse( record[ Api.Key.MissionStartDate ].ToString() );
		end_at = DateTime.Parse( record[ Api.Key.MissionEndDate ].ToString() );

		// MissionData要素の取得
		Dictionary<string, object> MissionData = (Dictionary<string, object>)record[ Api.Key.MissionData ];
		missionCategory = (Dictionary<string, object>)MissionData[ "category" ];
		missionCleared = (Dictionary<string, object>)MissionData[ "cleared" ];
		missionNoClear = (Dictionary<string, object>)MissionData[ "noclear" ];
		missionBingo = (Dictionary<string, object>)MissionData[ "bingo" ];

		categoryCount = int.Parse( record[ Api.Key.MissionCategoryCount ].ToString() );
		bingoCount = int.Parse( record[ Api.Key.MissionBingoCount ].ToString() );

		helpAssetBundleName = record[ Api.Key.EventMissionHelpAssetBundleName ].ToString();

		// Extra mission data is optional; when the key is absent, an empty dictionary is used
		// instead of null.
		if( record.ContainsKey( Api.Key.MissionExtraData ) )
		{
			missionExtra = (Dictionary<string, object>)record[ Api.Key.MissionExtraData ];
		}
		else
		{
			missionExtra = new Dictionary<string, object>();
		}

		if( record.ContainsKey(Api.Key.MissionExtraCategory) )
		{
			extraCategory = record[Api.Key.MissionExtraCategory].ToInt();
		}
		else
		{
			extraCategory = 0;
		}
		// isExtraOpen is true only when the IsMatch test on the key's value, compared as a string
		// with "1", succeeds.
		if( record.IsMatch( Api.Key.MissionExtraOpen, v => v.ToString() == "1" ) )
		{
			isExtraOpen = true;
		}
		else
		{
			isExtraOpen = false;
		}

		// isEnable is set last, so it becomes true only after the display lists have been built
		// without an exception.
		SetEventMissionCategoryDataAll();
		isEnable = true;
	}

	/// <summary>
	/// クリア、ノークリアミッションの要素を統合して、カテゴリーIDごとにまとめる。
	/// </summary>
	private void SetEventMissionCategoryDataAll()
	{
		missionCategoryDataAll = new Dictionary<int, List<EventMissionDataList.BaseData>>();

		EventMissionDataList.Cleared cleared;
		EventMissionDataList.NoClear noclear;

		Dictionary<int, Dictionary<int, EventMissionDataList.BaseData>> missionCategoryData = new Dictionary<int, Dictionary<int, EventMissionDataList.BaseData>>();

		// Key初期化
		foreach( KeyValuePair<string,object> pair in missionCategory )
		{
			Dictionary<string,object> recordCategory = (Dictionary<string,object>)pair.Value;
			// Each category id from the template first gets an empty slot, so missions can be
			// indexed by category id below; a cleared or noclear entry whose category id is not in
			// the template throws KeyNotFoundException.
			missionCategoryData[recordCategory["category_id"].ToInt()] = new Dictionary<int, EventMissionDataList.BaseData>();
		}

		if( missionCleared != null && missionCleared.Count > 0 )
		{
			foreach( var pairCategory in missionCleared )
			{
				Dictionary<string,object> record = pairCategory.Value as Dictionary<string,object>;
				foreach( var pairMission in record )
				{
					cleared = new EventMissionDataList.Cleared( (Dictionary<string,object>)pairMission.Value );
					missionCategoryData[ pairCategory.Key.ToInt() ][ pairMission.Key.ToInt() ] = cleared;
				}
			}
		}

		if( missionNoClear != null && missionNoClear.Count > 0 )
		{
			foreach( var pairCategory in missionNoClear )
			{
				Dictionary<string,object> record = pairCategory.Value as Dictionary<string,object>;
				foreach( var pairMission in record )
				{
					noclear = new EventMissionDataList.NoClear( (Dictionary<string,object>)pairMission.Value );
					// Noclear entries are stored after the cleared ones, so when both sets hold
					// the same category and mission number, the noclear entry replaces the cleared
					// one.
					missionCategoryData[ pairCategory.Key.ToInt() ][ pairMission.Key.ToInt() ] = noclear;
				}
			}
		}

		// missionCategoryDataに一通り入れて並び替えたデータを作る。
		//  1. missionCategoryに入っているKeyしかループしていない
		//  2. missionCategoryData内にないミッションはスキップしている
		foreach( KeyValuePair<string,object> pair in missionCategory )
		{
			Dictionary<string,object> recordCategory = (Dictionary<string,object>)pair.Value;
			missionCategoryDataAll[recordCategory["category_id"].ToInt()] = new List<EventMissionDataList.BaseData>( 5 );
			// Only mission numbers 1 to 5 are collected, in ascending order, and gaps are skipped.
			// For example, a category with cleared missions 1 and 2 and noclear mission 4 yields
			// entries 1, 2 and 4, and a mission numbered 6 is left out.
			for( int i = 1; i <= 5; ++i )
			{
				if( missionCategoryData[recordCategory["category_id"].ToInt()].ContainsKey( i ) == false )
				{
					continue;
				}
				missionCategoryDataAll[recordCategory["category_id"].ToInt()].Add( missionCategoryData[recordCategory["category_id"].ToInt()][i] );
			}
		}
	}

	/// <summary>
	/// ミッションから報告待ちのミッション数を算出
	/// </summary>
	/// <returns></returns>
	public int GetMissionFeed()
	{
		int count = 0;
		if( missionNoClear == null || missionNoClear.Count == 0 )
		{
			return count;
		}

		foreach( KeyValuePair<string,object> pair in missionNoClear )
		{
			Dictionary<string, object> record = (Dictionary<string, object>)pair.Value;
			foreach( var pairMission in record )
			{
				// A new NoClear is built from each raw mission on every call, so the count follows
				// the current contents of missionNoClear; missions already cleared are not
				// counted.
				EventMissionDataList.NoClear data = new EventMissionDataList.NoClear( (Dictionary<string,object>)pairMission.Value );
				if( false == data.IsCleared() )
				{
					count += 1;
				}
			}
		}

		return count;
	}
}
