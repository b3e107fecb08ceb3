
/// <summary>
/// 画像情報
/// </summary>
public class ImageInfo
{
    /// <summary>
    /// AssetBundleの名称
    /// 索引用であるため小文字推奨
    /// </summary>
    public string assetBundleName { get; private set; }

    /// <summary>
    /// テクスチャの名称
    /// </summary>
    public string textureName { get; private set; }

    /// <summary>
    /// スプライトの名称
    /// </summary>
    public string spriteName { get; private set; }

    /// <summary>
    /// 画像情報初期化
    /// </summary>
    /// <param name="assetBundleName">AssetBundleの名称（索引用であるため小文字推奨）</param>
    /// <param name="textureName">テクスチャの名称</param>
    /// <param name="spriteName">スプライトの名称</param>
    public ImageInfo(string assetBundleName__, string textureName__, string spriteName__)
    {
        this.assetBundleName = assetBundleName__;
        this.textureName = textureName__;
        this.spriteName = spriteName__;
    }

    /// <summary>
    /// Cosplay
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public static ImageInfo Cosplay(int cardId)
    {
        // Looks up the first cosplay_base row whose card_id equals cardId and wraps it as
        // CosplayBase. Cosplay takes the full-image names, and CosplayIcon below takes the icon
        // names from the same row.
        var row = GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"].ToInt() == cardId);
        var e = (CosplayBase)row;
        return new ImageInfo(e.AssetBundleName(), e.TextureName(), e.SpriteName());
    }

    /// <summary>
    /// CosplayIcon
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public static ImageInfo CosplayIcon(int cardId)
    {
        var row = GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"].ToInt() == cardId);
        var e = (CosplayBase)row;
        return new ImageInfo(e.AssetBundleNameIcon(), e.TextureNameIcon(), e.SpriteNameIcon());
    }

    /// <summary>
    /// RewardItemIcon
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static ImageInfo RewardItemIcon(int itemId, ItemType.Kind kind)
    {
        switch (kind)
        {
            case ItemType.Kind.Cosplay:
                // Cosplay rewards carry an item id that is first converted by kind and then passed
                // as the card id to the cosplay icon lookup.
                return CosplayIcon(ItemType.convertItemIdFromKind(itemId, (int)kind));

            case ItemType.Kind.Supporter:
                // Supporter leaves the switch and takes the generic item_type path like every
                // other kind.
                break;
        }
        // The row is matched by kind alone, so itemId does not affect the result and all items of
        // one kind share an icon.
        var row = GameData.masterData.GetList("item_type").Find(d => d["kind"].ToInt() == (int)kind);
        var e = (ItemType)row;
        // An empty bundle name tells ImageInfoLoader to load the sprite from Resources, here from
        // the Atlas/Item/Item sprite sheet.
        return new ImageInfo(string.Empty, "Atlas/Item/Item", e.ico_name());
    }
}
