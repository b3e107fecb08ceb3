/*
 * Describes one reward by item id, kind and count, and resolves it against master-data tables to
 * draw its image and fill its name and count labels. Each lookup scans one table, matching on
 * GetConvertMainId (and, for the adult kind, also GetConvertSubId), then keeps the row in a cache
 * field. Every instance registers itself in a static list, so UnLoadAll can clear all the caches
 * at once. RewardViewForGarapon turns its own prize kinds into ItemType.Kind and returns the raw
 * ids from both conversion methods. SNSMessage builds share texts from the player's data and adds
 * a link line and a hashtag line depending on the chosen service.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardView
{
    /// <summary>
    /// Chooses the image variant to draw; not every reward kind has every variant, see SetImage.
    /// </summary>
    public enum ImageType
    {
        Enable,
        Disable,
        Icon
    }

    /// <summary>
    /// Setters are protected so a subclass can replace the values after the base constructor has
    /// stored them.
    /// </summary>
    public int rewardItemId { get; protected set; }
    public ItemType.Kind rewardKind { get; protected set; }
    public int rewardNum { get; protected set; }

    private CosplayBase masterRecordCosplay;
    private SupporterBase masterRecordSupporter;
    private AdultEffect masterRecordAdultEffect;
    private ItemType masterRecordItemType;

    /// <summary>
    /// Registry of instances used by UnLoadAll. Entries leave only through UnLoadAll's Clear or the
    /// finalizer.
    /// </summary>
    private static List<RewardView> listRewardView__ = new List<RewardView>();
    
    /// <summary>
    /// The kind is cast without a range check. Registration happens here, so subclass instances are
    /// listed too.
    /// </summary>
    public RewardView(int itemId, int kind, int num)
    {
        rewardItemId = itemId;
        rewardKind = (ItemType.Kind)kind;
        rewardNum = num;
        listRewardView__.Add(this);
    }

    /// <summary>
    /// Key used in all four table lookups. By default it is derived from the item id and the kind
    /// through the ItemType helper.
    /// </summary>
    protected virtual int GetConvertMainId(){
        return ItemType.convertItemIdFromKind(rewardItemId, (int)rewardKind);
    }

    /// <summary>
    /// Only the adult-effect lookup reads the sub id; every other kind gets 0.
    /// </summary>
    protected virtual int GetConvertSubId(){
        if(rewardKind == ItemType.Kind.Adult){
            return ItemType.convertAdultSubIdFromItemId(rewardItemId);
        }
        return 0;
    }

    /// <summary>
    /// アイテムマスターデータ検索
    /// </summary>
    public ItemType GetMasterItemType()
    {
        // The cache is tested for null, so until a row has been stored, each call scans the table
        // again.
        if (masterRecordItemType == null)
        {
            // The lambda calls GetConvertMainId again for every row it checks, so an override is
            // honoured during the scan.
            masterRecordItemType = (ItemType)GameData.masterData.GetList("item_type")
                .Find(d => d["item_id"].ToInt() == GetConvertMainId());
        }
        return masterRecordItemType;
    }

    /// <summary>
    /// コスチュームマスターデータ検索
    /// </summary>
    public CosplayBase GetMasterCosplayBase()
    {
        if (masterRecordCosplay == null)
        {
            masterRecordCosplay = (CosplayBase)GameData.masterData.GetList("cosplay_base")
                .Find(d => d["card_id"].ToInt() == GetConvertMainId());
        }
        return masterRecordCosplay;
    }

    /// <summary>
    /// 台詞マスターデータ検索
    /// </summary>
    public SupporterBase GetMasterSupporterBase()
    {
        if (masterRecordSupporter == null)
        {
            masterRecordSupporter = (SupporterBase)GameData.masterData.GetList("supporter_base")
                .Find(d => d["character_id"].ToInt() == GetConvertMainId());
        }
        return masterRecordSupporter;
    }

    /// <summary>
    /// 大人のDVDマスターデータ検索
    /// </summary>
    public AdultEffect GetMasterAdultEffect()
    {
        if (masterRecordAdultEffect == null)
        {
            // Adult rows need two matches: adult_id against the main id and item_id against the
            // sub id.
            masterRecordAdultEffect = (AdultEffect)GameData.masterData.GetList("adult_effect")
                .Find(d => d["adult_id"].ToInt() == GetConvertMainId() && d["item_id"].ToInt() == GetConvertSubId());
        }
        return masterRecordAdultEffect;
    }

    /// <summary>
    /// レアリティ画像表示
    /// </summary>
    public void SetImage(GameObject imgObj, ImageType imageType)
    {
        // Each special kind maps ImageType onto its drawer's own type. Supporter has no Disable,
        // so Disable draws Enable. Adult has no Icon, so Icon draws Enable. For the special kinds,
        // the lookup result goes to the drawer unchecked. Other kinds always draw Enable and skip
        // drawing when no item row is found.
        switch (rewardKind)
        {
            case ItemType.Kind.Cosplay:
                AtlasChangeCosplay.TYPE ctype = AtlasChangeCosplay.TYPE.Enable;
                switch (imageType)
                {
                    case ImageType.Disable:  ctype = AtlasChangeCosplay.TYPE.Disable; break;
                    case ImageType.Icon:     ctype = AtlasChangeCosplay.TYPE.Icon; break;
                    default:                 ctype = AtlasChangeCosplay.TYPE.Enable; break;
                }
                AtlasChangeCosplay.Draw(imgObj, GetMasterCosplayBase(), ctype);
                break;
            case ItemType.Kind.Supporter:
                AtlasChangeSupporter.TYPE stype = AtlasChangeSupporter.TYPE.Enable;
                switch (imageType)
                {
                    case ImageType.Icon:     stype = AtlasChangeSupporter.TYPE.Icon; break;
                    default:                 stype = AtlasChangeSupporter.TYPE.Enable; break;
                }
                AtlasChangeSupporter.Draw(imgObj, GetMasterSupporterBase(), stype);
                break;
            case ItemType.Kind.Adult:
                AtlasChangeAduleEffect.TYPE atype = AtlasChangeAduleEffect.TYPE.Enable;
                switch (imageType)
                {
                    case ImageType.Disable:  atype = AtlasChangeAduleEffect.TYPE.Disable; break;
                    default:                 atype = AtlasChangeAduleEffect.TYPE.Enable; break;
                }
                AtlasChangeAduleEffect.Draw(imgObj, GetMasterAdultEffect(), atype);
                break;
            default:
                ItemType itemType = GetMasterItemType();
                if (itemType != null)
                {
                    AtlasChangeItem.Draw (imgObj, itemType, AtlasChangeItem.TYPE.Enable);
                }
                break;
        }
    }

    /// <summary>
    /// Bag, GoldBall, Medal and Item set the UISprite name from the item row for the given size key
    /// ("m" by default). Other kinds go through SetImage and ignore itemSize.
    /// </summary>
    public void SetImageToItemSize(GameObject imgObj, ImageType imageType, string itemSize = "m")
    {
        switch (rewardKind)
        {
            case ItemType.Kind.Bag:
            case ItemType.Kind.GoldBall:
            case ItemType.Kind.Medal:
            case ItemType.Kind.Item:
                ItemType item = GetMasterItemType();
                if (item != null)
                {
                    imgObj.GetComponent<UISprite>().spriteName = item.sprite_name(itemSize);
                }
                break;
            default:
                SetImage(imgObj, imageType);
                break;
        }
    }

    /// <summary>
    /// The three special kinds show the count with a × prefix. Other kinds use the unit from their
    /// own item row, or the × form if no row is found.
    /// </summary>
    public void SetMissionRewardNum(UILabel labelNum)
    {
        switch (rewardKind){
        case ItemType.Kind.Cosplay:
        case ItemType.Kind.Supporter:
        case ItemType.Kind.Adult:
            labelNum.text = L10n.Format ("×{0}", rewardNum);
            break;
        default:
            // Substring(11) drops the length of "number/unit". This relies on the formatted text
            // keeping that prefix: a count of 3 with unit U gives "number/unit3U" and then "3U". A
            // result shorter than 11 characters makes Substring throw.
            ItemType item = GetMasterItemType();
            if (item != null)
            {
                //数式用文字列置き換え
                labelNum.text = L10n.Format ("number/unit{0}{1}", rewardNum, item.unit).Substring(11);
            }
            else
            {
                labelNum.text = L10n.Format ("×{0}", rewardNum);
            }
            break;
        }
    }

    /// <summary>
    /// Unlike SetMissionRewardNum, this takes the unit from the reward kind rather than from the
    /// item row.
    /// </summary>
    public void SetLoginRewardNum(UILabel labelNum)
    {
        SetRewardNum(labelNum);
    }
    #region 報酬の個数表示
    public void SetRewardNum(GameObject obj__)
    {
        SetRewardNum(obj__.GetComponent<UILabel>());
    }
    public void SetRewardNum(UILabel label__)
    {
        label__.text = GetRewardNumAndUnit();
    }
    #endregion

    #region 報酬の名前表示
    public void SetRewardName(GameObject obj__)
    {
        SetRewardName(obj__.GetComponent<UILabel>());
    }
    public void SetRewardName(UILabel label__)
    {
        label__.text = GetRewardName();
    }
    #endregion
    /// <summary>
    /// Returns an empty string when the matching record is missing. The default branch covers every
    /// kind other than the three special ones.
    /// </summary>
    public string GetRewardName()
    {
        switch (rewardKind){
        case ItemType.Kind.Cosplay:
            CosplayBase cosplay = GetMasterCosplayBase();
            if (cosplay != null)
            {
                return cosplay.name;
            }
            break;
        case ItemType.Kind.Supporter:
            SupporterBase supporter = GetMasterSupporterBase();
            if (supporter != null)
            {
                return supporter.imgCharaNameAll;
            }
            break;
        case ItemType.Kind.Adult:
            AdultEffect adult = GetMasterAdultEffect();
            if (adult != null)
            {
                return adult.item_name;
            }
            break;
        default:
            ItemType item = GetMasterItemType();
            if (item != null)
            {
                return item.name;
            }
            break;
        }

        return string.Empty;
    }

    /// <summary>
    /// The unit comes from ItemType.UnitKindStr for the kind, so every reward of one kind shows the
    /// same unit. The same 11-character prefix removal applies as in SetMissionRewardNum.
    /// </summary>
    public string GetRewardNumAndUnit()
    {
        //数式用文字列置き換え
        return L10n.Format ("number/unit{0}{1}", rewardNum, ItemType.UnitKindStr((int)rewardKind)).Substring(11);
    }

    /// <summary>
    /// New判別
    /// </summary>
    /// <returns><c>true</c>, if new, <c>false</c> otherwise.</returns>
    public bool IsNew()
    {
        // Only the three special kinds can be new. Their record has to exist, because its flag is
        // read directly; every other kind returns false.
        switch (rewardKind)
        {
        case ItemType.Kind.Cosplay:
            CosplayBase cosplay = GetMasterCosplayBase();
            return cosplay.new_flg == 1;
        case ItemType.Kind.Supporter:
            SupporterBase n = GetMasterSupporterBase();
            return n.new_flg == 1;
        case ItemType.Kind.Adult:
            AdultEffect m = GetMasterAdultEffect();
            return m.new_flg == 1;
        }
        return false;
    }

    /// <summary>
    /// Instances stay usable after this and refill their caches on the next lookup, but the emptied
    /// list no longer reaches them, so a later UnLoadAll will not clear their caches.
    /// </summary>
    public static void UnLoadAll()
    {
        foreach (RewardView reward in listRewardView__)
        {
            reward.UnLoad();
        }
        listRewardView__.Clear();
    }

    //----------------------------------------------------------------
    // 各MasterDataキャッシュクリア
    //----------------------------------------------------------------
    private void UnLoad()
    {
        masterRecordCosplay = null;
        masterRecordSupporter = null;
        masterRecordAdultEffect = null;
        masterRecordItemType = null;
    }

    ~RewardView()
    {
        listRewardView__.Remove(this);
    }
}

/// <summary>
/// Garapon prizes carry their own kind codes and two raw ids, which replace the base conversions.
/// </summary>
public class RewardViewForGarapon:RewardView
{
    public int rewardItemId2 { get; protected set; }

    /// <summary>
    /// The base constructor first stores kind Cosplay, and the body then replaces it with the
    /// converted kind.
    /// </summary>
    public RewardViewForGarapon(int itemId__, int itemId2__, int kind__, int num__):base(itemId__, (int)(ItemType.Kind.Cosplay), num__)
    {
        rewardKind = (ItemType.Kind)ConvertGaraponKindToItemTypeKind(itemId__, kind__);
        rewardItemId2 = itemId2__;
    }

    /// <summary>
    /// Prize kinds 1, 7 and 9 map straight to Bag, GoldBall and Medal. Any other prize kind is
    /// decided by the item id: kind 3 with item id 2002 becomes Supporter. An unknown pair returns
    /// 0, which is cast to ItemType.Kind as it is.
    /// </summary>
    int ConvertGaraponKindToItemTypeKind(int prizeItemId, int prizeKind){
        switch (prizeKind)
        {
        case 1:
            return (int)ItemType.Kind.Bag;
        case 7:
            return (int)ItemType.Kind.GoldBall;
        case 9:
            return (int)ItemType.Kind.Medal;
        }

        switch (prizeItemId)
        {
        case 1001:  // コスチューム
            return (int)ItemType.Kind.Cosplay;
        case 2001:  // 台詞
        case 2002:  // 台詞
            return (int)ItemType.Kind.Supporter;
        case 3001:  // アイテム
            return (int)ItemType.Kind.Item;
        case 4001:  // 大人のDVD
        case 4002:  // 大人のDVD
            return (int)ItemType.Kind.Adult;
        default:
            break;
        }

        return 0;
    }

    /// <summary>
    /// The ids are used unchanged: the first id is the main key, and the second id is the sub key
    /// for the adult-effect lookup.
    /// </summary>
    protected override int GetConvertMainId(){
        return rewardItemId;
    }

    protected override int GetConvertSubId(){
        return rewardItemId2;
    }
}

/// <summary>
/// Each method builds a message, a link line from Config and a hashtag line. It returns the message
/// alone for Facebook, adds the link for Line, and adds the link and hashtags for Twitter.
/// </summary>
public class SNSMessage
{
    /// <summary>
    /// Line has no explicit value, so it takes 2, the value after Twitter.
    /// </summary>
    public enum SNSType{
        Facebook = 0,
        Twitter = 1,
        Line,
    }

    public static string GetInviteSNSMessage(SNSType snsType)
    {
        //表示用メッセージ
        string viewMessage = L10n.Format ("『クレヨンしんちゃん』の誰でもカンタンに遊べるジャンプアクションゲームだゾ！【プレイヤーID：{0}】入力できんのたまをゲットだゾ！", GameData.userData.GetString(Api.Key.PlayerID));
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        // The default label shares the Facebook case, so any unlisted value returns the message
        // alone.
        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    /// <summary>
    /// Inserts the player's nickname rather than the player id used in the invite text.
    /// </summary>
    public static string GetRecordUpdateSNSMessage(SNSType snsType)
    {
        //表示用メッセージ
        string viewMessage = L10n.Format("{0}さんが、さいこうきろくを更新したゾ！！すぐ確認してみれば～", GameData.userData.GetString(Api.Key.Nickname));
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    public static string GetRecordStaySNSMessage(SNSType snsType)
    {
        //表示用メッセージ
        string viewMessage = L10n.Format("{0}さんが、さいこうきろくに挑戦中だゾ！！じゃ、そゆことで～", GameData.userData.GetString(Api.Key.Nickname));
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    /// <summary>
    /// Both strings default to empty. Note the order: rankingClassName goes into {1} and rankStr
    /// into {2}, the reverse of the parameter order.
    /// </summary>
    public static string GetRankingUpSNSMessage(SNSType snsType, string rankStr = "", string rankingClassName = "")
    {
        //表示用メッセージ
        string viewMessage = L10n.Format ("{0}さんが、{1}のごきんじょランキング{2}位に上がったゾ！！やりましたな～！",
                                            GameData.userData.GetString(Api.Key.Nickname),
                                            rankingClassName, rankStr);
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    public static string GetRankUpSNSMessage(SNSType snsType)
    {
        //表示用メッセージ
        string viewMessage = L10n.Format ("{0}さんが、ランクアップしたゾ！！うほほ～い！",
            GameData.userData.GetString(Api.Key.Nickname));
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    /// <summary>
    /// Takes the same arguments in the same slots as GetRankingUpSNSMessage; only the message text
    /// differs.
    /// </summary>
    public static string GetRankingResultSNSMessage(SNSType snsType, string rankStr = "", string rankingClassName = "")
    {
        //表示用メッセージ
        string viewMessage = L10n.Format ("{0}さんは、{1}のごきんじょランキング{2}位だゾ！次もがんばれば～？",
            GameData.userData.GetString(Api.Key.Nickname),
            rankingClassName, rankStr);
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }

    /// <summary>
    /// Follows the same three-way choice as the other builders and takes only the nickname.
    /// </summary>
    public static string GetMarathonRecordUpdateSNSMessage(SNSType snsType)
    {
        //表示用メッセージ
        string viewMessage = L10n.Format("★カスカベマラソン大会開催中★ {0}さんが、さいこうきょりを更新したゾ！挑戦してみれば～？", GameData.userData.GetString(Api.Key.Nickname));
        //ソーシャルリンク（ダウンロードサイト）
        string socialUrl = string.Format ("\n{0}", Config.Get("Url", "Official"));
        //ソーシャルハッシュタグ
        string socialHashTag = L10n.Get("\n#カスカベランナー #クレヨンしんちゃん");

        switch (snsType){
        default: 
        case SNSType.Facebook:
            return viewMessage;
        case SNSType.Line:
            return string.Format ("{0}{1}", viewMessage, socialUrl);
        case SNSType.Twitter:
            return string.Format ("{0}{1}{2}", viewMessage, socialUrl, socialHashTag);
        }
    }
}
