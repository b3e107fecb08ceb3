/*
 * Abstract description of a reward built from an item id, kind, count and recommend value.
 * Subclasses supply the name and may override rarity, the new flag and the icon asset names, which
 * default to not rare, rarity 1, not new and empty strings. The factory returns a RewardCosplay
 * for every kind.
 */
namespace Parts {
	public abstract class RewardByItemId {
		protected int itemId;
		protected ItemType.Kind itemKind;
		protected int itemNum;
		protected int recommend;
		public abstract string ItemName();

		public RewardByItemId(int itemId, int itemKind, int itemNum, int recommend) {
			this.itemId = itemId;
			// The int is cast to the enum without a range check.
			this.itemKind = (ItemType.Kind)itemKind;
			this.itemNum = itemNum;
			this.recommend = recommend;
		}

		/// <summary>
		/// This overload uses a recommend value of 0.
		/// </summary>
		public static RewardByItemId GetInstatnce(int itemId, int itemKind, int itemNum) {
			return GetInstatnce(itemId, itemKind, itemNum, 0);
		}

		public static RewardByItemId GetInstatnce(int itemId, int itemKind, int itemNum, int recommend) {
			switch ((ItemType.Kind)itemKind) {
			case ItemType.Kind.Cosplay:
				return new RewardCosplay(itemId, itemKind, itemNum, recommend);
			}
			return new RewardCosplay(itemId, itemKind, itemNum, recommend);
		}

		protected int GetConvertMainId() {
			// 注意　: adultの時は、注意
			return ItemType.convertItemIdFromKind(itemId, (int)itemKind);
		}

		/// <summary>
		/// Only the Adult kind has a sub id; every other kind gives 0.
		/// </summary>
		protected int GetConvertSubId() {
			switch (itemKind) {
			case ItemType.Kind.Adult:
				return ItemType.convertAdultSubIdFromItemId(itemId);
			}
			return 0;
		}

		public virtual ItemType.Kind ItemKind() {
			return itemKind;
		}

		public virtual int ItemNum() {
			return itemNum;
		}

		public virtual string ItemNumUnit() {
			// The unit string comes first and the count after it. A unit "x" with itemNum 5 gives
			// "x5".
			return string.Format("{1}{0}", itemNum, ItemType.UnitKindStr((int)itemKind));
		}

		public virtual bool IsRare() {
			return false;
		}

		public virtual int Rare() {
			return 1;
		}

		public virtual bool IsNew() {
			return false;
		}

		public virtual int Recommend() {
			return recommend;
		}

		public virtual string AssetBundleName() {
			return string.Empty;
		}

		public virtual string TextureName() {
			return string.Empty;
		}

		public virtual string SpriteName() {
			return string.Empty;
		}
	}
}
