/*
 * Turns records read as string-keyed dictionaries into view models for an event mission screen.
 * EventMissionDataCategory's classes describe a category sheet and derive sprite and atlas names
 * from its id, sort order and counts, while EventMissionDataList's classes describe single
 * missions and their reward. Each record constructor parses its fields once through ToString and
 * int.Parse, so a missing key or non-numeric value throws while the object is being built. Setters
 * are protected, so callers only read; the abstract GetSheetIndex and the virtual mission hooks
 * let each subclass change only which sheet it uses or how its text, type and clear badge appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMissionDataCategory
{
	public enum SheetIndex
	{
		SheetNo1,
		SheetNo2,
		SheetNo3,
		SheetNo4,
		SheetNo5,
		SheetBingo,
		SheetComp,
	}

	public class Status : BaseCategory
	{
		public Status(Dictionary<string, object> record)
			: base(record)
		{
		}

		/// <summary>
		/// 魚拓Noを取得する.
		/// </summary>
		/// <returns>魚拓No</returns>
		protected override SheetIndex GetSheetIndex()
		{
			switch (sort_order) {
			case 1:		//sort_order:1->魚拓 No.1
				return SheetIndex.SheetNo1;
			case 2:		//sort_order:2->魚拓 No.2
				return SheetIndex.SheetNo2;
			case 3:		//sort_order:3->魚拓 No.3
				return SheetIndex.SheetNo3;
			case 4:		//sort_order:4->魚拓 No.4
				return SheetIndex.SheetNo4;
			case 5:		//sort_order:5->魚拓 No.5
				return SheetIndex.SheetNo5;
			}
			// Only sort_order 1 to 5 map to numbered sheets; any other value, including 0, falls
			// back to SheetNo1.
			return SheetIndex.SheetNo1;
		}
	}

	public class Bingo : BaseCategory
	{
		public Bingo(Dictionary<string, object> record)
			: base(record)
		{
		}

		/// <summary>
		/// ビンゴ魚拓を取得する.
		/// </summary>
		/// <returns>常にビンゴ魚拓</returns>
		protected override SheetIndex GetSheetIndex()
		{
			return SheetIndex.SheetBingo;
		}
	}

	/// <summary>
	/// Has no record constructor, so it uses the parameterless BaseCategory constructor:
	/// category_id, sort_order and both counts stay 0 and category_name stays null, which makes
	/// IsCleared true, CharaAtlasIndex 0 and CharaSpriteName empty.
	/// </summary>
	public class Comp : BaseCategory
	{
		/// <summary>
		/// コンプリート魚拓を取得する.
		/// </summary>
		/// <returns>常にコンプリート魚拓</returns>
		protected override SheetIndex GetSheetIndex()
		{
			return SheetIndex.SheetComp;
		}
	}

	public abstract class BaseCategory
	{
		/// <summary>
		/// 魚拓Noを取得する.
		/// </summary>
		/// <returns>派生クラスが実装する魚拓Noを返す</returns>
		protected abstract SheetIndex GetSheetIndex();

		public BaseCategory(Dictionary<string, object> record)
		{
			// A missing key throws KeyNotFoundException and non-numeric text throws
			// FormatException; values of any type are accepted because each is read back through
			// ToString.
			category_id = int.Parse(record["category_id"].ToString());
			//category_name:任意->カテゴリ名
			category_name = record["category_name"].ToString();
			sort_order = int.Parse(record["sort_order"].ToString());
			//setting_count:任意->条件数
			setting_count = int.Parse(record["setting_count"].ToString());
			//cleared_count:任意->クリア数
			cleared_count = int.Parse(record["cleared_count"].ToString());
		}

		public BaseCategory()
		{
		}

		/// <summary>
		/// カテゴリID.
		/// </summary>
		public int category_id
		{
			get;
			protected set;
		}

		/// <summary>
		/// カテゴリ名.
		/// </summary>
		public string category_name
		{
			get;
			protected set;
		}

		/// <summary>
		/// 魚拓No.
		/// </summary>
		public int sort_order
		{
			get;
			protected set;
		}

		/// <summary>
		/// 条件数.
		/// </summary>
		public int setting_count
		{
			get;
			protected set;
		}

		/// <summary>
		/// クリアした件数.
		/// </summary>
		public int cleared_count
		{
			get;
			protected set;
		}

		/// <summary>
		/// クリアしたかどうか.
		/// </summary>
		/// <returns>true:クリアした false:未クリア</returns>
		public bool IsCleared()
		{
			// Cleared once the cleared count reaches the condition count: 3 of 3 or 4 of 3 is
			// cleared, 2 of 3 is not, and 0 of 0 counts as cleared.
			return cleared_count >= setting_count;
		}

		/// <summary>
		/// アトラスの配列番号を取得する.
		/// </summary>
		/// <returns>アトラスの配列番号</returns>
		public int CharaAtlasIndex()
		{
			if (category_id == 0) {
				return 0;
			}
			// Integer division drops the last two digits, subtracts one, then groups by ten: 1101
			// gives 11, then 10, then 1; 101 gives 1, then 0, then 0; ids below 100 give -1 / 10,
			// which truncates to 0.
			return ((category_id / 100) - 1) / 10;
		}

		/// <summary>
		/// キャラのスプライト名.
		/// 各キャラのスプライト名はmission_chrX_01(未クリア)またはmission_chrX_02(クリア済み)
		/// Xはcategory_idを使う。
		/// </summary>
		/// <returns></returns>
		public string CharaSpriteName()
		{
			if (category_id == 0) {
				return string.Empty;
			}
			// For category_id 1101 this builds mission_chr1101, ending in _02 when cleared and _01
			// otherwise.
			string baseName = string.Format("mission_chr{0}", (int)category_id);
			if (IsCleared()) {
				return string.Format("{0}_02", baseName);
			}
			return string.Format("{0}_01", baseName);
		}

		/// <summary>
		/// 達成済みのアイコンを取得する.
		/// </summary>
		/// <returns>達成済みのスプライト名</returns>
		public string IconClearSpriteName()
		{
			if (IsCleared()) {
				return "icon_complete";
			}
			return "icon_notcomplete";
		}

		/// <summary>
		/// シートのアトラス配列番号を取得する.
		/// </summary>
		/// <returns>アトラスの配列番号</returns>
		public int SheetAtlasIndex()
		{
			// Sheets No1 to No3 live in atlas 0; No4, No5, Bingo and Comp live in atlas 1.
			switch (GetSheetIndex()) {
			case SheetIndex.SheetNo4:
			case SheetIndex.SheetNo5:
			case SheetIndex.SheetBingo:
			case SheetIndex.SheetComp:
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// シートのスプライト名.
		/// 各シートのスプライト名はmission_sheet_X
		/// Xは魚拓Noごとに決まった値を使う。
		/// </summary>
		/// <returns></returns>
		public string SheetSpriteName()
		{
			string baseName = "mission_sheet_";
			// The suffix is not the sheet number: SheetNo4 gives mission_sheet_6, SheetBingo
			// mission_sheet_9, and SheetNo1 reaches the default mission_sheet_1.
			switch (GetSheetIndex()) {
			case SheetIndex.SheetComp:
				return string.Format("{0}10", baseName);
			case SheetIndex.SheetBingo:
				return string.Format("{0}9", baseName);
			case SheetIndex.SheetNo5:
				return string.Format("{0}7", baseName);
			case SheetIndex.SheetNo4:
				return string.Format("{0}6", baseName);
			case SheetIndex.SheetNo3:
				return string.Format("{0}3", baseName);
			case SheetIndex.SheetNo2:
				return string.Format("{0}2", baseName);
			}
			return string.Format("{0}1", baseName);
		}
	}
}

public class EventMissionDataList
{
	public class NoClear : BaseData
	{
		public NoClear(Dictionary<string, object> eventMission)
			: base(eventMission)
		{
			// type_id is parsed here rather than in BaseData because Bingo and Comp set it to 0
			// without reading it, so their records need no type_id key.
			type_id = int.Parse(eventMission["type_id"].ToString());
		}

		/// <summary>
		/// クリアしたときのアイコンを取得する.
		/// </summary>
		/// <returns>クリア画像</returns>
		public override string ClearSpriteName()
		{
			if (IsCleared()) {
				return "mission_clear_jp";
			}
			return string.Empty;
		}
	}

	public class Cleared : BaseData
	{
		public Cleared(Dictionary<string, object> eventMission)
			: base(eventMission)
		{
			type_id = int.Parse(eventMission["type_id"].ToString());
		}

		/// <summary>
		/// クリアしたときのアイコンを取得する.
		/// </summary>
		/// <returns>クリア画像</returns>
		public override string ClearSpriteName()
		{
			if (IsCleared()) {
				return "mission_clear_jp";
			}
			return string.Empty;
		}
	}

	public class Bingo : BaseData
	{
		public Bingo(Dictionary<string, object> eventMission)
			: base(eventMission)
		{
			// With type_id fixed at 0, the type sprite lookups receive 0 for every Bingo row, and
			// IsTypeImage returns false for it.
			type_id = 0;
		}

		/// <summary>
		/// クリアしたときのアイコンを取得する.
		/// </summary>
		/// <returns>mission_bingo_jp</returns>
		public override string ClearSpriteName()
		{
			if (IsCleared()) {
				return "mission_bingo_jp";
			}
			return string.Empty;
		}

		/// <summary>
		/// タイプはImageか.
		/// </summary>
		/// <returns>常にfalse(Icon)</returns>
		public override bool IsTypeImage()
		{
			return false;
		}

		/// <summary>
		/// 説明を取得する
		/// </summary>
		/// <returns>アイテム名</returns>
		public override string GetCondition()
		{
			// Bingo rows swap their text: the reward name takes the condition slot and the
			// condition text moves to GetTitle.
			return ItemName();
		}

		/// <summary>
		/// タイトルを取得する.
		/// </summary>
		/// <returns>説明1を返す</returns>
		public override string GetTitle()
		{
			return condition;
		}
	}

	public class Comp : BaseData
	{
		public Comp(Dictionary<string, object> eventMission)
			: base(eventMission)
		{
			type_id = 0;
		}

		/// <summary>
		/// クリアしたときのアイコンを取得する.
		/// </summary>
		/// <returns>mission_bingo_jp</returns>
		public override string ClearSpriteName()
		{
			if (IsCleared()) {
				return "mission_bingo_jp";
			}
			return string.Empty;
		}

		/// <summary>
		/// タイプはImageか.
		/// </summary>
		/// <returns>常にfalse(Icon)</returns>
		public override bool IsTypeImage()
		{
			return false;
		}

		/// <summary>
		/// 説明を取得する
		/// </summary>
		/// <returns>アイテム名</returns>
		public override string GetCondition()
		{
			// Same swap as Bingo: the reward name is shown as the condition and the condition
			// string becomes the title.
			return ItemName();
		}

		/// <summary>
		/// タイトルを取得する.
		/// </summary>
		/// <returns>説明1を返す</returns>
		public override string GetTitle()
		{
			return condition;
		}
	}

	/// <summary>
	/// Keeps every base behaviour, so ClearSpriteName stays empty even when cleared and IsTypeImage
	/// stays true.
	/// </summary>
	public class Extra : BaseData
	{
		public Extra(Dictionary<string, object> eventMission)
			: base(eventMission)
		{
			type_id = int.Parse(eventMission["type_id"].ToString());
		}
	}

	public abstract class BaseData
	{
		/// <summary>
		/// 報酬の表示情報
		/// </summary>
		private RewardView rewardView = null;

		public BaseData(Dictionary<string, object> record)
		{
			//condition:任意->条件
			condition = record["condition"].ToString();
			item_id = int.Parse(record["item_id"].ToString());
			kind = int.Parse(record["kind"].ToString());
			//item_num:任意->数
			item_num = int.Parse(record["item_num"].ToString());
			//is_clear:1->クリア済み
			is_clear = int.Parse(record["is_clear"].ToString());
			// Created only after the three values it takes have been parsed; ItemName reads from
			// it.
			rewardView = new RewardView(item_id, kind, item_num);
		}

		/// <summary>
		/// 条件.
		/// </summary>
		public string condition
		{
			get;
			protected set;
		}

		/// <summary>
		/// アイテムID.
		/// </summary>
		public int item_id
		{
			get;
			protected set;
		}

		/// <summary>
		/// 報酬.
		/// </summary>
		public int kind
		{
			get;
			protected set;
		}

		/// <summary>
		/// 数量.
		/// </summary>
		public int item_num
		{
			get;
			protected set;
		}

		/// <summary>
		/// クリア状況.
		/// </summary>
		public int is_clear
		{
			get;
			protected set;
		}

		/// <summary>
		/// タイプ.
		/// </summary>
		public int type_id
		{
			get;
			protected set;
		}

		/// <summary>
		/// クリアしたかどうか.
		/// </summary>
		/// <returns>true:クリアした false:未クリア</returns>
		public bool IsCleared()
		{
			// Only exactly 1 means cleared; 0, 2 or any other value counts as not cleared.
			return is_clear == 1;
		}

		/// <summary>
		/// クリアしたときのアイコンを取得する.
		/// </summary>
		/// <returns>クリアしたときのスプライト名</returns>
		public virtual string ClearSpriteName()
		{
			return string.Empty;
		}

		/// <summary>
		/// タイプはImageか.
		/// </summary>
		/// <returns>true:タイプが画像 false:Icon</returns>
		public virtual bool IsTypeImage()
		{
			return true;
		}

		/// <summary>
		/// タイプの画像名を取得する.
		/// </summary>
		/// <returns>スプライト名</returns>
		public virtual string TypeSpriteName()
		{
			// Passes type_id straight through, so Bingo and Comp rows always look up type 0.
			return Util.MissionSpriteName(type_id);
		}

		/// <summary>
		/// タイプのIconを取得する.
		/// </summary>
		/// <returns>スプライト名</returns>
		public virtual string TypeSpriteIconName()
		{
			return Util.MissionSpriteIconName(type_id);
		}

		/// <summary>
		/// 説明を取得する
		/// </summary>
		/// <returns>説明1を返す</returns>
		public virtual string GetCondition()
		{
			return condition;
		}

		/// <summary>
		/// タイトルを取得する.
		/// </summary>
		/// <returns>タイトル名</returns>
		public virtual string GetTitle()
		{
			// Base rows have no title; only Bingo and Comp return one.
			return string.Empty;
		}

		/// <summary>
		/// アイテム名を取得する.
		/// </summary>
		/// <returns>アイテム名</returns>
		protected string ItemName()
		{
			// Reads the reward name from the RewardView built in the constructor, so it needs no
			// record access of its own.
			return rewardView.GetRewardName();
		}
	}
}
