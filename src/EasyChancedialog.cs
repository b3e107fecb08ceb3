/*
 * Runs the gacha screen's result panels, currency checks and gold purchase dialogs.
 * GachaResultPanel hides every part under its "result" object in init, turns on only the sprite
 * and label for the reward kind, and keeps the result hidden until startPlay shows it behind a
 * smoke animation that resultEnd polls. GachaStatusFactory picks a GachaStatus subclass by the
 * gacha's currency, and that subclass decides affordability, prefab paths and voice.
 * GoldBuyConfirm reads a payment_coin record in Display and registers purchase callbacks. On the
 * buy button it checks the master server, starts the store purchase, sends the receipt to the
 * server with retries and stores the returned coin totals, while the smaller dialogs show results,
 * a time-over notice or forward a card fly-out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaResultPanel : MonoBehaviour
{
	/// <summary>
	/// Raises the smoke sprite's depth in init.
	/// </summary>
	public int count;
	public int prize_rank;
	public int prize_kind;
	public int prize_id;
	public int rare_id;
	public string text;
	public int level;
	public int before_level;
	public bool firstGet;

	/// <summary>
	/// N to SSR take the values 1 to 4 and SP is 9; RareImgPath sends any other value to the N
	/// image.
	/// </summary>
	private enum Rare
	{
		N = 1,
		R,
		SR,
		SSR,
		SP = 9,
	}

	/// <summary>
	/// Card sprite on the cardResult child of this panel, which is a sibling of result and not
	/// under it.
	/// </summary>
	UISprite resultCard;
	GameObject resultGobj;
	UISprite smokeSp;
	UISpriteAnimation smokeAni;
	public float changeTime = 2f;
	//					    0		  1		   2		3		 4
	//					    null	 n		    r		     sr 	   ssr
	string[] card_grade = {"card_n","card_n","card_r","card_sr","card_ur"};

	void Start ()
	{
		// init repeats this lookup, so init does not depend on Start having run first.
		resultGobj = transform.gameObject.transform.Find("result").gameObject;
	}

	public void init( int c, int rank,int kind,int pid,int rid,int lv, int before_lv, string txt, bool firstGetFlg = false)
	{
		count		= c;
		prize_rank	= rank;
		prize_kind	= kind;
		prize_id	= pid;
		rare_id		= rid;
		text		= txt;
		level       = lv;
		before_level = before_lv;
		firstGet    = firstGetFlg;

		resultGobj = transform.gameObject.transform.Find("result").gameObject;
		
		// spriteView looks names up under result, so resultGobj must be assigned before these
		// calls.
		UISprite card = spriteView("card");
		UISprite item = spriteView("item");
		UISprite adult = spriteView("adult");
		UISprite rare = spriteView("rare");
		
		// Every optional sprite, label and badge starts hidden; the switch below turns on only the
		// ones for the reward kind.
		card.enabled = false;
		item.enabled = false;
		adult.enabled = false;
		rare.enabled = false;
		
		var gobj		= resultGobj.transform.Find("LabelCard").gameObject;
		var Label_Card	= gobj.GetComponent<UILabel>();
		Label_Card.enabled	= false;
		
		gobj			= resultGobj.transform.Find("LabelItem").gameObject;
		var Label_Item	= gobj.GetComponent<UILabel>();
		Label_Item.enabled	= false;
		
		gobj			= resultGobj.transform.Find("LabelAdult").gameObject;
		var Label_Adult	= gobj.GetComponent<UILabel>();
		Label_Adult.enabled	= false;

        var luco_level = resultGobj.transform.Find("lv").gameObject;
        luco_level.SetActive(false);

        var before_lv_gobj	= resultGobj.transform.Find("before_lv").gameObject;
		before_lv_gobj.SetActive(false);

        var firstGetGobj = resultGobj.transform.FindChild("firstGet").gameObject;
        firstGetGobj.SetActive(false);

		GameObject cardObj;
		// RewardView is built from prize_id and prize_kind; its rewardKind picks the branch, and
		// after the switch it sizes the chosen image.
		RewardView r = new RewardView(prize_id, prize_kind, 1);
		switch(r.rewardKind)
		{
		case ItemType.Kind.Cosplay:
			cardObj	= card.gameObject;
			rare.spriteName		= RareImgPath(rare_id);
			card.enabled		= true;
			rare.enabled		= true;
			Label_Card.enabled	= true;
			Label_Card.text = text;
			// A first-get reward shows the firstGet badge and keeps before_lv hidden.
			if(firstGet == true) {
				before_lv_gobj.SetActive(false);
				firstGetGobj.SetActive(true);
			}
			// Only a gain of two or more levels changes the box. For example, going from level 1
			// to 13 gives level_plus 12, so amount_1 shows score_num_2 and amount_10 shows
			// score_num_1. A gain of 5 sets amount_10 to an empty sprite name.
			if(level - before_level > 1)
            {
                //召喚で親密度アップした時は、bgとprizeCountの画像を変更
                int level_plus = level - before_level;
                UISprite bg = resultGobj.transform.Find("bg").GetComponent<UISprite>();
                bg.spriteName = "costumebox3";
                GameObject prizeCountWrap = resultGobj.transform.Find ("prizeCount").gameObject;
                UISprite a_1 =  prizeCountWrap.transform.Find("amount_1").GetComponent<UISprite>();
                UISprite a_10 =  prizeCountWrap.transform.Find("amount_10").GetComponent<UISprite>();
                a_1.spriteName = string.Format("score_num_{0}",level_plus % 10);
                if (Mathf.FloorToInt((float)(level_plus / 10 )) > 0) {
                  a_10.spriteName = string.Format("score_num_{0}",Mathf.FloorToInt((float)(level_plus / 10 )));
                } else {
                  a_10.spriteName = string.Empty;
                }
                prizeCountWrap.SetActive(true);
            }
            break;
		case ItemType.Kind.Adult:
			cardObj	= adult.gameObject;
			rare.spriteName		= RareImgPath(rare_id);
			adult.enabled	= true;
			rare.enabled		= true;
			Label_Adult.enabled	= true;
			Label_Adult.text = text;
			break;
		case ItemType.Kind.Bag:
		case ItemType.Kind.GoldBall:
		case ItemType.Kind.Medal:
		case ItemType.Kind.Item:
			cardObj	= item.gameObject;
			item.enabled		= true;
			Label_Item.enabled	= true;
			Label_Item.text = text;
			break;
		// Any other kind returns here with every part hidden and before smokeSp, smokeAni and
		// resultCard are assigned, which startPlay, cardView and resultEnd use.
		default:
			return;
		}
		// Sizes whichever sprite the branch chose, using the "l" size.
		r.SetImageToItemSize(cardObj, RewardView.ImageType.Enable, "l");

		// The result stays inactive until startPlay activates it.
		resultGobj.SetActive(false);
		
		smokeSp = spriteView("smoke");
		// The smoke's depth goes up by count. A panel with count 3 draws its smoke 3 above the
		// depth set in the prefab.
		smokeSp.depth += count;
		smokeSp.enabled = false;
		gobj = resultGobj.transform.Find("smoke").gameObject;
		smokeAni = gobj.GetComponent<UISpriteAnimation>();
		smokeAni.enabled = false;
		
		// cardResult is found on the panel itself, so cardView can show it whatever state result
		// is in.
		var cardResult	= transform.gameObject.transform.FindChild("cardResult").gameObject;
		resultCard	= cardResult.GetComponent<UISprite>();
		// rare_id indexes card_grade, and values above 4 (such as SP) use the highest grade. Both 0
		// and 1 map to card_n.
		resultCard.spriteName = card_grade[Mathf.Clamp(rare_id, 0, card_grade.Length - 1)];
		resultCard.enabled = false;
	}

	UISprite spriteView(string spn)
	{
		var gobj = resultGobj.transform.Find(spn).gameObject;
		var sprite = gobj.GetComponent<UISprite>();
		return sprite;
	}

	/// <summary>
	/// Casts the raw id to Rare. 1 and any unlisted value, such as 0 or 5, give the N image.
	/// </summary>
	string RareImgPath(int i)
	{
		switch((Rare)i)
		{
		case Rare.SP:
			return "rare_sp_jp";
		case Rare.SSR:
			return "rare_ssr_jp";
		case Rare.SR:
			return "rare_sr_jp";
		case Rare.R:
			return "rare_r_jp";
		default:
			return "rare_n_jp";
		}
	}

	/// <summary>
	/// Only toggles the card sprite. init must have assigned resultCard first.
	/// </summary>
	public void cardView(bool re)
	{
		resultCard.enabled = re;
	}

	/// <summary>
	/// Enables the smoke and its animation, hides the card and activates the result in one step, so
	/// the reward appears under the smoke.
	/// </summary>
	public void startPlay ()
	{
		smokeSp.enabled = true;
		smokeAni.enabled = true;
		resultCard.enabled = false;
		resultGobj.SetActive(true);
	}

	/// <summary>
	/// Returns true while the smoke animation is still playing, so callers poll it. Once it stops,
	/// the smoke sprite and animation are switched off and false is returned.
	/// </summary>
	public bool resultEnd ()
	{
		var r = smokeAni.isPlaying;
		if (!r) {
			smokeSp.enabled = false;
			smokeAni.enabled = false;
		}
		return r;
	}
}

// ガチャボタンの色状態クラスを生成するファクトリ
public class GachaStatusFactory
{
    // ガチャ通貨の種類によってクラスを生み分けて、状態判定の処理をファクトリに
    public static GachaStatus Make(GachaMaster gachaMaster, int num)
    {
        // Medal, Coin, BargainSilver and BargainGold each get their own class. Any other type
        // falls through to null, so callers must check the result.
        switch (gachaMaster.GetEnumGachaType())
        {
            case GachaMaster.GachaType.Medal:
                return new GachaStatusMedal(gachaMaster, num);
            case GachaMaster.GachaType.Coin:
                return new GachaStatusCoin(gachaMaster, num);
            case GachaMaster.GachaType.BargainSilver:
                return new GachaStatusBargainSilver(gachaMaster, num);
            case GachaMaster.GachaType.BargainGold:
                return new GachaStatusBargainGold(gachaMaster, num);
        }
        return null;
    }

    // 基本クラス
    public abstract class GachaStatus
    {
        protected GachaMaster gachaMaster;
        /// <summary>
        /// Number of draws in one request. It multiplies the price and picks single-draw or
        /// many-draw dialogs.
        /// </summary>
        protected int num;

        public GachaStatus(GachaMaster gachaMaster_, int num_)
        {
            gachaMaster = gachaMaster_;
            num = num_;
        }

        // 試行可能判定
        public bool isGachaExec()
        {
            // A disabled gacha fails before the user's amount is read.
            if (!gachaMaster.isEnable())
            {
                return false;
            }

            // For example, price 300 with num 10 needs an amount of at least 3000; an equal amount
            // passes.
            int price = gachaMaster.price * num;

            return (GetUserAmount() >= price);
        }

        // ユーザの対象購入アイテム所有数
        public abstract int GetUserAmount();

        // ガチャ確認プレハブパス
        public abstract string GetDialogPrefabPath();

        // ガチャ不足プレハブパス
        public abstract string GetShortagePrefabPath();

        // ガチャを押した時の音声
        public abstract string GetVoice();    
    }

    // メダル
    public class GachaStatusMedal : GachaStatus
    {
        public GachaStatusMedal(GachaMaster gachaMaster_, int num_) : base(gachaMaster_, num_)
        {}

        // ユーザの対象購入アイテム所有数
        public override int GetUserAmount()
        {
            return GameData.userData.GetInt(Api.Key.Medal);
        }

        // ガチャ確認プレハブパス
        public override string GetDialogPrefabPath()
        {
            // num above 1 picks the many-draw confirm prefab; 1 or less picks the single one.
            if (num > 1)
            {
                return "Gacha/GachaManyNormalConfirm";
            }
            else
            {
                return "Gacha/GachaNormalConfirm";
            }
        }

        // ガチャ不足プレハブパス
        public override string GetShortagePrefabPath()
        {
            return "Medal/MedalShortage";
        }
     
        // ガチャを押した時の音声
        public override string GetVoice()
        {
            return AudioUtil.GetRandomAudioName(AudioUtil.Words.NormalGacha);
        }
    }

    // プレミアムガチャ
    public class GachaStatusCoin : GachaStatus
    {
        public GachaStatusCoin(GachaMaster gachaMaster_, int num_) : base(gachaMaster_, num_)
        {}
        
        // ユーザの対象購入アイテム所有数
        public override int GetUserAmount()
        {
            return GameData.userData.GetInt(Api.Key.CoinSum);
        }

        // ガチャ確認プレハブパス
        public override string GetDialogPrefabPath()
        {
            if (num > 1)
            {
                return "Gacha/GachaManyPremiumConfirm";
            }
            else
            {
                return "Gacha/GachaPremiumConfirm";
            }
        }

        // ガチャ不足プレハブパス
        public override string GetShortagePrefabPath()
        {
            return "Gold/GoldShortage";
        }
     
        // ガチャを押した時の音声
        public override string GetVoice()
        {
            return AudioUtil.GetRandomAudioName(AudioUtil.Words.PremiumGacha);
        }
    }

    // シルバー福袋ガチャ
    public class GachaStatusBargainSilver : GachaStatus
    {
        public GachaStatusBargainSilver(GachaMaster gachaMaster_, int num_) : base(gachaMaster_, num_)
        {}
        
        // ユーザの対象購入アイテム所有数
        public override int GetUserAmount()
        {
            // Silver and gold bargain gachas both count the same BargainPoint value.
            return GameData.userData.GetInt(Api.Key.BargainPoint);
        }

        // ガチャ確認プレハブパス
        public override string GetDialogPrefabPath()
        {
            // This class returns the same BargainConfirm prefab for confirm and for shortage.
            return "Bargain/BargainConfirm";
        }

        // ガチャ不足プレハブパス
        public override string GetShortagePrefabPath()
        {
            return "Bargain/BargainConfirm";
        }

        // ガチャを押した時の音声
        public override string GetVoice()
        {
            // Returns an empty name, so the bargain gachas give no voice name.
            return string.Empty;
        }
    }

    // ゴールド福袋ガチャ
    public class GachaStatusBargainGold : GachaStatus
    {
        public GachaStatusBargainGold(GachaMaster gachaMaster_, int num_) : base(gachaMaster_, num_)
        {}
        
        // ユーザの対象購入アイテム所有数
        public override int GetUserAmount()
        {
            // Shares BargainPoint with the silver bargain class, so both check one balance.
            return GameData.userData.GetInt(Api.Key.BargainPoint);
        }

        // ガチャ確認プレハブパス
        public override string GetDialogPrefabPath()
        {
            return "Bargain/BargainConfirm";
        }

        // ガチャ不足プレハブパス
        public override string GetShortagePrefabPath()
        {
            return "Bargain/BargainConfirm";
        }

        // ガチャを押した時の音声
        public override string GetVoice()
        {
            return string.Empty;
        }
    }
}

/// <summary>
/// Notice that the stock is being replaced; its single button closes it.
/// </summary>
public class GachaTimeOver : DialogBase
{
    /// <summary>
    /// Optional callback, run on close before the sound and before the dialog is removed.
    /// </summary>
    public GachaRefresh gachaRefresh;
    public void Draw()
    {
        var btn = transform.FindChild("btn1").gameObject;
        // The button goes to the overridden Close, so the refresh callback runs on that path.
        UIEventListener.Get(btn).onClick = Close;

        var text1 =  transform.FindChild("Label1").GetComponent<UILabel>();
        var text2 =  transform.FindChild("Label2").GetComponent<UILabel>();

        text1.text = L10n.Get("ただいま商品を入れかえています。");
        text2.text = L10n.Get("この画面を閉じると、こうしんされるよ！");
    }
    public override void Close(GameObject go)
    {
        if (gachaRefresh != null) {
          gachaRefresh ();
        }
        AudioPlayer.PlaySingleSE ("Select");
        base.Close (this.gameObject);
    }
}

public class GachaToyBoxJump : MonoBehaviour
{
    public void ParentCardFlyOut()
    {
        // Walks from this object up to its grandparent and calls CardFlyOut on the GachaAni there.
        // The two-level nesting must be kept, or GetComponent finds nothing.
        var parent_ = gameObject.transform.parent.gameObject;
        var parent__ = parent_.transform.parent.gameObject;
        var gachaAni = parent__.GetComponent<GachaAni>();
        gachaAni.CardFlyOut();
    }
}

public class GachaToyBoxJump2 : MonoBehaviour
{
    public void ParentCardFlyOut()
    {
        // Same two-level walk as GachaToyBoxJump, but it targets Modal.ModalGachaAni.
        var parent_ = gameObject.transform.parent.gameObject;
        var parent__ = parent_.transform.parent.gameObject;
        var gachaAni = parent__.GetComponent<Modal.ModalGachaAni>();
        gachaAni.CardFlyOut();
    }
}

public class GoldBuyComplete : DialogBase
{
    protected override void Start()
    {
        var btn = transform.FindChild("button1").gameObject;
        UIEventListener.Get(btn).onClick = Close;
    }
    
    public void Display(int buyCount)
    {
        // Shows CoinSum as currently stored, so Display must run after the new totals are saved.
        int currentGeneratedCrystalAmount = GameData.userData.GetInt(Api.Key.CoinSum);
        transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = currentGeneratedCrystalAmount.ToString();

        transform.Find("string1").GetComponent<UILabel>().text = L10n.Format("きんのたま [ffd800]{0}[-]こを購入しました！", buyCount);
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");

        // Refreshes the status bar and the gacha dialog so they show the new total too.
        PartsUserStatusTop.RefreshUserStatus();
        GachaDialog.RefreshGacha();
    }
    
    public override void Close(GameObject go)
    {
        AudioPlayer.PlaySingleSE("Select");
        base.Close(go);
    }
}

public class GoldBuyConfirm : DialogBase
{
    /// <summary>
    /// Static, so it blocks the buy and cancel buttons on every GoldBuyConfirm at once. Only
    /// OnDestroy resets it.
    /// </summary>
    private static bool pushTrigger = false; // 2回押し防止

    /// <summary>
    /// Must be set before Display, which looks up the record with this id.
    /// </summary>
    public int recordId; // payment_coin DBのレコードID
    public bool isMutated; // ミューテーションモードからかどうか

    private string productId = string.Empty; // payment_coinのproduct_id : 課金の商品ID
    private int coinNum; // 課金してもらえるゴールドの個数
    /// <summary>
    /// background and storeTransactionBack are set together by OpenTransactionBackDialog and
    /// cleared together by CloseTransactionBackDialog. When both are non-null, the blocker is open.
    /// </summary>
    private GameObject background = null;
    private StoreTransactionBack storeTransactionBack = null;
    private MenuController menuController = null;
    private SessionSceneController sessionController = null;

    // 表示
    public void Display()
    {
        // ゴールドを購入する金額が変わるシーンに対応する修正 start
        // ゴールド交換シーン内部にいることの判定は下記クラスの存在で判定
        if (this.menuController == null)
        {
            // Looked up only while the field is null. If found, the controller's user info is
            // refreshed after a purchase.
            GameObject gameObject = GameObject.Find("MenuController");
            if (gameObject != null)
            {
                this.menuController = gameObject.GetComponent<MenuController>();
            }
        }

        // セッションシーン内部にいることの判定は下記クラスの存在で判定
        if (this.sessionController == null)
        {
            GameObject gameObject = GameObject.Find("SessionSceneController");
            if (gameObject != null)
            {
                this.sessionController = gameObject.GetComponent<SessionSceneController>();
            }
        }
        // ゴールドを購入する金額が変わるシーンに対応する修正 end

        PaymentCoin entity = (PaymentCoin)GameData.masterData.GetList("payment_coin").Find(o => ((PaymentCoin)o).id == this.recordId);

        // entity is the payment_coin record whose id equals recordId. productId is what the store
        // is asked to buy, and coinNum is shown and used by the debug purchase.
        this.productId = entity.product_id;

        // 課金してもらえるゴールドの個数
        coinNum = entity.coin_num;

        UILabel label1 = transform.FindChild("string1_1").GetComponent<UILabel>();
        UILabel label2 = transform.FindChild("string1_4").GetComponent<UILabel>();

        // きんの交換
        label1.text = L10n.Format("きんのたま [ffd800]{0}[-]こを購入しますか？", coinNum);

        // 購入ボタン後の処理メッセージ
        label2.text = L10n.Get("決済画面に移動します");

        // おまけ設定
        if (GameData.userData.additionalStore.ContainsKey("isCoinAddition") && bool.Parse(GameData.userData.additionalStore["isCoinAddition"].ToString()))
        {
            // The bonus applies only when isCoinAddition parses as true. Each entry whose
            // payment_coin_id equals recordId moves both labels up by 80 and shows the two bonus
            // messages.
            List<object> amounts = (List<object>)GameData.userData.additionalStore["CoinAdditionAmount"];

            foreach (Dictionary<string, object> amount in amounts)
            {
                if (int.Parse(amount["payment_coin_id"].ToString()) == this.recordId)
                {
                    label1.transform.localPosition = label1.transform.localPosition + new Vector3(0, 80, 0);
                    label2.transform.localPosition = label2.transform.localPosition + new Vector3(0, 80, 0);

                    UILabel helpMessage1 = transform.FindChild("string1_5").GetComponent<UILabel>();
                    UILabel helpMessage2 = transform.FindChild("string1_8").GetComponent<UILabel>();

                    helpMessage1.text = L10n.Format("+今回はオマケ {0}こ付！", amount["amount"].ToString());
                    helpMessage2.text = L10n.Get("※おまけは、じゅしん箱から受け取れます。\n※おまけは「無償」に分類されます。");

                    helpMessage1.gameObject.SetActive(true);
                    helpMessage2.gameObject.SetActive(true);
                }
            }
        }

        // 今きんのたま何個もってるか
        int currentGeneratedCrystalAmount = GameData.userData.GetInt(Api.Key.CoinSum);
        transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = currentGeneratedCrystalAmount.ToString();
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");

        // 開発時のみ
        if (Debug.isDebugBuild)
        {
            // The debug buy button is wired and shown only in debug builds.
            GameObject gameObject = transform.FindChild("buttonDebug").gameObject;
            UIEventListener.Get(gameObject).onClick = OnClickDebugBuy;
            gameObject.SetActive(true);
        }

        // コールバック設定する
        PurchaseController.SetCallback(CallbackPurchaseSucceed, CallbackPurchaseFailed);
        // Resume is called only after the success and failure callbacks are registered. OnDestroy
        // clears them again.
        PurchaseController.Resume();
    }

    private GameObject GetModalParent()
    {
        if(this.isMutated)
        {
            // In mutated mode, dialogs open under the mutate modal object; otherwise they open
            // under PanelMenu.
            return GameObject.Find("mutateModeModalName");
        }
        else
        {
            return GameObject.Find("PanelMenu");
        }
    }

    // オーバーライド
    public override void Close(GameObject go)
    {
        base.Close(go);
    }

    // キャンセルボタン
    public void OnClickButton1()
    {
        // While a purchase runs, cancel does nothing.
        if (pushTrigger)
        {
            return;
        }

        AudioPlayer.PlaySingleSE("Cancel");
        Close(this.gameObject);
    }
     
    // 購入ボタン
    public void OnClickButton2()
    {
        if (pushTrigger)
        {
            return;
        }

        // If the store cannot make purchases, the tap is ignored and pushTrigger stays false.
        if (!PurchaseController.CanMakePurchase())
        {
            return;
        }

        // Set before the coroutine starts, so later taps are ignored until this dialog is
        // destroyed.
        pushTrigger = true;

        AudioPlayer.PlaySingleSE("Select");

        // Started by name, so ItemBuyStart must keep this exact name.
        StartCoroutine("ItemBuyStart");
    }

    // 閉じたときトリガをオフにして、2回押し対策を解除する
    private void OnDestroy()
    {
        // 次回の課金が行えるように必ず callback を削除する
        PurchaseController.ClearCallback();
        // Clearing the static flag here lets the next GoldBuyConfirm accept taps.
        pushTrigger = false;
    }

    // 購入成功時のコールバック
    private void CallbackPurchaseSucceed(string receipt)
    {
        // An empty receipt is ignored, and the dialog and blocker stay as they are.
        if (string.IsNullOrEmpty(receipt))
        {
            return;
        }

        Dictionary<string, string> form = new Dictionary<string, string>();

        // receipt_hash is the hex MD5 of the receipt with a fixed suffix appended. The form
        // carries both the raw receipt and this hash.
        string appendReceipt = string.Format("{0}.RECEIPT_HASH_SALT_PLACEHOLDER", receipt);

        form["receipt_data"] = receipt;
        form["receipt_hash"] = Util.BytesToHexString(Util.CalculateMD5(appendReceipt));

        StartCoroutine(ItemBuy(form));
    }

    // 購入失敗時のコールバック
    private void CallbackPurchaseFailed(string message)
    {
        string modalName = "Common";

        // A message that parses to 9004 switches to the CommonSupport modal; every other value
        // uses Common.
        if (message.ToInt() == 9004)
        {
            modalName = "CommonSupport";
        }

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("status", message); // HTTPのステータスコードぽいのを送る
        form.Add("product_id", this.productId);
        // The failure is reported without waiting for a reply. Then the result dialog opens, the
        // blocker closes and this dialog closes.
        RequestController.SendOnly(Api.RequestApi.ReceiptFailed, form);

        OpenPurchaseResultDialog(UtilLanguage.GetTextPurchaseFailed(message), modalName);
        CloseTransactionBackDialog();
        base.Close(this.gameObject);
    }

    // 購入開始前の通信処理
    private IEnumerator ItemBuyStart()
    {
        // The master server is checked before any store purchase. On error the Menu scene is
        // loaded and the store purchase never starts.
        RequestController request = RequestController.Create(Api.RequestApi.MasterServer);
        request.errorDialogParent = this.gameObject;
        yield return StartCoroutine(request.SendRequest());
        if (request.error)
        {
            SceneLoader.LoadLevel("Menu", false);
            yield break;
        }

        OpenTransactionBackDialog();

        // One frame passes after the blocker opens, then the store purchase starts with productId.
        yield return null;

        PurchaseController.Excecution(this.productId);
    }

    // FailedCodeの説明
    private string GetApiFailedCodeMessage(Api.FailedCode code)
    {
        switch (code)
        {
            case Api.FailedCode.ReceiptItemBuyValidationFailed:
                return "Receipt Check Failed.";
            case Api.FailedCode.ReceiptItemBuyNotFound:
                return "Receipt Hash Not Found.";
            case Api.FailedCode.ReceiptItemBuyRepugnant:
                return "Receipt Hash Missmatch.";
            default:
                return "Receipt Other Error.";
        }
    }

    // ゴールド購入
    private IEnumerator ItemBuy(Dictionary<string, string> form)
    {
        // Opens the blocker again; the guard in OpenTransactionBackDialog makes this do nothing if
        // it is still open.
        OpenTransactionBackDialog();

        RequestController request = null;
        bool isReceiptCheckError = false;
        bool isConnectionError = false;

        WaitForSeconds wait = new WaitForSeconds(1);
        // Up to three attempts, one second apart. For example, two connection failures and then a
        // success use all three attempts with two waits; a third failure sets isConnectionError.
        for (int i = 0; i < 3; ++i)
        {
            request = RequestController.Create(Api.RequestApi.ItemBuy, form);
            yield return StartCoroutine(request.SendRequest());

            if (request.error == false)
            {
                break;
            }

            if (request.errorType == RequestError.Type.ApiFailed)
            {
                // An API failure other than ReceiptItemBuyServerError counts as a rejected receipt
                // and ends the loop at once with no retry. A server error is retried like a
                // connection failure.
                if (request.apiFailedCode != Api.FailedCode.ReceiptItemBuyServerError)
                {
                    isReceiptCheckError = true;
                    break;
                }
            }

            if (i == 2)
            {
                isConnectionError = true;
            }
            else
            {
                yield return wait;
            }
        }

        if (isReceiptCheckError || isConnectionError)
        {
            // Only a rejected receipt calls OnFailedGrant. After three connection failures,
            // neither OnFailedGrant nor OnSucceedGrant is called here.
            if (isReceiptCheckError)
            {
                //　持ち越しの処理をする
                PurchaseController.OnFailedGrant();
            }

            // request holds the last attempt, so its apiFailedCode is the one shown.
            OpenPurchaseResultDialog(UtilLanguage.GetTextPurchaseRequestFailed(request.apiFailedCode.ToString()));
            CloseTransactionBackDialog();
            base.Close(this.gameObject);
            yield break;
        }

        //　持ち越しの処理をする
        PurchaseController.OnSucceedGrant();

        // InquiryPermit is saved as 1 first and replaced below when the server sends a different
        // value.
        GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, "1");

        Dictionary<string, object> apiResult = request.apiResult;
        // The server's coin totals replace the local ones, so later reads of CoinSum show the new
        // balance.
        GameData.userData.Set(Api.Key.CoinPurchase, apiResult[Api.Key.CoinPurchase]);
        GameData.userData.Set(Api.Key.CoinGive, apiResult[Api.Key.CoinGive]);
        GameData.userData.Set(Api.Key.CoinSum, apiResult[Api.Key.CoinSum]);

        // 要問い合わせIDを参照するかどうか
        if (apiResult.ContainsKey(Api.Key.InquiryPermit))
        {
            string inquiryPermit = apiResult[Api.Key.InquiryPermit].ToString();
            if (inquiryPermit != GamePlayerPrefs.Get(GamePlayerPrefs.InquiryPermit))
            {
                GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, inquiryPermit);
            }
        }

        //ゴールドを購入する金額が変わるシーンに対応する修正 start
        //購入情報を更新
        if (this.menuController != null)
        {
            this.menuController.UserInfoUpdate();
            if (this.menuController.isCoinAddition)
            {
                // PreUpdate is awaited only when the menu shows a coin bonus, and it runs before
                // the success alert.
                yield return StartCoroutine(this.menuController.PreUpdate());
            }
        }

        if (this.sessionController != null)
        {
            this.sessionController.UserInfoUpdate();
        }
        //ゴールドを購入する金額が変わるシーンに対応する修正 end

        Dictionary<string, string> viewMessage = UtilLanguage.GetTextPurchaseSucceed();
        // Success is shown as a native alert, not as a dialog under GetModalParent.
        Binding.AlertView(viewMessage["title"], viewMessage["body"]);

        CloseTransactionBackDialog();

        //完了を表示
        base.Close(this.gameObject);
    }

    private void SetDialogLayer(GameObject dialog)
    {
        // A null dialog is left alone, and outside mutated mode dialogs keep the layer they opened
        // with.
        if (dialog == null)
        {
            return;
        }

        if (!isMutated)
        {
            return;
        }

        // In mutated mode the whole dialog tree moves to the NGUIPanel layer.
        Util.ChangeLayersRecursively(dialog.transform, "NGUIPanel");
    }
    // [Debug] ゴールド購入
    private void OnClickDebugBuy(GameObject go)
    {
        // Also checked here, so the debug purchase cannot run outside debug builds even if the
        // handler is wired.
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Dictionary<string, object> dataObject = new Dictionary<string, object>();
        Dictionary<string, object> dataObjectSub = new Dictionary<string, object>();

        dataObjectSub["coin"] = coinNum;
        dataObject.Add("ptn", "add_coin_give_plus_500");
        dataObject.Add("params", dataObjectSub);

        // Started by name with the payload as its argument, so DebugUpdate must keep this name.
        StartCoroutine("DebugUpdate", dataObject);
    }

    // [Debug] デバックアップデート
    private IEnumerator DebugUpdate(Dictionary<string, object> dataObject)
    {
        if (!Debug.isDebugBuild)
        {
            yield break;
        }

        RequestController request = RequestController.Create(Api.RequestApi.DebugUpdate, dataObject);
        request.errorDialogParent = this.gameObject;
        request.openErrorDialogApi = false;
        yield return StartCoroutine(request.SendRequest());
        // This request has automatic error dialogs turned off, so the error dialog is opened here
        // and the coroutine stops.
        if (request.error)
        {
            request.OpenErrorDailog();
            yield break;
        }

        Dictionary<string, object> apiResult = request.apiResult;
        GameData.userData.Set(Api.Key.CoinPurchase, apiResult[Api.Key.CoinPurchase]);
        GameData.userData.Set(Api.Key.CoinGive, apiResult[Api.Key.CoinGive]);
        GameData.userData.Set(Api.Key.CoinSum, apiResult[Api.Key.CoinSum]);

        //次フレームで行わないと画面更新がうまくいかない
        yield return null;

        //購入情報を更新
        //ゴールドを商品取引所以外から購入した場合もプレビューで反映されるように修正
        if (this.menuController != null)
        {
            this.menuController.UserInfoUpdate();
            if (this.menuController.isCoinAddition)
            {
                yield return StartCoroutine(this.menuController.PreUpdate());
            }
        }

        if (this.sessionController != null)
        {
            this.sessionController.UserInfoUpdate();
        }

        // 完了を表示
        GameObject newParent = GetModalParent();
        if (newParent == null)
        {
            // When no modal parent is found, LoginPanel is used, the same fallback as for the
            // blocker.
            newParent = GameObject.Find("LoginPanel");
        }

        GameObject gold_buy_popup = DialogController.Open(newParent, "Gold/GoldBuyComplete", false);
        SetDialogLayer(gold_buy_popup);
        // One frame passes before DialogChild is looked up on the newly opened dialog.
        yield return null;

        GoldBuyComplete panelScript = gold_buy_popup.transform.Find("DialogChild").GetComponent<GoldBuyComplete>();
        panelScript.Display(this.coinNum);
        base.Close(this.gameObject);
    }

    // 購入結果ダイアログを開く
    private void OpenPurchaseResultDialog(string resultMessage, string modalName = "Common")
    {
        // GetModalParent can return null here, since this path has no LoginPanel fallback.
        GameObject resultDialog = DialogController.Open(GetModalParent(), modalName, false);
        resultDialog.transform.FindChild(childName).GetComponent<DialogCommon>().Display(resultMessage);

        SetDialogLayer(resultDialog);
    }

    // 購入連打防止ダイアログを開く
    private void OpenTransactionBackDialog()
    {
        // Opening twice is harmless: the call returns while a blocker is already open.
        if (this.background != null && this.storeTransactionBack != null)
        {
            return;
        }

        GameObject newParent = GetModalParent();
        if (newParent == null)
        {
            newParent = GameObject.Find("LoginPanel");
        }

        background = DialogController.Open(newParent, "StoreTransactionBack", false);
        storeTransactionBack = background.transform.FindChild(childName).GetComponent<StoreTransactionBack>();

        SetDialogLayer(background);
    }

    // 購入連打防止ダイアログを閉じる
    private void CloseTransactionBackDialog()
    {
        if (this.background != null && this.storeTransactionBack != null)
        {
            this.storeTransactionBack.Close(this.background);
        }

        // The fields are cleared even when nothing was closed, so the next open creates a fresh
        // blocker.
        this.background = null;
        this.storeTransactionBack = null;
    }
}

public class GoldBuyError : DialogBase
{
    protected override void Awake()
    {
        // The fixed failure message is set in Awake, so it is in place before any caller touches
        // the dialog.
        var text1 =  transform.FindChild("staring1_1").GetComponent<UILabel>();
        text1.text = L10n.Get("購入に失敗しました。\n\n通信環境のよいところで\n再度お試しください。");
    }
    //オーバーライド dlg表示の際の特別処理
    public override void Close (GameObject go)
    {
        // Closing plays the Error sound, not the Select sound the other dialogs use.
        SEPlay("Error");
        base.Close(go);
    }
}
