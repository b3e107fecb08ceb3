/*
 * Holds one drawn prize and builds its reveal. init stores the prize fields, hides every sprite
 * and label under the result child, then enables only the card, adult or item set that matches the
 * reward kind and sets its image. It also prepares a smoke animation and a ball sprite named after
 * the prize rank. startPlay shows the smoke and the result, and callers poll resultEnd until the
 * smoke stops.
 */
using UnityEngine;

public class GaraponResultProperty : MonoBehaviour
{
    public int count;
    public int prize_rank;

    public int prize_kind;
    public int prize_id;
    public int prize_id2;
    public int rare_id;
    public string text;

    // 排出アイテム呼称
    enum Item
    {
        GOLD = 2001,    // ゴールドまめ1個
        GOLD2 = 2002,   // ゴールドまめ2個
        MEDAL = 3001,   // メダル
    };

    /// <summary>
    /// Values are the rare_id codes passed to init; 5 to 8 have no member and RareImgPath shows
    /// them as N.
    /// </summary>
    enum Rare    // レアリティ
    {
        N = 1,
        R = 2,
        SR = 3,
        SSR = 4,
        SP = 9
    };

    UISprite resultTama;
    GameObject resultGobj;
    UISprite smokeSp;
    UISpriteAnimation smokeAni;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The result child, with its card, item, rare, adult and smoke sprites and its LabelCard,
    /// LabelItem and LabelAdult labels, and a tamaResult child must all exist.
    /// </summary>
    public void init(int c, int rank, int kind, int pid, int pid2, int rid, string txt)
    {
        count = c;
        prize_rank = rank;
        prize_kind = kind;
        prize_id = pid;
        rare_id = rid;
        text = txt;
        prize_id2 = pid2;

        resultGobj = this.gameObject.transform.Find("result").gameObject;

        GameObject obj;
        UISprite cardSp = spriteView("card");
        cardSp.enabled = false;

        UISprite itemSp = spriteView("item");
        itemSp.enabled = false;

        UISprite RareSp = spriteView("rare");
        RareSp.enabled = false;

        UISprite cAdultSp = spriteView("adult");
        cAdultSp.enabled = false;

        obj = resultGobj.transform.Find("LabelCard").gameObject;
        UILabel cardTxt = obj.GetComponent<UILabel>();
        cardTxt.enabled = false;

        obj = resultGobj.transform.Find("LabelItem").gameObject;
        UILabel itemTxt = obj.GetComponent<UILabel>();
        itemTxt.enabled = false;

        obj = resultGobj.transform.Find("LabelAdult").gameObject;
        UILabel adultTxt = obj.GetComponent<UILabel>();
        adultTxt.enabled = false;

		var reward = new RewardViewForGarapon (prize_id, prize_id2, prize_kind, 1);

		GameObject reward_object;
		// Card and adult rewards also show the rarity badge; bag, gold ball, medal and item share
		// the item sprite and label without one.
		switch (reward.rewardKind)
		{
		case ItemType.Kind.Cosplay:
			reward_object = cardSp.gameObject;
			RareSp.spriteName = this.RareImgPath (rare_id);
			cardSp.enabled = true;
			RareSp.enabled = true;
			cardTxt.enabled = true;
			cardTxt.text = text;
			break;
		case ItemType.Kind.Adult:
			reward_object = cAdultSp.gameObject;
			RareSp.spriteName = this.RareImgPath (rare_id);
			cAdultSp.enabled = true;
			RareSp.enabled = true;
			adultTxt.enabled = true;
			adultTxt.text = text;
			break;
		case ItemType.Kind.Bag:
		case ItemType.Kind.GoldBall:
		case ItemType.Kind.Medal:
		case ItemType.Kind.Item:
			reward_object = itemSp.gameObject;
			itemSp.enabled = true;
			itemTxt.enabled = true;
			itemTxt.text = text;
			break;
		// An unknown reward kind shows no reward image, but smoke and the ball sprite are still
		// set up so startPlay works.
		default: reward_object = null; break;
		}

		if (reward_object != null)
			reward.SetImageToItemSize (reward_object, RewardView.ImageType.Enable, "l");

        resultGobj.SetActive(false);

        smokeSp = spriteView("smoke");
        // Raising the depth by count gives each result's smoke its own draw depth; in NGUI a
        // larger depth draws on top.
        smokeSp.depth += count;
        smokeSp.enabled = false;

        obj = resultGobj.transform.Find("smoke").gameObject;
        smokeAni = obj.GetComponent<UISpriteAnimation>();
        smokeAni.enabled = false;
        obj = this.gameObject.transform.Find("tamaResult").gameObject;
        resultTama = obj.GetComponent<UISprite>();
        // For example, prize_rank 3 selects sprite garapon_ball3; the ball stays hidden until
        // tamaView(true).
        resultTama.spriteName = "garapon_ball" + prize_rank;
        resultTama.enabled = false;


    }
    UISprite spriteView(string spn)
    {
        GameObject obj = resultGobj.transform.Find(spn).gameObject;
        UISprite Sp = obj.GetComponent<UISprite>();
        return Sp;
    }
    string RareImgPath(int i)
    {
        switch ((Rare)i)
        {
            case Rare.SP:   return "rare_sp_jp";
            case Rare.SSR:   return "rare_ssr_jp";
            case Rare.SR:   return "rare_sr_jp";
            case Rare.R:    return "rare_r_jp";
            case Rare.N:    return "rare_n_jp";
            default:        return "rare_n_jp";
        }
    }
    string ItemImgPath(int i)
    {
        switch ((Item)i)
        {
            case Item.GOLD: return "gball_l";
            case Item.GOLD2: return "gball_l";
            case Item.MEDAL: return "medal_l";
            default: return "";
        }
    }

    public void tamaView(bool re)
    {
        resultTama.enabled = re;
    }

    public void startPlay()
    {
        smokeSp.enabled = true;
        smokeAni.enabled = true;
        resultTama.enabled = false;
        resultGobj.SetActive(true);
    }

    /// <summary>
    /// Despite the name, this returns true while the smoke is still playing. The first call that
    /// finds it stopped hides the smoke, so callers loop until it returns false.
    /// </summary>
    public bool resultEnd()
    {
        bool end = smokeAni.isPlaying;
        if (!end)
        {
            smokeSp.enabled = false;
            smokeAni.enabled = false;
        }
        return end;
    }
}
