/*
 * Shows a dialog that lists supporters (おとも) one rarity at a time, filtered by skill category, by
 * mode and by ownership, with actions to open a level detail dialog or unlock a supporter. Awake
 * reads the master data and builds, for each supporter, the set of effect categories it has in
 * solo and in battle mode; it then wires the sort and close buttons. Start fetches the unlock
 * conditions from the server. When that request finishes it raises viewChange, and the next Update
 * calls Refresh, which starts ViewSupporterList to build or reuse the grid for the selected rarity
 * and show only the entries that pass the filters. isRefresh becomes true only after a list has
 * finished drawing, and the user actions return early while it is false. Unlocking runs its
 * requests in a coroutine, updates the cached user data and can reopen the detail dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Otomo : DialogBase
{
    /// おともの一覧のプレハブ
    private GameObject prefabSupporter;

    /// おともマスター
    private List<Dictionary<string, string>>            listSupporterBase;
    /// <summary>
    /// Found by name in Awake and may stay null, so every use checks for null first.
    /// </summary>
    private MenuController menuController;
    /// <summary>
    /// Set when new unlock conditions arrive; the next Update clears it and rebuilds the list at
    /// the current scroll position.
    /// </summary>
    protected bool viewChange      = false;
    /// <summary>
    /// True only while OnClickLevel sets up the detail dialog, and blocks a second OnClickLevel
    /// during that time.
    /// </summary>
    protected bool isSupporterLevel = false;
    /// <summary>
    /// True from the start of an unlock until its requests succeed; Close, OnClickLevel and a
    /// second unlock are refused while it is set.
    /// </summary>
    protected bool isUnlockExe      = false;
    
    /// <summary>
    /// Becomes true only at the end of ViewSupporterList; Reload, Refresh and ViewSupporterList
    /// clear it, and the click handlers return early while it is false, so input is ignored during
    /// a rebuild.
    /// </summary>
    protected bool isRefresh = false;
    
    /// おともの情報
    private Dictionary<string, Dictionary<int, int>> dictSupporterSkillAll = new Dictionary<string, Dictionary<int, int>>();

    /// 選択中レア
    protected int selectedRare = 1;

    GameObject uiScrollObject;
    UIScrollView uiScrollView;
    
    private GameObject arrowPanel;
    private UISprite uiSpriteArrowLeft;
    private UISprite uiSpriteArrowRight;
    
    /// <summary>
    /// Shown in place of the list when no entry passes the filters.
    /// </summary>
    private GameObject noneSupporter;

    /// <summary>
    /// Sort buttons keyed by rarity value; SetSortButtonRare fills all five.
    /// </summary>
    Dictionary<int, GameObject> sortRareList     = new Dictionary<int, GameObject>();
    /// <summary>
    /// Only rarities that occur in the supporter master get On/Off backgrounds here and in
    /// sortRareListOff, so SetSortRare toggles only those.
    /// </summary>
    Dictionary<int, GameObject> sortRareListOn   = new Dictionary<int, GameObject>();
    Dictionary<int, GameObject> sortRareListOff  = new Dictionary<int, GameObject>();
    /// <summary>
    /// Number of entries shown by the last ViewSupporterList; it decides whether the arrows are
    /// visible and where the right arrow stops.
    /// </summary>
    private int enableSupporterCount;
    
    /// サポーターの解放条件
    private Dictionary<string, object> listSupporterCondition = new Dictionary<string, object>();

    /// <summary>
    /// One grid per rarity under the scroll view; after a refresh only the selected rarity's grid
    /// is active.
    /// </summary>
    private Dictionary<int, GameObject> dictGrid = new Dictionary<int, GameObject>();

    // ScrollView一覧のデフォルトの座標 
    private Vector3 panelLocalPosition = new Vector3(-340.0f, -2.0f, 0);
    /// <summary>
    /// Refresh(true) restores these defaults, while Refresh(false) overwrites both with the current
    /// scroll state so that the rebuilt list returns to the same place.
    /// </summary>
    private Vector2 panelClipOffset    = new Vector2(340.0f, 0);

    /// スクロールBoxを作ったかどうか
    private Dictionary<int, bool> dictSupporterBoxAll = new Dictionary<int, bool>();

    // ソート
    protected int  sortSkillCategory = 0;
    /// <summary>
    /// sortSkillCategory 0 turns the category filter off; sortSkillKind 1 selects battle-mode
    /// skills and any other value selects solo mode.
    /// </summary>
    protected int  sortSkillKind     = 1;
    /// <summary>
    /// When true, entries that are neither owned nor new are hidden.
    /// </summary>
    protected bool sortIsHas         = false;
    /// <summary>
    /// Horizontal clip offset, read on each Update to decide which arrows are visible.
    /// </summary>
    private   float nowPos;

    /// <summary>
    /// Summary labels written by SetSortSkillLabel.
    /// </summary>
    UILabel sortLabel1;
    UILabel sortLabel3;
    UILabel sortLabel4;
    
    /// <summary>
    /// Loads the saved sort settings. Missing keys are first written with defaults (category 0, tab
    /// 0, only-owned false), so the later reads in SetSortSkillParameter always find a value. The
    /// rarity is read only when it was saved; otherwise selectedRare stays 1. A missing tab key
    /// gives 0, so the field's initial 1 is replaced and solo mode is used.
    /// </summary>
    protected virtual void SetSortDefault()
    {
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.SupporterSortRare))
        {
            this.selectedRare = GamePlayerPrefs.Get(GamePlayerPrefs.SupporterSortRare).ToInt();
        }

        if(!(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterSkill)))
        {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterSkill, 0.ToString());
        }
        sortSkillCategory = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterSkill).ToInt();

        if(!(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterTab)))
        {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterTab, 0.ToString());
        }
        sortSkillKind = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterTab).ToInt();

        if(!(GamePlayerPrefs.KeyExists(GamePlayerPrefs.SortSupporterOnlyHas)))
        {
            GamePlayerPrefs.Save(GamePlayerPrefs.SortSupporterOnlyHas, "false");
        }
        sortIsHas = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterOnlyHas).ToBool();
    }
    
    /// <summary>
    /// Virtual, so a subclass can wire other buttons. The ButtonClose child must exist, because
    /// reading .gameObject from a failed lookup throws.
    /// </summary>
    protected virtual void SetButtonCommon()
    {
        GameObject obj = gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(obj).onClick = Close;
    }
    
    /// <summary>
    /// Takes the per-rarity counts built in Awake; only the keys (which rarities occur) are used
    /// here.
    /// </summary>
    private void SetSortButtonRare(Dictionary<int,int> supporterCnt)
    {
        // オンオフの切り分け
        sortRareList[(int)DefaultData.Rare.Normal]  = this.transform.FindChild("BG/Sort/Grid/SortRareN").gameObject;
        sortRareList[(int)DefaultData.Rare.Rare]    = this.transform.FindChild("BG/Sort/Grid/SortRareR").gameObject;
        sortRareList[(int)DefaultData.Rare.SRare]   = this.transform.FindChild("BG/Sort/Grid/SortRareSR").gameObject;
        sortRareList[(int)DefaultData.Rare.SSRare]  = this.transform.FindChild("BG/Sort/Grid/SortRareSSR").gameObject;
        sortRareList[(int)DefaultData.Rare.Special] = this.transform.FindChild("BG/Sort/Grid/SortRareSP").gameObject;

        // A master rarity without a button is skipped by the ContainsKey check. A button whose
        // rarity has no supporters gets no On/Off entry and keeps the state set in the prefab.
        foreach(KeyValuePair<int, int> pair in supporterCnt)
        {
            if (sortRareList.ContainsKey(pair.Key))
            {
                sortRareListOn[pair.Key]  = sortRareList[pair.Key].transform.FindChild("BackgroundOn").gameObject;
                sortRareListOff[pair.Key] = sortRareList[pair.Key].transform.FindChild("BackgroundOff").gameObject;
            }
        }
        // レアボタンのオンオフ
        SetSortRare();

        // レアボタンのコールバック
       UIEventListener.Get(sortRareList[(int)DefaultData.Rare.Normal]).onClick  = OnClickSortRare1;
       // Each button gets a handler, even one for a rarity with no supporters; selecting that
       // rarity leads to an empty grid and the none notice.
       UIEventListener.Get(sortRareList[(int)DefaultData.Rare.Rare]).onClick    = OnClickSortRare2;
       UIEventListener.Get(sortRareList[(int)DefaultData.Rare.SRare]).onClick   = OnClickSortRare3;
       UIEventListener.Get(sortRareList[(int)DefaultData.Rare.SSRare]).onClick  = OnClickSortRare4;
       UIEventListener.Get(sortRareList[(int)DefaultData.Rare.Special]).onClick = OnClickSortRare9;
    }
    
    /// <summary>
    /// Caches the sort summary labels and enables the SortChange button. This must run before
    /// SetScrollView, because SetSortSkillLabel writes to these labels.
    /// </summary>
    private void SetSortButtonSkill()
    {
        GameObject go     = this.transform.FindChild("BG/Sort/SortChange").gameObject;

        sortLabel1 = this.transform.FindChild("BG/Sort/Box/Label1").GetComponent<UILabel>();
        sortLabel3 = this.transform.FindChild("BG/Sort/Box/Label3").GetComponent<UILabel>();
        sortLabel4 = this.transform.FindChild("BG/Sort/Box/Label4").GetComponent<UILabel>();

        go.SetActive(true);
        UIEventListener.Get(go).onClick = OnClickSortChange;
    }
    
    /// <summary>
    /// Caches the scroll view, the arrows and the per-rarity grids, then fills the sort labels
    /// cached by SetSortButtonSkill.
    /// </summary>
    private void SetScrollView()
    {
        uiScrollObject       = this.transform.FindChild("ScrollView").gameObject;
        uiScrollView         = uiScrollObject.GetComponent<UIScrollView>();
        arrowPanel           = this.transform.FindChild("ArrowPanel").gameObject;
        noneSupporter        = this.transform.FindChild("BG/NoneSupporter").gameObject;

        GameObject arrowLeft  = this.transform.FindChild("ArrowPanel/ArrowLeft").gameObject;
        GameObject arrowRight = this.transform.FindChild("ArrowPanel/ArrowRight").gameObject;
        uiSpriteArrowLeft     = arrowLeft.GetComponent<UISprite>();
        uiSpriteArrowRight    = arrowRight.GetComponent<UISprite>();

        dictGrid[(int)DefaultData.Rare.Normal]  = transform.FindChild("ScrollView/GridN").gameObject;
        dictGrid[(int)DefaultData.Rare.Rare]    = transform.FindChild("ScrollView/GridR").gameObject;
        dictGrid[(int)DefaultData.Rare.SRare]   = transform.FindChild("ScrollView/GridSR").gameObject;
        dictGrid[(int)DefaultData.Rare.SSRare]  = transform.FindChild("ScrollView/GridSSR").gameObject;
        dictGrid[(int)DefaultData.Rare.Special] = transform.FindChild("ScrollView/GridSP").gameObject;
        
        SetSortSkillLabel();
    }

    /// <summary>
    /// Builds lookup tables from the master data and wires the UI; the order of the setup calls
    /// matters because later steps use fields set by earlier ones.
    /// </summary>
    protected override void Awake()
    {
        // おともの座席
        prefabSupporter = Resources.Load<GameObject>("Prefabs/Dialog/Supporter/SupporterStatus");
        
        // おともマスター
        listSupporterBase = GameData.masterData.GetList("supporter_base");
        
        // おともの効果マスター
        List<Dictionary<string, string>> listSupporterEffect = GameData.masterData.GetList("supporter_effect");
        
        // おとものスキルマスター
        List<Dictionary<string, string>> listEffectBase      = GameData.masterData.GetList("effect_base");

        // Counts the master supporters per rarity: for example, rows with rare 1, 1 and 3 give
        // {1:2, 3:1}.
        Dictionary<int,int>  supporterCnt = new Dictionary<int, int>();
        foreach(SupporterBase sb in listSupporterBase)
        {
            if(!supporterCnt.ContainsKey(sb.rare))
            {
                supporterCnt[sb.rare] = 0;
            }
            supporterCnt[sb.rare]++;
        }
        
        Dictionary<int, List<int>> dictEffectIdRel             = new Dictionary<int, List<int>>();
        List<EffectView>           listEffectView              = new List<EffectView>();

        // Category ids above this value are shifted down by it, so battle and solo categories
        // share one numbering.
        int          battleIdOver                = EffectView.GetBattleCategoryIdOver();

        foreach (EffectBase eb in listEffectBase)
        {
            List<int> tempListCategoryId = new List<int>();
            listEffectView = eb.GetListEffectView();

            foreach (EffectView ev in listEffectView)
            {
                int cid_tmp = ev.category_id;

                // サポーターチェック用
                if (cid_tmp > battleIdOver)
                {
                    // For example, with an offset value of 100, category 103 becomes 3, and 3
                    // stays 3.
                    cid_tmp -= battleIdOver;
                }

                tempListCategoryId.Add(cid_tmp);
            }
            // Maps each effect id to its normalized category ids; if an effect id appears twice,
            // the last row wins.
            dictEffectIdRel[(int)eb.effect_id] = tempListCategoryId;
        }

        // For each supporter effect row, collects the categories reached through its solo effect
        // ids and through its battle effect ids into two sets keyed by character id.
        foreach (SupporterEffect se in listSupporterEffect)
        {
            // おともスキル効果ID → おともカテゴリID 変換後のスキルとレア格納変数
            Dictionary<int, int> dictAlone = new Dictionary<int, int>();
            
            List<int> listEffectIdAlone = se.EffectIdList();

            foreach (int effectId in listEffectIdAlone)
            {
                // Every effect id that a supporter lists must exist in effect_base; otherwise this
                // indexer throws KeyNotFoundException and Awake stops.
                foreach (int eidr in dictEffectIdRel[effectId])
                {
                    // Only the keys matter. The value 1 just marks membership, which
                    // ViewSupporterList later tests with ContainsKey.
                    dictAlone[eidr] = 1;
                }
            }

            // A supporter with no categories in this mode gets no key, so ViewSupporterList hides
            // it when this mode is selected.
            if (dictAlone.Count > 0)
            {
                // The key format is "{id}_alone"; ViewSupporterList builds the same string, so the
                // two must change together.
                dictSupporterSkillAll[string.Format("{0}_alone", se.character_id)] = dictAlone;
            }
            
            // おともスキル効果ID → おともカテゴリID 変換後のスキルとレア格納変数
            Dictionary<int, int> dictBattle = new Dictionary<int, int>();

            List<int> listEffectIdBattle = se.BattleEffectIdList();

            foreach (int effectId in listEffectIdBattle)
            {
                foreach (int eidr in dictEffectIdRel[effectId])
                {
                    dictBattle[eidr] = 1;
                }
            }

            if (dictBattle.Count > 0)
            {
                // The key format is "{id}_battle" and must match the key built in
                // ViewSupporterList.
                dictSupporterSkillAll[string.Format("{0}_battle", se.character_id)] = dictBattle;
            }
        }
        
        // ソートパラメータをセット
        SetSortDefault();
        
        // 共通がるボタン
        SetButtonCommon();

        // レアリティ指定ボタン
        SetSortButtonRare(supporterCnt);

        // スキル効果ボタン
        SetSortButtonSkill();
        
        // ScrollView一式
        SetScrollView();
        // Shows the owned/total count at once, before any list is drawn.
        OtomoAmount();

        if (GameObject.Find("MenuController") != null)
        {
            this.menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
        }
    }
    
    /// <summary>
    /// Requests the unlock conditions; the list is first drawn only after the reply sets
    /// viewChange.
    /// </summary>
    protected override void Start()
    {
        CheckOtomoCondition();
    }
    
    /// <summary>
    /// Runs a pending rebuild first, then updates the arrows only once the list is ready.
    /// </summary>
    protected override void Update()
    {
        if (viewChange)
        {
            viewChange = false;
            // Refresh with its default argument false keeps the current scroll position.
            Refresh();
        }

        if (!isRefresh)
        {
            return;
        }

        nowPos = uiScrollView.panel.clipOffset.x;
        
        // The left arrow hides when the clip offset is at or below 366, which includes the default
        // starting offset of 340.
        if (nowPos <= 366)
        {
            uiSpriteArrowLeft.alpha = 0;
        }
        else
        {
            uiSpriteArrowLeft.alpha = 1;
        }
        
        // The threshold is 230 per entry beyond four: with 6 entries the right arrow hides at an
        // offset of 460 or more, and with four or fewer the threshold is 0 or less.
        if (nowPos >= 230 * (enableSupporterCount - 4))
        {
            uiSpriteArrowRight.alpha = 0;
        }
        else
        {
            uiSpriteArrowRight.alpha = 1;
        }
    }
    
    /// <summary>
    /// 現在表示中のサポーターをリロードする
    /// </summary>
    public void Reload()
    {
        // Passed to each entry and to the detail dialog as clickReload. It is ignored while a
        // rebuild or an earlier reload is still pending.
        if (!isRefresh)
        {
            return;
        }
        
        if (!this.enabled)
        {
            return;
        }

        // Disabling the component stops Update until OtomoUnlockCondition enables it again;
        // clearing isRefresh blocks input until the rebuild ends.
        this.enabled = false;
        isRefresh    = false;

        if (this.menuController != null)
        {
            this.menuController.UserInfoUpdate();
            this.menuController.SetSupporter();
        }

        // Fetches the conditions again, which leads to a rebuild that keeps the scroll position.
        CheckOtomoCondition();
    }

    /// <summary>
    /// スクロールビューをリフレッシュする
    /// </summary>
    private void Refresh(bool positionDefault = false)
    {
        // Hides the scroll view now; ViewSupporterList shows it again when it finishes with at
        // least one entry.
        ViewScroll(false);

        isRefresh = false;
        // true resets to the default start. false saves the current position and clip offset, and
        // ViewScrollResetPosition applies them after the rebuild.
        if (positionDefault)
        {
            panelLocalPosition = new Vector3(-340.0f, -2.0f, 0);
            panelClipOffset    = new Vector2(340.0f, 0);
        }
        else
        {
            panelLocalPosition = uiScrollObject.transform.localPosition;
            panelClipOffset    = uiScrollView.panel.clipOffset;
        }
        
        // Updates the rarity buttons, since selectedRare may have changed.
        SetSortRare();
        
        StartCoroutine("ViewSupporterList");
    }
    

    /// <summary>
    /// 閉じる
    /// </summary>
    public override void Close(GameObject go)
    {
        // Close is ignored while the list is rebuilding or an unlock is running. Otherwise the
        // menu's user info and supporter display are updated before the base Close runs.
        if (!isRefresh)
        {
            return;
        }
        
        if (isUnlockExe)
        {
            return;
        }
        if (this.menuController != null)
        {
            this.menuController.UserInfoUpdate();
            this.menuController.SetSupporter();
        }
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    /// <summary>
    /// サポーターのレベル詳細画面に飛ぶ
    /// </summary>
    public void OnClickLevel(SupporterBase supporterBase, bool unlockCondition = false)
    {
        if (!isRefresh)
        {
            return;
        }
        
        // viewChange being true means a rebuild is pending.
        if (isSupporterLevel || isUnlockExe || viewChange)
        {
            return;
        }

        // Hides the list while the detail dialog is open.
        ViewScroll(false);

        isSupporterLevel = true;
        
        // レベル詳細画面
        GameObject obj = DialogController.Open(gameObject, "Supporter/Otomolevel", false);
        // The dialog component sits on the child named DialogBase.childName of the opened object.
        // Its callbacks send reload and unlock requests back to this dialog.
        Otomolevel otomolevel = obj.transform.FindChild(DialogBase.childName).GetComponent<Otomolevel>();
        otomolevel.supporterBase   = supporterBase;
        otomolevel.clickReload     = Reload;
        otomolevel.clickUnLock     = OnClickUnlock;
        otomolevel.unlockCondition = unlockCondition;
        otomolevel.isUnClickLocked = IsSupporterSutatusLock();
        // DrawStart is called only after all fields are set.
        otomolevel.DrawStart(DefaultStatusTab());

        isSupporterLevel = false;
    }
    
    /// <summary>
    /// Tab that the detail dialog opens first; virtual, so a subclass can pick another.
    /// </summary>
    protected virtual Otomolevel.Tab DefaultStatusTab()
    {
        return Otomolevel.Tab.Alone;
    }

    /// <summary>
    /// サポーターの解放を行おうとする
    /// </summary>
    public void OnClickUnlock(SupporterBase supporterBase, bool unlockCondition = false, GameObject go = null)
    {
        if (!isRefresh)
        {
            return;
        }
        
        // 実行中防止
        if (isUnlockExe)
        {
            return;
        }

        // Set before the coroutine starts, so a second click is refused at once; it is cleared
        // only after all requests succeed.
        isUnlockExe = true;
        
        // Starting a coroutine by name accepts one argument, so the values are packed into a
        // dictionary. The booleans go in as strings and are parsed back with ToBool.
        Dictionary<string,object> unLockInfo = new Dictionary<string, object>();
        unLockInfo["unlockCondition"]    = unlockCondition.ToString();
        unLockInfo["detailSupporterBase"]      = supporterBase;
        unLockInfo["detailGameObject"]   = go;
        // A non-null go means the call came from an open detail view, which is replaced after the
        // unlock.
        unLockInfo["isOpenDetail"]       = (go != null).ToString();
        StartCoroutine("OtomoUnlockExe", unLockInfo);
    }
    
    /// <summary>
    /// おともを解放する
    /// </summary>
    private IEnumerator OtomoUnlockExe(Dictionary<string,object> unLockInfo)
    {
        bool           unlockCondition = unLockInfo["unlockCondition"]    .ToBool();
        SupporterBase        supporterBase   = (SupporterBase)unLockInfo["detailSupporterBase"];
        GameObject     detailGameObject= (GameObject)unLockInfo["detailGameObject"];
        bool           isOpenDetail    = unLockInfo["isOpenDetail"]       .ToBool();

        // 常設データを最新のものにする
        RequestController request = RequestController.Create(Api.RequestApi.MasterServer);
        // Refreshes the master data from the server before anything is spent. On any request error
        // the Title scene is loaded and the coroutine ends.
        request.errorDialogParent = this.gameObject;
        yield return StartCoroutine(request.SendRequest());
        
        if (request.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }
        
        // Both consume requests send the character id under "id".
        Dictionary<string, string> dataSet = new Dictionary<string,string>();
        dataSet.Add("id", supporterBase.character_id.ToString());

        // When unlockCondition is true, medals are spent and the new medal total is stored;
        // otherwise coins are spent and the three coin totals are stored.
        if (unlockCondition)
        {
            // 解放条件を満たす場合は解放条件消費
            request = RequestController.Create(Api.RequestApi.ConsumeMedal, dataSet);
            request.errorDialogParent = this.gameObject;
            yield return StartCoroutine(request.SendRequest());
            
            if (request.error)
            {
                SceneLoader.LoadLevel("Title", false);
                yield break;
            }
            
            GameData.userData.Set(Api.Key.Medal, request.apiResult["medal"]);
        }
        else
        {
            // 解放条件を満たさない場合は金貨消費
            request = RequestController.Create(Api.RequestApi.ConsumeCoinSupporter, dataSet);
            request.errorDialogParent = this.gameObject;
            yield return StartCoroutine(request.SendRequest());
            
	        if (request.error)
	        {
                SceneLoader.LoadLevel("Title", false);
	            yield break;
	        }
            
            GameData.userData.Set(Api.Key.CoinGive, request.apiResult["coin_give"]);
            GameData.userData.Set(Api.Key.CoinPurchase, request.apiResult["coin_purchase"]);
            GameData.userData.Set(Api.Key.CoinSum, request.apiResult["coin_sum"]);
        }
        
        // サポーター情報の更新
        Dictionary<string, object> temp = new Dictionary<string,object>();
        // request now refers to whichever consume request ran. Its result gives the unlocked id
        // and level, which are stored with num 1 into the cached character list, matched on "id".
        temp.Add("id", request.apiResult["id"].ToString());
        temp.Add("lv", request.apiResult["lv"].ToString());
        temp.Add("num", 1);

        GameData.userData.SetListValue(Api.Key.Character, temp, "id");
        // The owned count changes with the character list, so the label is updated.
        OtomoAmount();
        
        // バーゲン情報の更新
        BargainStatus.UpdateBargainStatusFromApiResult(request.apiResult);

        if (this.menuController != null)
        {
            this.menuController.UserInfoUpdate();
        }
        
        // Must be cleared before OnClickLevel below, which returns early while it is true.
        isUnlockExe = false;

        // The condition passed on comes from the conditions cached at the last fetch. The old
        // detail object is destroyed after the new dialog opens.
        if (isOpenDetail)
        {
            OnClickLevel(supporterBase, CheckSupporterReleaseCondition(supporterBase));
            
            Destroy(detailGameObject);
        }
        yield break;
    }
    
    /// <summary>
    /// サポーターの解放条件をチェックする
    /// </summary>
    /// <param name="sb"></param>
    private bool CheckSupporterReleaseCondition(SupporterBase sb)
    {
        if (listSupporterCondition == null)
        {
            return true;
        }

        if (listSupporterCondition.Count <= 0)
        {
            return true;
        }
        
        string supporterIdKey = sb.character_id.ToString();

        if (!listSupporterCondition.ContainsKey(supporterIdKey))
        {
            return true;
        }
        
        return listSupporterCondition[supporterIdKey].ToBool();
    }

    /// <summary>
    /// Clears viewChange so that no rebuild runs with the old conditions, then fetches new ones;
    /// virtual for subclasses.
    /// </summary>
    protected virtual void CheckOtomoCondition()
    {
        viewChange      = false;
        StartCoroutine("OtomoUnlockCondition");
    }
    
    /// <summary>
    /// おともの解放条件の確認
    /// </summary>
    private IEnumerator OtomoUnlockCondition()
    {
        // サポーターの解放条件取得
        RequestController request = RequestController.Create(Api.RequestApi.GetSupporterCondition);
        request.errorDialogParent = this.gameObject;
        yield return StartCoroutine(request.SendRequest());

        if (request.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        // The value under "supporter_condition" must be a dictionary with string keys and object
        // values, or the cast throws.
        listSupporterCondition = (Dictionary<string,object>)request.apiResult["supporter_condition"];
        // Raising viewChange and enabling the component again makes the next Update rebuild the
        // list.
        viewChange = true;
        this.enabled = true;
        yield break;
    }

    /// <summary>
    /// ソート情報からレアリティメニューを表示
    /// </summary>
    private void SetSortRare()
    {
        // Toggles only the rarities that have On/Off backgrounds: the selected one shows On and
        // hides Off, and the others do the reverse.
        foreach (KeyValuePair<int, GameObject> pair in sortRareListOff)
        {
            if (pair.Key == this.selectedRare)
            {
                sortRareListOn[pair.Key].SetActive(true);
                pair.Value.SetActive(false);
            }
            else
            {
                sortRareListOn[pair.Key].SetActive(false);
                pair.Value.SetActive(true);
            }
        }
    }
    
    /// ScrollView一覧を表示する
    public void OnClickViewScroll()
    {
        // Used as the sort dialog's close callback to show the list again.
        ViewScroll(true);
    }

    public void OnClickSortChange(GameObject go)
    {
        if (!isRefresh)
        {
            return;
        }

        // Hides the list while the sort dialog is open.
        ViewScroll(false);

        OpenSortChange();
    }

    protected virtual void OpenSortChange()
    {
        GameObject goSortChange = DialogController.Open(gameObject, "SortChange", false);
        // SortChange is added at runtime to the dialog's child and given two callbacks: closing
        // shows the list, and refreshing updates the labels and rebuilds the list at the default
        // position.
        SortChange sortChange = goSortChange.transform.Find(DialogBase.childName).gameObject.AddComponent<SortChange>();
        sortChange.delegateClickClose   = OnClickViewScroll;
        sortChange.delegateClickRefresh = OnClickSortClose;
        sortChange.Draw(SortChange.SortType.Supporter);
    }

    public void OnClickSortClose()
    {
        // Reads the new settings into the fields and labels before Refresh(true) rebuilds with
        // them.
        SetSortSkillLabel();
        Refresh(true);
    }

    /// <summary>
    /// ソートのパラメータをセット
    /// </summary>
    protected virtual void SetSortSkillParameter()
    {
        // Reads without KeyExists checks; SetSortDefault has already stored these keys.
        sortSkillCategory = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterSkill).ToInt();
        sortSkillKind     = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterTab).ToInt();
        sortIsHas         = GamePlayerPrefs.Get(GamePlayerPrefs.SortSupporterOnlyHas).ToBool();
    }

    /// <summary>
    /// ソートのラベルを更新する
    /// </summary>
    private void SetSortSkillLabel()
    {
        SetSortSkillParameter();
        
        // Kind 1 labels the battle filter used in ViewSupporterList, and any other value labels
        // the solo filter.
        sortLabel1.text = sortSkillKind == 1 ? L10n.Get("みんなでラン") : L10n.Get("ひとりでラン");
        sortLabel3.text = EffectView.GetCategoryName((EffectView.Category)sortSkillCategory);
        sortLabel4.text = sortIsHas ? L10n.Get("所持おとものみ表示") : L10n.Get("全おとも表示");
    }
    
    /// <summary>
    /// Each rarity handler passes one fixed rarity to SortRare.
    /// </summary>
    public void OnClickSortRare1(GameObject go)
    {
        SortRare((int)DefaultData.Rare.Normal);
    }

    public void OnClickSortRare2(GameObject go)
    {
        SortRare((int)DefaultData.Rare.Rare);
    }

    public void OnClickSortRare3(GameObject go)
    {
        SortRare((int)DefaultData.Rare.SRare);
    }

    public void OnClickSortRare4(GameObject go)
    {
        SortRare((int)DefaultData.Rare.SSRare);
    }
    
    public void OnClickSortRare9(GameObject go)
    {
        SortRare((int)DefaultData.Rare.Special);
    }
    
    /// <summary>
    /// レアリティの切り替えのためのコルーチンを実行する
    /// </summary>
    private void SortRare(int rare)
    {
        // Ignored while a rebuild runs, and also when the rarity is already selected.
        if (!isRefresh)
        {
            return;
        }
        
        if (this.selectedRare == rare)
        {
            return;
        }

        this.selectedRare = rare;

        // Plays a voice for the new rarity; a value without a case plays nothing.
        switch (this.selectedRare)
        {
            case 9:
                AudioUtil.PlaySingleVoice(AudioUtil.Words.Special);
                break;
                
            case 4:
                AudioUtil.PlaySingleVoice(AudioUtil.Words.SSRare);
                break;
                
            case 3:
                AudioUtil.PlaySingleVoice(AudioUtil.Words.SRare);
                break;
                    
            case 2:
                AudioUtil.PlaySingleVoice(AudioUtil.Words.Rare);
                break;
                    
            case 1:
                AudioUtil.PlaySingleVoice(AudioUtil.Words.Normal);
                break;
        }

        // The choice is saved before the rebuild, and Refresh(true) starts the new rarity at its
        // default position.
        SaveSortRare();
        
        Refresh(true);
    }

    /// <summary>
    /// Virtual, so a subclass can store the rarity under another key.
    /// </summary>
    protected virtual void SaveSortRare()
    {
        GamePlayerPrefs.Save(GamePlayerPrefs.SupporterSortRare, selectedRare.ToString());
    }

    /// <summary>
    /// サポーターリストを表示させる
    /// </summary>
    private IEnumerator ViewSupporterList()
    {
        // Blocks input for the whole rebuild; it is set true again only at the end.
        isRefresh = false;
        noneSupporter.SetActive(false);

        enableSupporterCount = 0;

        // 1フレーム目は非表示だけ
        ViewScroll(false);
        ViewScrollAlpha(false);
        // The first frame only hides the view.
        yield return null;

        // 全部非表示
        foreach (KeyValuePair<int, GameObject> pair in dictGrid)
        {
            pair.Value.SetActive(false);
        }

        // Grid for the selected rarity; dictGrid must hold that rarity, or the indexer throws.
        GameObject parentObj = dictGrid[selectedRare];

        // Entries for a rarity are instantiated only on its first display, and dictSupporterBoxAll
        // records that. Later rebuilds reuse the entries and only filter them again.
        if (!dictSupporterBoxAll.ContainsKey(selectedRare))
        {
            Vector3 pos = Vector3.zero;
            Vector3 sca = Vector3.one;

            Quaternion qi = Quaternion.identity;

            // Master rows whose "rare" field parses to the selected rarity.
            List<Dictionary<string, string>> tmpListRare = listSupporterBase.FindAll(delegate (Dictionary<string,string> d)
            {
                return d["rare"].ToInt() == selectedRare;
            });
            
            foreach (SupporterBase tmpSb in tmpListRare)
            {
                GameObject prefab = GameObject.Instantiate(prefabSupporter) as GameObject;
                // Each entry is parented first, then its local transform is reset, so it sits at
                // identity under the grid until UIGrid repositions it.
                prefab.transform.parent = parentObj.transform;
                prefab.transform.localPosition = pos;
                prefab.transform.localRotation = qi;
                prefab.transform.localScale = sca;
                prefab.name = string.Format("Supporter{0}", tmpSb.character_id);
                
                SupporterStatus supporterStatus         = prefab.GetComponent<SupporterStatus>();
                supporterStatus.supporterBase = tmpSb;
                supporterStatus.dialogParent  = gameObject;
                supporterStatus.clickReload   = Reload;
                supporterStatus.clickUnLock   = OnClickUnlock;
                supporterStatus.clickLevel    = OnClickLevel;

                // The unlock state and lock flag are computed when the entry is created; the
                // unlock state is computed again for each shown entry below.
                supporterStatus.unlockCondition = CheckSupporterReleaseCondition(supporterStatus.supporterBase);
                supporterStatus.isUnClickLocked = IsSupporterSutatusLock();
                
                supporterStatus.Draw();
            }

            dictSupporterBoxAll[selectedRare] = true;
            yield return null;
        }

        string effectKey = string.Empty;
        // Each child is hidden, then shown again only if it passes every filter in order:
        // ownership, rarity, mode key and category.
        foreach (Transform child in parentObj.transform)
        {
            GameObject obj = child.gameObject;
            obj.SetActive(false);

            SupporterStatus supporterStatus = obj.GetComponent<SupporterStatus>();

            // With only-owned on, an entry is kept if it is owned or marked new.
            if (sortIsHas && !supporterStatus.IsHasSupporter() && !supporterStatus.IsNew())
            {
                continue;
            }

            if (supporterStatus.GetRare() != selectedRare)
            {
                continue;
            }

            // For example, supporter 12 in battle mode gives "12_battle", which matches the key
            // built in Awake.
            effectKey = string.Format("{0}_", supporterStatus.GetSupporterId());
            if (sortSkillKind == 1)
            {
                effectKey = string.Format("{0}battle", effectKey);
            }
            else
            {
                effectKey = string.Format("{0}alone", effectKey);
            }
            
            if (!dictSupporterSkillAll.ContainsKey(effectKey))
            {
                continue;
            }
            
            // Category 0 turns this filter off; otherwise the supporter's category set must
            // contain the selected category.
            if (sortSkillCategory > 0)
            {
                if (!dictSupporterSkillAll[effectKey].ContainsKey(sortSkillCategory))
                {
                    continue;
                }
            }


            // The unlock state is recomputed and the entry redrawn each time it is shown, so
            // conditions fetched by a reload take effect.
            supporterStatus.unlockCondition = CheckSupporterReleaseCondition(supporterStatus.supporterBase);
            supporterStatus.isChange = false;
            supporterStatus.Draw();
            
            obj.SetActive(true);

            enableSupporterCount++;
            // Yields after every second shown entry to spread drawing across frames; 5 entries
            // cause 2 such yields.
            if (enableSupporterCount % 2 == 0)
            {
                yield return null;
            }
        }

        // When nothing passes, the empty notice is shown and the scroll view stays hidden.
        if (enableSupporterCount == 0)
        {
            noneSupporter.SetActive(true);
        }
        else
        {
            ViewScroll(true);

            // The grid repositions once active. One frame later the scroll view is reset and the
            // saved or default position is applied, and one frame after that it fades in, so the
            // jump is never seen.
            parentObj.GetComponent<UIGrid>().repositionNow = true;
            parentObj.SetActive(true);
            yield return null;
            ViewScrollResetPosition();
            yield return null;
            ViewScrollAlpha(true);
        }

        yield return null;
        // Input is accepted again from here.
        isRefresh = true;
        yield break;
    }

    /// <summary>
    /// Value given to entries and to the detail dialog as isUnClickLocked; false here, and virtual
    /// for subclasses.
    /// </summary>
    protected virtual bool IsSupporterSutatusLock()
    {
        return false;
    }
    
    /// <summary>
    /// Arrows are shown only with more than four entries, the same four used in Update's threshold.
    /// </summary>
    private bool IsArrowPanal()
    {
        return enableSupporterCount > 4;
    }
    
    /// ScrollViewを表示させる
    private void ViewScroll(bool isView)
    {
        // The arrow panel needs both a visible list and more than four entries.
        uiScrollObject.SetActive(isView);
        arrowPanel.SetActive(isView && IsArrowPanal());
    }

    private void ViewScrollResetPosition()
    {
        // Resets the scroll view first, then applies the saved or default panel position and clip
        // offset.
        uiScrollView.ResetPosition();
        uiScrollObject   .transform.localPosition = panelLocalPosition;
        uiScrollView.panel.clipOffset             = panelClipOffset;
    }
    
    private void ViewScrollAlpha(bool isView)
    {
        // Alpha hides the content while it stays active, so the grids can lay out before they are
        // seen.
        uiScrollObject.GetComponent<UIPanel>().alpha = (isView ? 1 : 0);
        arrowPanel.GetComponent<UIPanel>().alpha     = (isView ? 1 : 0);
    }

    /// <summary>
    /// Shows the owned count over the master count: 12 owned out of 40 gives "12/40". Returns when
    /// the Amount node is missing; its Detail child must exist.
    /// </summary>
    private void OtomoAmount()
    {
        Transform tran = base.transform.FindChild("BG/Title/Amount");
        if(tran == null)
        {
            return;
        }
        UILabel label = tran.gameObject.GetComponent<UILabel>();
        UILabel detail = tran.gameObject.transform.FindChild("Detail").gameObject.GetComponent<UILabel>();
        // This local list hides the field of the same name and reads the master again.
        List<Dictionary<string, string>> listSupporterBase = GameData.masterData.GetList("supporter_base");
        List<Dictionary<string, object>> listCharacter = GameData.userData.GetList(Api.Key.Character);
        label.text = L10n.Get("所持おとも");
        detail.text = string.Format("{0}/{1}", listCharacter.Count, listSupporterBase.Count);
    }
    
}
