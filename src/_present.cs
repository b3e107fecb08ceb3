/*
 * Shows the player's present inbox as a scrollable list with one row per entry in
 * GameData.presentData, and claims entries one at a time through a server request. InBoxPresent
 * builds the rows in Drow. Each PresentList row calls back into OnClickReceiveOne, which starts
 * the ReceivePresent coroutine; that coroutine merges the server result into GameData.userData,
 * drops the present locally and rebuilds the list. A tension present may first go through
 * PresentTensionOverConfirm, and a daily-limit failure opens PresentTensionDailyLimit; both
 * dialogs hide the grid while shown and restore it on close through SetScrollView. InfoPortal is a
 * separate dialog that picks a language-specific title sprite and opens URLs sent by a web viewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class InBoxPresent : InBoxBase
{
    /// <summary>
    /// Instantiated once per present in Drow; the prefab must carry a PresentList component and the
    /// child objects that PresentList.Awake looks up.
    /// </summary>
    public GameObject presentListPrefab;
    /// <summary>
    /// Found in Start, so Drow and SetScrollView only work after Start has run.
    /// </summary>
    private GameObject grid;
    private List<string> list;
    private Dictionary<string, string> present_data;
    /// <summary>
    /// Set when a claim begins and cleared by ReceivePresent, both on the error path and at the end
    /// of a success; while set, further claims, closing and the friend button are ignored.
    /// </summary>
    private bool isPresentExec;
    private int presentId;
    /// <summary>
    /// The clicked entry is kept here so that, after the request's yield, the result branch still
    /// reads the entry that was clicked.
    /// </summary>
    private PresentData.Present targetData;

    protected override void Awake()
    {
        GameObject buttonFriend = gameObject.transform.FindChild("BG/InnerBG/ButtonFriend").gameObject;
        UIEventListener.Get(buttonFriend).onClick = new UIEventListener.VoidDelegate(FriendReceive);
        UILabel label = transform.FindChild("BG/InnerBG/Label").GetComponent<UILabel>();
        label.text = L10n.Get("※届いてから７日か５０通を超えると古いものから順に削除されるゾ");
    }

    protected override void Start()
    {
        base.Start();
        grid = gameObject.transform.FindChild("BG/InnerBG/ScrollView/GridList").gameObject;
        // UpDateFeed comes from the base class and runs before the first Drow.
        UpDateFeed();
        Drow();
    }

    public void Drow()
    {
        // Unused assets are unloaded only when there are old rows to replace.
        if (grid.transform.childCount > 0)
        {
            Util.UnloadUnusedAssets();
        }
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every index stays valid.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(grid.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < GameData.presentData.Length; i++)
        {
            PresentData.Present present = GameData.presentData.GetData(i);
            GameObject item = UnityEngine.Object.Instantiate<GameObject>(presentListPrefab);
            item.transform.parent = grid.transform;
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            // Rows are stacked 100 units apart downward: row 0 at y 0, row 3 at y -300.
            item.transform.localPosition = new Vector3(0f, (float)(-100 * i), 0f);
            PresentList presentList = item.GetComponent<PresentList>();
            presentList.parentObj = gameObject;
            presentList.itemId = present.item_id;
            presentList.itemNum = present.item_num;
            presentList.message = present.mes;
            // itemNo is the row's index into presentData and comes back through onClickReceiveOne.
            // Rebuilding the list after every drop keeps these indexes in line with presentData.
            presentList.itemNo = i;
            presentList.onClickReceiveOne = new OnClickReceiveOne(this.OnClickReceiveOne);
            presentList.onClickSetScrollView = new OnClickSetScrollView(SetScrollView);
            presentList.Draw();
        }
        grid.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0f, 0f, 0f));
        UpdateFeedPresent();
    }

    public void OnClickReceiveOne(int _n)
    {
        // Drops clicks that arrive while a claim is already in flight.
        if (isPresentExec)
        {
            return;
        }
        isPresentExec = true;
        AudioPlayer.PlaySE("Select");
        targetData = GameData.presentData.GetData(_n);
        // The id is turned into text and parsed back to an int; only a positive id starts the
        // request.
        presentId = int.Parse(targetData.id.ToString());
        if (presentId > 0)
        {
            StartCoroutine("ReceivePresent");
        }
    }

    private IEnumerator ReceivePresent()
    {
        // The request body holds a single field, present_id.
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("present_id", presentId.ToString());
        MenuController menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
        RequestController req = RequestController.Create(Api.RequestApi.GetPresent, data);
        req.errorDialogParent = GameObject.Find("PanelMenu");
        // Automatic error dialogs are turned off, so the switch below handles the failure codes it
        // knows, and any other code just ends the coroutine.
        req.openErrorDialogHttp = false;
        req.openErrorDialogApi = false;
        yield return StartCoroutine(req.SendRequest());
        if (req.error)
        {
            isPresentExec = false;
            // errorCode arrives as a string and is converted to an int, then to the FailedCode
            // enum.
            switch ((Api.FailedCode)StringExtensions.ToInt(req.errorCode))
            {
                // The server no longer has this present, so it is dropped locally and the list and
                // menu feed are redrawn to match.
                case Api.FailedCode.PresentNotFound:
                    GameData.presentData.DropPresent(presentId);
                    Drow();
                    if (menuController)
                    {
                        menuController.SetPresentFeed();
                    }
                    break;
                // The present stays in the list; a dialog explains the daily limit and hides the
                // grid until it is closed.
                case Api.FailedCode.PresentTensionDaliyLimit:
                {
                    GameObject dialog = DialogController.Open(gameObject, "InBox/PresentTensionDailyLimit", false);
                    PresentTensionDailyLimit dailyLimit = dialog.transform.FindChild(DialogBase.childName).GetComponent<PresentTensionDailyLimit>();
                    dailyLimit.onClickSetScrollView = new OnClickSetScrollView(SetScrollView);
                    dailyLimit.Draw();
                    break;
                }
            }
            yield break;
        }

        Dictionary<string, object> apiResult = req.apiResult;
        // The item_id range picks the branch: above 300000 is an adult character, 100001 to 300000
        // is a card, and anything lower is matched against PresentTypeId. The order matters
        // because every id above 300000 is also above 100000.
        if (targetData.item_id > 300000)
        {
            List<Dictionary<string, object>> adultList = GameData.userData.GetList(Api.Key.AdultCharacter);
            // The adult id and its sub item id both come from the packed item_id; the 7 is passed
            // to the helper as it stands.
            int adultId = ItemType.convertItemIdFromKind(targetData.item_id, 7);
            int itemId = ItemType.convertAdultSubIdFromItemId(targetData.item_id);
            // The local entry matching both adult_id and item_id, or null if the player does not
            // hold it yet.
            Dictionary<string, object> current = adultList.FirstOrDefault((Dictionary<string, object> d) =>
                ObjectExtensions.ToInt(d["adult_id"]) == adultId && ObjectExtensions.ToInt(d["item_id"]) == itemId);
            Dictionary<string, object> received = new Dictionary<string, object>();
            // Scans the server's list for the same pair; if several entries match, the last one is
            // used.
            foreach (Dictionary<string, object> entry in apiResult[(string)Api.Key.AdultCharacter] as List<object>)
            {
                if (ObjectExtensions.ToInt(entry["adult_id"]) == adultId && ObjectExtensions.ToInt(entry["item_id"]) == itemId)
                {
                    received = entry;
                }
            }
            if (current == null)
            {
                // A new entry starts from the default adult data, and the four fields are then
                // copied from the server entry.
                current = UserAdultData.GetDefaultAdultCharacterData();
                current["adult_id"] = received["adult_id"];
                current["item_id"] = received["item_id"];
                current["lv"] = received["lv"];
                current["num"] = received["num"];
            }
            else
            {
                // The entry is copied before lv and num are changed, so the dictionary held in the
                // list is not edited in place.
                current = new Dictionary<string, object>(current);
                current["lv"] = received["lv"];
                current["num"] = received["num"];
            }
            // adult_id and item_id are passed as the extra arguments, the same pair used for
            // matching above.
            GameData.userData.SetListValue(Api.Key.AdultCharacter, current, "adult_id", "item_id");
        }
        else if (targetData.item_id > 100000)
        {
            List<Dictionary<string, object>> cardList = GameData.userData.GetList(Api.Key.Card);
            // Card ids are item_id minus 100000 and are compared as strings. Example: item_id
            // 100025 looks for card "25".
            Dictionary<string, object> card = cardList.FirstOrDefault((Dictionary<string, object> d) =>
                d["id"].ToString() == (targetData.item_id - 100000).ToString());
            Dictionary<string, object> received = new Dictionary<string, object>();
            foreach (Dictionary<string, object> entry in apiResult["card"] as List<object>)
            {
                if (entry["id"].ToString() == (targetData.item_id - 100000).ToString())
                {
                    received = entry;
                }
            }
            if (card == null)
            {
                // Card fields are stored as strings, unlike the adult branch, which copies the raw
                // values.
                card = new Dictionary<string, object>(3);
                card.Add("id", received["id"].ToString());
                card.Add("lv", received["lv"].ToString());
                card.Add("num", received["num"].ToString());
            }
            else
            {
                card = new Dictionary<string, object>(card);
                card["lv"] = received["lv"].ToString();
                card["num"] = received["num"].ToString();
            }
            GameData.userData.SetListValue(Api.Key.Card, card, "id");
            // If the claimed card is the equipped one, its new level is also written to
            // EquipCardLevel.
            if (card["id"].ToString() == GameData.userData.GetString(Api.Key.EquipCardID))
            {
                GameData.userData.Set(Api.Key.EquipCardLevel, card["lv"]);
            }
        }
        else
        {
            // Ids that match no case update no user data here, but the present is still dropped
            // below.
            switch ((PresentData.PresentTypeId)targetData.item_id)
            {
                case PresentData.PresentTypeId.BAG:
                    GameData.userData.Set(Api.Key.HP, apiResult["hp"]);
                    GameData.userData.Set(Api.Key.LastHealTime, apiResult["last_heal_time"]);
                    break;
                case PresentData.PresentTypeId.GOLD_GIVE:
                    GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
                    GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
                    break;
                case PresentData.PresentTypeId.GOLD_BUY:
                    GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
                    GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
                    break;
                case PresentData.PresentTypeId.MEDAL:
                    GameData.userData.Set(Api.Key.Medal, apiResult["medal"]);
                    break;
                case PresentData.PresentTypeId.ITEM_DASH:
                case PresentData.PresentTypeId.ITEM_SHELD:
                {
                    List<Dictionary<string, object>> itemList = GameData.userData.GetList(Api.Key.Item);
                    // Items are matched on the unmodified item_id, compared as strings.
                    Dictionary<string, object> item = itemList.FirstOrDefault((Dictionary<string, object> d) =>
                        d["id"].ToString() == targetData.item_id.ToString());
                    Dictionary<string, object> received = new Dictionary<string, object>();
                    foreach (Dictionary<string, object> entry in apiResult["item"] as List<object>)
                    {
                        if (entry["id"].ToString() == targetData.item_id.ToString())
                        {
                            received = entry;
                        }
                    }
                    if (item == null)
                    {
                        item = new Dictionary<string, object>();
                        item.Add("id", received["id"].ToString());
                        // A newly added item gets lv 1 as an int, while id and num are stored as
                        // strings.
                        item.Add("lv", 1);
                        item.Add("num", received["num"].ToString());
                    }
                    else
                    {
                        item = new Dictionary<string, object>(item);
                        item["num"] = received["num"].ToString();
                    }
                    GameData.userData.SetListValue(Api.Key.Item, item, "id");
                    break;
                }
                case PresentData.PresentTypeId.TENSION:
                    // Tension presents refresh the bargain status from the whole API result rather
                    // than from single keys.
                    BargainStatus.UpdateBargainStatusFromApiResult(req.apiResult);
                    break;
                case PresentData.PresentTypeId.UFOPOINT:
                    menuController.SetGalaxyCleared(req.apiResult);
                    break;
            }
        }

        // The present is removed only after its result has been applied.
        GameData.presentData.DropPresent(presentId);
        Transform scrollView = transform.Find("BG/InnerBG/ScrollView");
        UIScrollView uiScrollView = scrollView.GetComponent<UIScrollView>();
        // When the view is scrolled to y 48 or more, it is moved by -100, the row spacing used in
        // Drow, to make up for the row that is about to disappear.
        if (scrollView.transform.localPosition.y >= 48f)
        {
            uiScrollView.MoveRelative(new Vector3(0f, -100f, 0f));
        }
        Drow();
        // Yell seat info is refreshed from every successful result, and the release list only when
        // the server sent one.
        GameData.userData.SetYellSeatInfo(apiResult);
        if (apiResult.ContainsKey("yell_seat_release_list"))
        {
            UserAdultData.SetYellSeatData((List<object>)apiResult["yell_seat_release_list"]);
        }
        if (menuController)
        {
            menuController.UserInfoUpdate();
            menuController.SetPresentFeed();
            menuController.SetCosplay();
            menuController.SetItem();
            menuController.SetAdult(true);
            // Ids above 100000 (cards and adult characters) also run the starter cosplay check.
            if (targetData.item_id > 100000)
            {
                menuController.checkStarterSetCosplay();
            }
        }
        // Cleared only after all UI updates, so a new claim cannot start against a half-updated
        // list.
        isPresentExec = false;
        yield return 0;
    }

    /// <summary>
    /// Closing is refused while a claim is in flight.
    /// </summary>
    public void OnClickClose()
    {
        if (isPresentExec)
        {
            return;
        }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        Close(gameObject);
    }

    public void FriendReceive(GameObject go)
    {
        if (isPresentExec)
        {
            return;
        }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.FriendRequest);
        GameObject panelMenu = GameObject.Find("PanelMenu");
        DialogController.Open(panelMenu, "InBox/Friend", false);
        Close(go);
    }

    /// <summary>
    /// Used by the tension dialogs to hide the list while they are open and show it again when they
    /// close.
    /// </summary>
    public void SetScrollView(bool isView)
    {
        grid.SetActive(isView);
    }
}

/// <summary>
/// One present row. Drow fills the public fields and then calls Draw, which writes the labels and
/// binds the receive button.
/// </summary>
public class PresentList : MonoBehaviour
{
    public GameObject parentObj;
    public int itemId;
    public int itemNum;
    public string message;
    public int itemNo;
    public OnClickReceiveOne onClickReceiveOne;
    public OnClickSetScrollView onClickSetScrollView;
    private GameObject label1Obj;
    private GameObject label2Obj;
    private GameObject imgIconObj;
    private GameObject buttonReceive;

    /// <summary>
    /// The note labels get their text here but are only turned on in Draw, for cosplay and adult
    /// rows.
    /// </summary>
    private void Awake()
    {
        label1Obj = transform.FindChild("Label1").gameObject;
        label2Obj = transform.FindChild("Label2").gameObject;
        imgIconObj = transform.FindChild("ImgIcon").gameObject;
        buttonReceive = transform.FindChild("ButtonReceive").gameObject;
        UILabel label3 = transform.FindChild("Label3").GetComponent<UILabel>();
        UILabel label4 = transform.FindChild("Label4").GetComponent<UILabel>();
        label3.text = L10n.Get("※既にレベルMAXのコスプレの受取は無効となります。");
        label4.text = L10n.Get("※じぞく力MAXのおうえんスキル受取は無効となります。");
    }

    /// <summary>
    /// Tension presents are checked first: if bargaining is disabled, the button is hidden and
    /// nothing is claimed. If the daily total is not yet at its maximum but this amount would
    /// overshoot it, a confirm dialog opens. Otherwise the claim goes straight through, and a
    /// daily-limit failure is then handled by ReceivePresent.
    /// </summary>
    public void OnClickReceive(GameObject go)
    {
        if (ItemType.GetKindFromItemId(itemId) == ItemType.Kind.Tension)
        {
            BargainStatus status = new BargainStatus();
            if (!status.IsBargainEnable())
            {
                buttonReceive.SetActive(false);
                return;
            }
            if (!status.IsTotalPointDailyMax() && status.IsOverCheckBargainPoint(itemNum))
            {
                GameObject dialog = DialogController.Open(parentObj, "InBox/PresentTensionOverConfirm", false);
                PresentTensionOverConfirm confirm = dialog.transform.FindChild(DialogBase.childName).GetComponent<PresentTensionOverConfirm>();
                confirm.itemNo = itemNo;
                // The confirm dialog gets the same index and callbacks, so its OK button claims
                // this same row.
                confirm.onClickReceiveOne = onClickReceiveOne;
                confirm.onClickSetScrollView = onClickSetScrollView;
                confirm.Draw();
            }
            else
            {
                onClickReceiveOne(itemNo);
            }
        }
        else
        {
            onClickReceiveOne(itemNo);
        }
    }

    public void Draw()
    {
        label1Obj.GetComponent<UILabel>().text = message;
        ItemType.Kind kind = ItemType.GetKindFromItemId(itemId);
        // The kind is derived from itemId and passed to RewardView together with the amount.
        RewardView rewardView = new RewardView(itemId, (int)kind, itemNum);
        rewardView.SetImage(imgIconObj, RewardView.ImageType.Icon);
        rewardView.SetRewardNum(label2Obj.GetComponent<UILabel>());
        // SetRewardNum writes the amount first, and then the reward name is put in front of it.
        // Example: a name X and the text "3" become "X 3".
        label2Obj.GetComponent<UILabel>().text = string.Format("{0} {1}", rewardView.GetRewardName(), label2Obj.GetComponent<UILabel>().text);
        // Cosplay and adult rows shrink both labels to size 24 and spread them apart to make room
        // for their note label; other kinds keep the prefab's layout.
        switch (kind)
        {
            case ItemType.Kind.Cosplay:
                label1Obj.transform.localPosition = new Vector3(-48f, 20f, 0f);
                label1Obj.GetComponent<UILabel>().fontSize = 24;
                label2Obj.transform.localPosition = new Vector3(-48f, -28f, 0f);
                label2Obj.GetComponent<UILabel>().fontSize = 24;
                transform.FindChild("Label3").gameObject.SetActive(true);
                break;
            case ItemType.Kind.Adult:
                label1Obj.transform.localPosition = new Vector3(-48f, 20f, 0f);
                label1Obj.GetComponent<UILabel>().fontSize = 24;
                label2Obj.transform.localPosition = new Vector3(-48f, -28f, 0f);
                label2Obj.GetComponent<UILabel>().fontSize = 24;
                transform.FindChild("Label4").gameObject.SetActive(true);
                break;
        }
        // The click handler is bound here, so the button does nothing until Draw has run.
        UIEventListener.Get(buttonReceive).onClick = new UIEventListener.VoidDelegate(OnClickReceive);
    }
}

/// <summary>
/// Daily-limit notice. onClickSetScrollView must be set before Draw, because Draw hides the grid
/// through it straight away.
/// </summary>
public class PresentTensionDailyLimit : DialogBase
{
    public OnClickSetScrollView onClickSetScrollView;
    public GameObject tentionGagePrefab;
    /// <summary>
    /// Local position of the gauge under the BG child.
    /// </summary>
    public Vector3 postionTentionGage = new Vector3(0f, 0f, 1f);

    protected override void Awake()
    {
        GameObject button = transform.FindChild("button").gameObject;
        UIEventListener.Get(button).onClick = new UIEventListener.VoidDelegate(Close);
    }

    public void Draw()
    {
        onClickSetScrollView(false);
        GameObject gageObj = UnityEngine.Object.Instantiate<GameObject>(tentionGagePrefab);
        gageObj.transform.parent = transform.FindChild("BG").gameObject.transform;
        gageObj.transform.localPosition = postionTentionGage;
        gageObj.transform.localRotation = Quaternion.identity;
        gageObj.transform.localScale = new Vector3(1f, 1f, 1f);
        BargainTentionGage gage = gageObj.GetComponent<BargainTentionGage>();
        // -1 is passed to the gauge's Draw as it stands.
        gage.Draw(-1);
        BargainStatus status = new BargainStatus();
        BargainSetting setting = status.GetBargainSetting();
        UILabel label11 = transform.FindChild("BG/Label11").GetComponent<UILabel>();
        UILabel label13 = transform.FindChild("BG/Label13").GetComponent<UILabel>();
        label11.text = L10n.Get("今日はこれ以上みさえテンションを\nためられないよ！");
        label13.text = L10n.Get("明日のAM6:00以降に受け取ってね！");
        UILabel label1 = transform.FindChild("BG/Label1").GetComponent<UILabel>();
        UILabel label3 = transform.FindChild("BG/Label3").GetComponent<UILabel>();
        // The limit text shows daily_max_total_point from the current bargain setting.
        label1.text = L10n.Format("※1日合計 {0}ptまでためることができます。", new object[] { setting.daily_max_total_point.ToString() });
        label3.text = L10n.Get("※ptが1日の上限に達している場合、受け取ることができません。");
    }

    /// <summary>
    /// The go argument is ignored; the dialog restores the grid, plays a sound and closes its own
    /// object.
    /// </summary>
    public override void Close(GameObject go)
    {
        onClickSetScrollView(true);
        AudioPlayer.PlaySE("Select");
        base.Close(gameObject);
    }
}

/// <summary>
/// Asks the player to confirm a tension claim that would exceed the daily total. OK claims the row
/// and closes; the other button only closes.
/// </summary>
public class PresentTensionOverConfirm : DialogBase
{
    public int itemNo;
    public OnClickReceiveOne onClickReceiveOne;
    public OnClickSetScrollView onClickSetScrollView;
    public GameObject tentionGagePrefab;
    public Vector3 postionTentionGage = new Vector3(0f, 0f, 1f);

    protected override void Awake()
    {
        GameObject buttonOk = transform.FindChild("buttonOk").gameObject;
        GameObject button = transform.FindChild("button").gameObject;
        UIEventListener.Get(buttonOk).onClick = new UIEventListener.VoidDelegate(ReceiveOne);
        UIEventListener.Get(button).onClick = new UIEventListener.VoidDelegate(Close);
    }

    public void Draw()
    {
        onClickSetScrollView(false);
        GameObject gageObj = UnityEngine.Object.Instantiate<GameObject>(tentionGagePrefab);
        gageObj.transform.parent = transform.FindChild("BG").gameObject.transform;
        gageObj.transform.localPosition = postionTentionGage;
        gageObj.transform.localRotation = Quaternion.identity;
        gageObj.transform.localScale = new Vector3(1f, 1f, 1f);
        BargainTentionGage gage = gageObj.GetComponent<BargainTentionGage>();
        gage.Draw(-1);
        BargainStatus status = new BargainStatus();
        BargainSetting setting = status.GetBargainSetting();
        UILabel label11 = transform.FindChild("BG/Label11").GetComponent<UILabel>();
        UILabel label12 = transform.FindChild("BG/Label12").GetComponent<UILabel>();
        label11.text = L10n.Get("みさえテンションを受け取りますか？");
        // Shows how many points can still be collected today, taken from GetLastBargainPoint.
        label12.text = L10n.Format("あと {0}pt ためられるよ！", new object[] { status.GetLastBargainPoint() });
        UILabel label1 = transform.FindChild("BG/Label1").GetComponent<UILabel>();
        UILabel label3 = transform.FindChild("BG/Label3").GetComponent<UILabel>();
        label1.text = L10n.Format("※1日合計 {0}ptまでためることができます。", new object[] { setting.daily_max_total_point.ToString() });
        label3.text = L10n.Get("※1日の上限を超えてptを受け取る場合、端数は無効となります。");
    }

    /// <summary>
    /// The claim is started before closing, so the coroutine is already running when Close shows
    /// the grid again.
    /// </summary>
    public void ReceiveOne(GameObject go)
    {
        onClickReceiveOne(itemNo);
        Close(gameObject);
    }

    /// <summary>
    /// Like the daily-limit dialog, this always closes its own object and makes the grid visible
    /// again.
    /// </summary>
    public override void Close(GameObject go)
    {
        onClickSetScrollView(true);
        base.Close(gameObject);
    }
}

/// <summary>
/// News dialog that sets its title sprite from the saved language and opens links reported by a web
/// viewer.
/// </summary>
public class InfoPortal : DialogBase
{
    public UISprite spriteTitle;
    public GameObject buttonClose;

    protected override void Awake()
    {
        SetTitleSprite();
        SetSubscribe();
        UIEventListener.Get(buttonClose).onClick = new UIEventListener.VoidDelegate(OnClickClose);
    }

    private void SetTitleSprite()
    {
        // With no saved language, the English title is used.
        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            spriteTitle.spriteName = "ttl_news_en";
            return;
        }
        // The saved value is parsed as an int and cast to Lang; Ja and Es have their own sprites,
        // and every other value falls back to English.
        switch ((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language)))
        {
            case LanguageSelectBase.Lang.Ja:
                spriteTitle.spriteName = "ttl_news_jp";
                break;
            case LanguageSelectBase.Lang.Es:
                spriteTitle.spriteName = "ttl_news_es";
                break;
            default:
                spriteTitle.spriteName = "ttl_news_en";
                break;
        }
    }

    private void OnClickClose(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        Close(gameObject);
    }

    private void SetSubscribe()
    {
        // Each string published under "WebViewer.Response" is passed to MessageFromWebViewer.
        Kuchen.GameObjectExtension.Subscribe<string>(this, "WebViewer.Response", new Action<string>((string message) =>
        {
            MessageFromWebViewer(message);
        }));
    }

    private void MessageFromWebViewer(string message)
    {
        // The pattern looks for an http or https URL anywhere in the message. The match only
        // decides whether to open something; the Uri itself is built from the whole message, not
        // from the matched part.
        Regex urlPattern = new Regex("http(s)?://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?");
        Match match = urlPattern.Match(message);
        if (match.Success)
        {
            Uri uri = new Uri(message);
            Application.OpenURL(uri.AbsoluteUri);
        }
    }
}
