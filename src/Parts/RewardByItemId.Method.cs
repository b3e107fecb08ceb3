/*
 * A reward whose details come from the cosplay_base master row with a card_id equal to the
 * converted main id. Its name, rarity, new flag and icon asset names all come from that row.
 */
namespace Parts {
	public class RewardCosplay : RewardByItemId {
		private CosplayBase cosplay;

		public RewardCosplay(int itemId, int itemKind, int itemNum, int recommend) : base(itemId, itemKind, itemNum, recommend) {
			// The base constructor has already stored itemId and itemKind, so GetConvertMainId can
			// be used in the search. It is evaluated again for each row.
			cosplay = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(d => {
				return d["card_id"].ToInt() == GetConvertMainId();
			});
		}

		public override string ItemName() {
			return cosplay.name;
		}

		public override bool IsRare() {
			return true;
		}

		public override int Rare() {
			return cosplay.rare;
		}

		public override bool IsNew() {
			return cosplay.isNew;
		}

		public override string AssetBundleName() {
			return cosplay.AssetBundleNameIcon();
		}

		public override string TextureName() {
			return cosplay.TextureNameIcon();
		}

		public override string SpriteName() {
			return cosplay.SpriteNameIcon();
		}
	}
}
