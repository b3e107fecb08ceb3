/*
 * Bag shop menu that lists the coin_item records whose shop_id is 2000 and sells them for gold
 * balls. Awake loads the records and the starter-set flag. Start lays out the tab buttons and
 * fills each bag button's count and price. A bag button passes its number to OpenConfirm, which
 * opens BagBuyConfirm for an affordable matching item or GoldShortage otherwise. The gold, medal
 * and set buttons swap this shop for another one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagShop : DialogBase
{
    private bool isStarterSet;
    /// <summary>
    /// Holds every coin_item record across all shops; filtering by shop happens where the list is
    /// used.
    /// </summary>
    List<CoinItem> coinItem = new List<CoinItem>();

    public BagShop()
    {
    }

    protected override void Awake()
    {
        List<Dictionary<string, string>> list = GameData.masterData.GetList("coin_item");
        foreach (Dictionary<string, string> record in list)
        {
            coinItem.Add(new CoinItem(record));
        }

        // A missing key means no starter set. A stored value other than true or false makes
        // bool.Parse throw.
        isStarterSet = GameData.userData.additionalStore.ContainsKey("isStarterSet") && bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString());
    }

    protected override void Start()
    {
        // スターターセットが存在しないとき
        if (!isStarterSet)
        {
            // Without the set tab, the remaining three tabs move to evenly spaced x positions of
            // -230, 0 and 230.
            transform.Find("goldButton").transform.localPosition = new Vector3(-230f, 178f, 0f);
            transform.Find("medalButton").transform.localPosition = new Vector3(0f, 178f, 0f);
            transform.Find("bagButton").transform.localPosition = new Vector3(230f, 178f, 0f);
            transform.Find("setButton").gameObject.SetActive(false);
        }

        UILabel label;
        UILabel description;
        UILabel price;
        int shopId = ShopTypeId();
        foreach (CoinItem item in coinItem)
        {
            if (item.shop_id == shopId)
            {
                // The button number is the item id minus the shop base, so item 2003 fills
                // button3. A matching item with no such child throws here.
                label = transform.FindChild("button" + (item.id - shopId).ToString() + "/label").GetComponent<UILabel>();
                description = transform.FindChild("button" + (item.id - shopId).ToString() + "/description").GetComponent<UILabel>();
                price = transform.FindChild("button" + (item.id - shopId).ToString() + "/price").GetComponent<UILabel>();

                label.text = L10n.Format("{0}こ", item.num);
                // Sets a single space rather than empty text.
                description.text = " ";
                price.text = item.coin_price.ToString();
            }
        }

        GameObject closeButton = transform.FindChild("BG/Button").gameObject;
        UIEventListener.Get(closeButton).onClick = this.Close;
    }

    public override void Close(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    // 購入に必要なコインが足りているかチェック
    private bool CheckShortage(int id)
    {
        int haveUserCoin = GameData.userData.GetInt(Api.Key.CoinSum);
        foreach (CoinItem item in coinItem)
        {
            if (item.id == id)
            {
                if (haveUserCoin >= item.coin_price)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void OnClickButton1()
    {
        OpenConfirm(1);
    }
    public void OnClickButton2()
    {
        OpenConfirm(2);
    }
    public void OnClickButton3()
    {
        OpenConfirm(3);
    }
    public void OnClickButton4()
    {
        OpenConfirm(4);
    }
    public void OnClickButton5()
    {
        OpenConfirm(5);
    }

    public void OnClickGoldButton()
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.GoldBall);
        // Falls back to LoginPanel when PanelMenu is not in the scene.
        var panelMenu = GameObject.Find("PanelMenu");
        if (panelMenu == null)
        {
            panelMenu = GameObject.Find("LoginPanel");
        }
        DialogController.Open(panelMenu, "Gold/GoldShop");
        // base.Close bypasses this class's Close override, so the close voice is not played on top
        // of the one just played.
        base.Close(gameObject);
    }

    public void OnClickMedalButton()
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Medal);
        var panelMenu = GameObject.Find("PanelMenu");
        if (panelMenu == null)
        {
            panelMenu = GameObject.Find("LoginPanel");
        }
        DialogController.Open(panelMenu, "Medal/MedalShop");
        base.Close(gameObject);
    }

    public void OnClickSetButton()
    {
        // スターターセット購入の場合
        if (isStarterSet)
        {
            var panelMenu = GameObject.Find("PanelMenu");
            if (panelMenu == null)
            {
                panelMenu = GameObject.Find("LoginPanel");
            }
            DialogController.Open(panelMenu, "Set/SetShop");
            base.Close(gameObject);
        }
    }

    void OpenConfirm(int num)
    {
        int shopId = ShopTypeId();

        // 購入に必要なコインが足りているかチェック
        int haveUserCoin = GameData.userData.GetInt(Api.Key.CoinSum);
        foreach (CoinItem item in coinItem)
        {
            // Matches by id offset only, so num 2 looks for item id 2002.
            if(item.id - shopId == num)
            {
                // A balance of 50 against a price of 100 keeps the loop searching. If no matching
                // item is affordable, the loop ends and the shortage dialog opens.
                if (haveUserCoin >= item.coin_price)
                {
                    SEPlay("Select");
                    GameObject dialog = DialogController.Open(transform.parent.gameObject, "Bag/BagBuyConfirm");
                    BagBuyConfirm panelScript = dialog.transform.Find(DialogBase.childName).GetComponent<BagBuyConfirm>();
                    panelScript.Display(item.coin_price, item.num, item.id);
                    return;
                }
            }
        }
        SEPlay("Error");
        DialogController.Open(gameObject, "Gold/GoldShortage");
    }

    /// <summary>
    /// Base id of this shop. It is used both as the shop_id filter in Start and as the offset
    /// subtracted from item ids to get button numbers.
    /// </summary>
    private int ShopTypeId()
    {
        return 2000;
    }
}
