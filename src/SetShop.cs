/*
 * Shows the starter set shop: a web view of the set's page, the remaining offer time, a buy button
 * and buttons that lead to other shops. Start takes the set data from a MenuController, a
 * SessionSceneController or the StarterSet controller, in that order. It then sets the buy button
 * sprite and the page id, and closes the dialog when no set is active. Buying hides the web view
 * and opens SetBuyConfirm, or a gold shortage dialog if funds are short. Update reopens the web
 * view once the alive dialog count falls back to the value recorded before that child opened, and
 * closes the shop whenever the isStarterSet flag is missing or false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SetShop : DialogBase {
    private MenuController menuController;
    private SessionSceneController sessionSceneController;      //ログイン画面で使われる
    /// <summary>
    /// Updated every frame by Update for the scene controllers, or once a second by
    /// UpdateRemainTime for the StarterSet controller.
    /// </summary>
    private UILabel uiRemaintime;

    private WebViewSettingController webViewController;
    private StarterSetController starterset;
    /// <summary>
    /// Alive dialog count recorded just before a child dialog opens.
    /// </summary>
    private int dialogCnt;
    /// <summary>
    /// True while waiting for the child dialog to close so the web view can be shown again.
    /// </summary>
    private bool checkWebView;
    /// <summary>
    /// Set id used as the page image id. It stays 1 unless Start finds a set.
    /// </summary>
    private int packageDealId = 1;

     protected override void Awake() {
        GameObject result = transform.FindChild("BG/Button").gameObject;
        // The background button closes the dialog through the overridden Close, which plays a
        // voice line.
        UIEventListener.Get(result).onClick = new UIEventListener.VoidDelegate(Close);
    }

    protected override void Start() {
        uiRemaintime = transform.FindChild("Remaintime/Label").gameObject.GetComponent<UILabel>();
        bool starterPackFlag = false;

        GameObject go = GameObject.Find("MenuController");
        if (go != null) {
            menuController = go.gameObject.GetComponent<MenuController>();

            starterPackFlag = menuController.starterSet.isActive;
            transform.Find("Buy").GetComponent<UISprite>().spriteName = menuController.starterSet.buyButtonSpriteName;
            transform.Find("Buy").GetComponent<UIButton>().normalSprite = menuController.starterSet.buyButtonSpriteName;
            packageDealId = menuController.starterSet.id;
        }
        // The session controller is consulted only when the menu controller is absent or its set
        // is inactive.
        if (!starterPackFlag)
        {
            go = GameObject.Find("SessionSceneController");
            if (go != null)
            {
                sessionSceneController = go.gameObject.GetComponent<SessionSceneController>();
                starterPackFlag = sessionSceneController.starterSet.isActive;
                transform.Find("Buy").GetComponent<UISprite>().spriteName = sessionSceneController.starterSet.buyButtonSpriteName;
                transform.Find("Buy").GetComponent<UIButton>().normalSprite = sessionSceneController.starterSet.buyButtonSpriteName;
                packageDealId = sessionSceneController.starterSet.id; 
            }
        }
        starterset = StarterSet.GetStarterSetController();
        // The StarterSet controller is used only when neither scene controller had an active set.
        // Only this path starts the one-second countdown, because Update refreshes the label only
        // for the scene controllers.
        if (!starterPackFlag && starterset.isActive)
        {
            starterPackFlag = true;
            transform.Find("Buy").GetComponent<UISprite>().spriteName = starterset.buyButtonSpriteName;
            transform.Find("Buy").GetComponent<UIButton>().normalSprite = starterset.buyButtonSpriteName;
            packageDealId = starterset.id;
            StartCoroutine("UpdateRemainTime");
        }

        if (!starterPackFlag) {
            base.Close(gameObject);
        }

        GameObject webviewObj = transform.FindChild("BG/WebView").gameObject;
        webViewController = webviewObj.GetComponent<WebViewSettingController>();
        // The page gets the set id as img_id, so id 3 gives package_deal.php?img_id=3.
        webViewController.url = string.Format("package_deal.php?img_id={0}",packageDealId);
        webViewController.Draw();
        OpenWebView();
    }	//Start()
    
    protected override void Update() {
        // Checked every frame, so clearing isStarterSet after a purchase closes the shop. The
        // stored value is parsed from its string form with bool.Parse.
        if (!GameData.userData.additionalStore.ContainsKey("isStarterSet") || !bool.Parse(GameData.userData.additionalStore["isStarterSet"].ToString()))
        {
            base.Close(gameObject);
        }

        if (menuController != null)
        {
            uiRemaintime.text = Util.LastTimestampText(menuController.starterSet.limitTime);
        }
        else if (sessionSceneController != null)
        {
            uiRemaintime.text = Util.LastTimestampText(sessionSceneController.starterSet.limitTime);
        }
        // For example, dialogCnt is 2, the confirm dialog raises the count to 3, and closing it
        // brings it back to 2. At that point the web view reopens once and the wait ends.
        if ( checkWebView && DialogController.AliveDialogCount() == dialogCnt ) {
            OpenWebView();
            checkWebView = false;
        }
    }

    private void OnDestroy() {
    }

    public void OnClickBuy() {
        OpenConfirm();
    }

    /// <summary>
    /// Looks for the menu screen's parent first, then the login screen's. If neither exists, the
    /// shop closes and null is returned.
    /// </summary>
    private GameObject GetModalParent(){
        GameObject modalParent = GameObject.Find("PanelMenu");
        if ( modalParent == null ) modalParent = GameObject.Find("LoginPanel");
        if ( modalParent == null ){
            this.Close( this.gameObject );
        }
        return modalParent;
    }

    public void OnClickGoldButton() {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.GoldBall);
        DialogController.Open(GetModalParent(), "Gold/GoldShop", false);
        // Each shop button opens that shop on the modal parent and then closes this one.
        base.Close(gameObject);
    }

    public void OnClickMedalButton() {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Medal);
        DialogController.Open(GetModalParent(), "Medal/MedalShop", false);
        base.Close(gameObject);
    }

    public void OnClickBagButton() {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Bag);
        DialogController.Open(GetModalParent(), "Bag/BagShop", false);
        base.Close(gameObject);
    }

    private void OpenConfirm() {
        // Recorded before any child opens, so Update can tell when that child has closed.
        dialogCnt = DialogController.AliveDialogCount();
        HideWebView();

        int gold = GameData.userData.GetInt(Api.Key.CoinSum);
        int goldGoods = 0;
        Dictionary<string, object> cosplayIdList = new Dictionary<string, object>();

        if( menuController != null)
        {
            goldGoods = menuController.starterSet.price;
            cosplayIdList = menuController.starterSet.cosplayIdList;
        } else if (sessionSceneController != null)
        {
            goldGoods = sessionSceneController.starterSet.price;
            cosplayIdList = sessionSceneController.starterSet.cosplayIdList;
        }

        // A price of 0 from the scene controllers falls back to the StarterSet controller when it
        // is active.
        if (goldGoods == 0 && starterset.isActive)
        {
            goldGoods = starterset.price;
            cosplayIdList = starterset.cosplayIdList;
        }

        // For example, 500 coins against a price of 300 opens the confirm dialog, while 200 coins
        // opens the gold shortage dialog.
        if (gold >= goldGoods) {
            SEPlay("Select");
            GameObject confirmObj = DialogController.Open(transform.parent.gameObject, "Set/SetBuyConfirm", false);
            SetBuyConfirm setBuyConfirm = confirmObj.transform.Find("DialogChild").GetComponent<SetBuyConfirm>();
            setBuyConfirm.Display();

            bool isCautionCos = false;
            if (cosplayIdList != null && cosplayIdList.Count > 0) {

                // Each entry maps a card id to a level increase. A caution is shown when any owned
                // card's level plus that increase exceeds its cosplay max level, for example level
                // 8 plus 3 against a max of 10.
                foreach (KeyValuePair<string, object> kv in cosplayIdList)
                {
                    //ユーザーの持つカード情報から該当するカードを探してそのカードのIDから衣装情報を探し出す
                    Dictionary<string, object> userCos = GameData.userData.GetListValue(Api.Key.Card, "id", kv.Key.ToString());

                    if (userCos != null)
                    {
                        if (userCos != null)
                        {
                            // Finds the cosplay master entry whose card_id equals the key as an
                            // int.
                            CosplayBase CosBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(d => d["card_id"].ToInt() == kv.Key.ToInt());
                            if (userCos["lv"].ToInt() + kv.Value.ToInt() > CosBase.GetMaxLevel())
                            {
                                isCautionCos = true;
                            }
                        }
                    }
                }
            }

            if (isCautionCos)
            {
                setBuyConfirm.SetCosplayCaution();
            }
            checkWebView = true;

        } else {
            AudioPlayer.PlaySingleSE("Error");
			GameObject goldShortageObj = DialogController.Open(gameObject, "Gold/GoldShortage", false);
			GoldShortage goldShortageCom = goldShortageObj.transform.FindChild(DialogBase.childName).GetComponent<GoldShortage>();
			// Choosing the gold shop from the shortage dialog closes this shop.
			goldShortageCom.clickGoldShop = new DelegateOnClickGoldShop(this.CloseSetShop);
			checkWebView = true;
        }
    }

    public void OpenWebView(){
        if ( webViewController != null ){
            webViewController.OpenView();
        }
    }

    private void HideWebView(){
        if ( webViewController != null ){
            webViewController.HideView();
        }
    }

    public void CloseSetShop(){
        Close(gameObject);
    }

    public override void Close(GameObject go) {
        // Every close through this override plays a close voice line before the base close.
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }
    
    /// <summary>
    /// Refreshes the label once a second from the StarterSet controller and stops when limitTime
    /// goes negative.
    /// </summary>
    IEnumerator UpdateRemainTime()
    {
        if (!starterset.isActive)
        {
            yield break;
        }
        WaitForSeconds wait = new WaitForSeconds(1.0f);
        while (true)
        {
            int limit = starterset.limitTime;

            if (limit < 0)
            {
                break;
            }

            uiRemaintime.text = Util.LastTimestampText(limit);
            yield return wait;
        }
    }

}	//class SetShop
