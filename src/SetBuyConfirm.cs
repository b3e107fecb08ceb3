/*
 * Shows a confirmation dialog for buying a starter set with gold and, once the player confirms,
 * runs the purchase against the server. Display looks up the set's price and name from three
 * sources in turn: a MenuController, then a SessionSceneController, then the StarterSet
 * controller. It uses the first source with a nonzero price and shows the buy button only when the
 * cached coin sum covers that price. OnClickButton2 blocks repeated taps with a static flag and
 * starts ExchangeExe. ExchangeExe refreshes master data, posts the purchase, copies the returned
 * balances and holdings into GameData.userData, refreshes whichever scene controller was found,
 * opens the completion dialog and closes this one. Display must run before the buy button is used,
 * because it fills the fields that ExchangeExe reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SetBuyConfirm : DialogBase {
    /// <summary>
    /// Price of the set in gold. Zero means no source has supplied a price yet, and each later
    /// lookup in Display runs only while it is still zero.
    /// </summary>
    private int exchangeGold;
    private MenuController menuController;
    private SessionSceneController sessionSceneController;			//ログイン画面で使われる
    /// <summary>
    /// Assigned only when neither scene controller gave a nonzero price. ExchangeExe checks whether
    /// it is non-null to decide if StarterSet.RefreshStatus is needed.
    /// </summary>
    private StarterSetController starterset;
    private string starterSetName = string.Empty;

    /// <summary>
    /// Tries each source only while exchangeGold is still zero. For example, if the menu controller
    /// reports a price of 0, the session controller is asked next, and if that also gives 0, the
    /// StarterSet controller is used.
    /// </summary>
    public void Display () {
        GameObject go = GameObject.Find("MenuController");
        if (go != null) {
            menuController = go.GetComponent<MenuController>();
            if(menuController != null)
            {
                // An inactive set triggers Close, but the price and name are still read below in
                // the same call.
                if (!menuController.starterSet.isActive)
                {
                    Close(gameObject);
                }

                exchangeGold = menuController.starterSet.price;
                starterSetName = menuController.starterSet.starterSetName;
            }
        }
        
        // Runs only when the menu controller is absent or gave a zero price, so the login screen's
        // controller is the second source.
        if (exchangeGold == 0)
        {
            go = GameObject.Find("SessionSceneController");
            if (go != null)
            {
                sessionSceneController = go.GetComponent<SessionSceneController>();
                if ( sessionSceneController != null )
                {
                    if (!sessionSceneController.starterSet.isActive)
                    {
                        Close(gameObject);
                    }

                    exchangeGold = sessionSceneController.starterSet.price;
                    starterSetName = sessionSceneController.starterSet.starterSetName;
                }
            }
        }

        if (exchangeGold == 0)
        {
            starterset = StarterSet.GetStarterSetController();
            if(!starterset.isActive)
            {
                Close(gameObject);
            }

            exchangeGold = starterset.price;
            starterSetName = starterset.starterSetName;
        }

        // No source supplied a nonzero price.
        if(exchangeGold == 0)
        {
            Close(gameObject);
        }

        // Shows the coin sum held in the local user data, not a fresh value from the server.
        int gold = GameData.userData.GetInt(Api.Key.CoinSum);
        transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = gold.ToString();

        transform.Find("string1").GetComponent<UILabel>().text = L10n.Format("きんのたま [ffd800]{0}[-]こで\n{1}を購入しますか？", exchangeGold, starterSetName);
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");

        GameObject obj = transform.Find("button2").gameObject;
        // The buy button is visible only when the coin sum is at least the price. For example, 300
        // coins against a price of 500 hides it.
        obj.SetActive(checkExchange());
        // Resets the tap guard. ExchangeExe leaves it set when it finishes, and the flag is static
        // and shared by every instance, so without this reset a later dialog would ignore both the
        // close and the buy button.
        pushTrigger = false;
    }

    /// <summary>
    /// コスプレに関する注意書きをセットする
    /// </summary>
    public void SetCosplayCaution() {
        // Called by SetShop after Display when an owned card's level plus the set's increase would
        // exceed its cosplay max level. It only changes the third label.
        Transform caution = transform.Find("string3");
        caution.GetComponent<UILabel>().text = L10n.Get("※上限Lvを超えてしまうため\n無効になるコスプレがあります。");
    }

    /// <summary>
    /// Set when a purchase starts. Until Display clears it again, it blocks closing and a second
    /// purchase.
    /// </summary>
    static bool pushTrigger = false;
    private bool checkExchange() {
        int gold = GameData.userData.GetInt(Api.Key.CoinSum);

        return gold >= exchangeGold;//StarterSetから持ってくる
    }

    /// <summary>
    /// 閉じるボタンが押された時の処理
    /// </summary>
    public void OnClickClose() {
        // Closing is ignored while the purchase coroutine runs, so the dialog is not destroyed
        // mid-request.
        if (pushTrigger)
            return;

        Close(gameObject);
    }

    public void OnClickButton2() {
        // Checks funds again at click time against the cached coin sum.
        if (checkExchange()) {
            // 同時押しガード
            if (pushTrigger)
                return;
            pushTrigger = true;
            AudioPlayer.PlaySingleSE("Select");
            // Started by name, so the string must match the coroutine method ExchangeExe.
            StartCoroutine("ExchangeExe");
        }
    }


    #region コルーチン

    /// <summary>
    /// Runs the purchase in steps and yields between them: a master-server request, the purchase
    /// request, then one write-back per returned section. If either request fails, the game loads
    /// the Title scene and the coroutine stops.
    /// </summary>
    IEnumerator ExchangeExe()
    {
        isInvalidEscapeKey = true;    // エスケープキーを無効化する
    
        // セット情報を再度取得する
        RequestController request = RequestController.Create(Api.RequestApi.MasterServer);
        // Error dialogs from the request are parented to this dialog.
        request.errorDialogParent = gameObject;
        yield return StartCoroutine(request.SendRequest());
        if (request.error) {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        Dictionary<string, string> dataSet;
        dataSet = new Dictionary<string, string>();
        //セット情報からIDをセットする
        string starterSetId = string.Empty;
        // The set id follows the same source order as Display. The StarterSet controller is used
        // only when neither scene controller was found.
        if (menuController != null)
        {
            starterSetId = menuController.starterSet.id.ToString();
        }
        else if (sessionSceneController != null)
        {
            starterSetId = sessionSceneController.starterSet.id.ToString();
        }

        if (string.IsNullOrEmpty(starterSetId))
        {
            starterSetId = starterset.id.ToString();

        }
        // Request parameters are the set id plus fixed offset and limit values.
        dataSet.Add("id", starterSetId);
        dataSet.Add("offset", "0");
        dataSet.Add("limit", "50");
        
        request = RequestController.Create(Api.RequestApi.BuyPackageDeal, dataSet);
        request.errorDialogParent = gameObject;
        yield return StartCoroutine(request.SendRequest());
        if (request.error) {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        Dictionary<string, object> apiResult = request.apiResult;
        // Balances and stamina are overwritten with the server's values rather than adjusted
        // locally. These keys must all be present, because the Dictionary indexer throws on a
        // missing key.
        GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
        GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
        GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
        GameData.userData.Set(Api.Key.HP, apiResult["hp"]);
        GameData.userData.Set(Api.Key.LastHealTime, apiResult["last_heal_time"]);
        GameData.userData.Set(Api.Key.Medal, apiResult["medal"]);

        yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散

        // 持っているカードの情報を更新
        if (apiResult.ContainsKey(Api.Key.Card)) {
            // Each section is optional. A missing key, or a value that is not a List<object>,
            // skips the section.
            List<object> cardList = apiResult["card"] as List<object>;
            if (cardList != null) {
                foreach (Dictionary<string, object> data in cardList) {
                    // Passes id as the matching field, so each returned card is merged with the
                    // user's card of the same id.
                    GameData.userData.SetListValue(Api.Key.Card, data, "id");

                    // カードが装備中のカードだったら、レベル情報を更新する
                    if (data["id"].ToString() == GameData.userData.GetString(Api.Key.EquipCardID)) {
                        // The equipped card's level is copied into EquipCardLevel when its id,
                        // compared as a string, matches EquipCardID.
                        GameData.userData.Set(Api.Key.EquipCardLevel, data["lv"]);
                    }
                }
                yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散
            }
        }

        // 持っているキャラクター情報を更新
        if (apiResult.ContainsKey(Api.Key.Character)) {
            List<object> characterList = apiResult["character"] as List<object>;
            if (characterList != null) {
                foreach (Dictionary<string, object> data in characterList) {
                    GameData.userData.SetListValue(Api.Key.Character, data, "id");
                }
                yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散
            }
        }

        // 持っているアイテム情報を更新
        if (apiResult.ContainsKey(Api.Key.Item)) {
            List<object> itemList = apiResult["item"] as List<object>;
            if (itemList != null) {
                foreach (Dictionary<string, object> data in itemList) {
                    GameData.userData.SetListValue(Api.Key.Item, data, "id");
                }
                yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散
            }
        }

        // 持っているアダルトキャラクター情報を更新
        if (apiResult.ContainsKey(Api.Key.AdultCharacter)) {
            // Reads the user's current list first, so returned entries can be merged with local
            // fields the response does not carry.
            List<Dictionary<string, object>> adultListUser = GameData.userData.GetList(Api.Key.AdultCharacter);
            List<object> adultList = apiResult[Api.Key.AdultCharacter] as List<object>;
            if (adultList != null) {
                using (var adultEnumerator = adultList.GetEnumerator()) {
                    while (adultEnumerator.MoveNext()) {
                        // Each element is cast directly, so an element that is not a dictionary
                        // throws InvalidCastException.
                        Dictionary<string, object> adult = (Dictionary<string, object>)adultEnumerator.Current;
                        Dictionary<string, object> apiItem = adultListUser.Find(d => {
                            // An entry matches only when both adult_id and item_id are equal as
                            // ints.
                            return d["adult_id"].ToInt() == adult["adult_id"].ToInt()
                            && d["item_id"].ToInt() == adult["item_id"].ToInt();
                        });

                        if (apiItem == null) {
                            // ユーザーのキャラクター情報が存在しない場合(Apiから送られてくる情報は更新されているので、Defaultからクローンしてきて使用)
                            apiItem = UserAdultData.GetDefaultAdultCharacterData();
                            // Only the two key fields, lv and num are taken from the response. All
                            // other fields keep their default values.
                            apiItem["adult_id"] = adult["adult_id"];
                            apiItem["item_id"] = adult["item_id"];
                            apiItem["lv"] = adult["lv"];
                            apiItem["num"] = adult["num"];
                        } else {
                            // Builds a shallow copy before changing lv and num, so the dictionary
                            // inside the list from GetList is not edited directly.
                            apiItem = new Dictionary<string, object>(apiItem);
                            apiItem["lv"] = adult["lv"];
                            apiItem["num"] = adult["num"];
                        }

                        // Written back using adult_id and item_id together as the matching fields.
                        GameData.userData.SetListValue(Api.Key.AdultCharacter, apiItem, "adult_id", "item_id");
                    }
                }
                yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散
            }
        }

       // 応援席情報を更新
        GameData.userData.SetYellSeatInfo(apiResult);

        // 持っている応援情報を更新
        if( apiResult.ContainsKey("yell_seat_release_list") ) {
            // Cast directly, so the value must be a List<object>.
            UserAdultData.SetYellSeatData( (List<object>)apiResult["yell_seat_release_list"] ) ;
        }

        yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散

        BargainStatus.UpdateBargainStatusFromApiResult( apiResult );

        yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散

        // Decides where the completion dialog opens: PanelMenu for the menu screen, LoginPanel for
        // the login screen.
        GameObject completeParent = null;
        if(menuController != null)
        {
            menuController.starterSet.Initialize();
            // Clearing this flag also closes an open SetShop, whose Update closes itself whenever
            // isStarterSet is missing or false.
            GameData.userData.additionalStore["isStarterSet"] = false;
            menuController.checkStarterSet();
            menuController.UserInfoUpdate();
            menuController.SetCosplay();
            menuController.SetAdult(true);
            menuController.SetItem();
            completeParent = GameObject.Find("PanelMenu");
        } else if (sessionSceneController != null) {
            sessionSceneController.starterSet.Initialize();
            GameData.userData.additionalStore["isStarterSet"] = false;
            sessionSceneController.checkStarterSet();
            sessionSceneController.UserInfoUpdate();
            completeParent = GameObject.Find("LoginPanel");
        }

        // When neither scene controller was found (the StarterSet path), the user status is
        // refreshed and PanelMenu is used.
        if (completeParent == null) {
            PartsUserStatusTop.RefreshUserStatus();
            completeParent = GameObject.Find("PanelMenu");
        }

        yield return null;  // ここまでのデータを回収して一旦Update()に処理を戻し、負荷分散
        //ここからプレゼント更新
        if (menuController != null && apiResult.ContainsKey("present_records"))
        {
            GameData.presentData = new PresentData((List<object>)apiResult["present_records"]);
            menuController.SetPresentFeed();
        }

        if (completeParent != null) {
            GameObject completeObj = DialogController.Open(completeParent, "Set/SetBuyComplete", false);
            // The completion component lives on DialogChild, and the set name must be assigned
            // before Display.
            SetBuyComplete setBuyComplete = completeObj.transform.Find("DialogChild").GetComponent<SetBuyComplete>();
            setBuyComplete.starterSetName = starterSetName;
            setBuyComplete.Display();
        }

        // Only the StarterSet path needs its status refreshed.
        if (starterset != null)
        {
            StarterSet.RefreshStatus();
            yield return null;
        }

        // Closes last, after all data and UI updates are done.
        Close(gameObject);
    }//ExchangeExe
    #endregion


}
