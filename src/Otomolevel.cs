/*
 * Shows one supporter character's detail dialog: portrait, name, rarity, current and maximum level
 * digits, up to three effect rows on a solo tab and on a battle tab, and a tab listing the
 * characters needed to unlock it. A caller sets supporterBase and the delegates, then calls
 * DrawStart. DrawStart runs SetStatus once to cache child objects and resolve the effect master
 * rows, then raises viewChange; the next Update works out the locked state and starts
 * GetSupporterLevel, which fetches current, next and max parameters from the server and fills the
 * rows and buttons. Level-up runs LevelUP, then SupporterLevelUp, which updates user data and
 * calls DrawStart again with animation flags set. Unlocking is handed to the clickUnLock delegate,
 * and Close invokes clickReload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Otomolevel : DialogBase
{
    /// <summary>
    /// Replaced in SetStatus by the supporter_effect master row whose character_id matches
    /// supporterBase; effect1..effect3 feed the solo tab and effect4..effect6 feed the battle tab.
    /// </summary>
    public SupporterEffect supporterEffect = null;
    /// <summary>
    /// Must be assigned before DrawStart, because SetStatus, Update and every request read its
    /// character_id, prices and prerequisite fields.
    /// </summary>
    public SupporterBase supporterBase = null;
    /// <summary>
    /// Invoked unconditionally by Close, so it must be set before the dialog can be closed.
    /// </summary>
    public ClickReloadSupporter clickReload = null;
    /// <summary>
    /// Called with supporterBase, unlockCondition and the dialog's parent object, either directly
    /// for a medal unlock or from the release dialog.
    /// </summary>
    public ClickUnLockSupporter clickUnLock = null;
    /// <summary>
    /// When true, the ButtonGetMedalOn object is used and wired for a medal unlock, the coin unlock
    /// button stays hidden and the Release tab is not offered.
    /// </summary>
    public bool unlockCondition = false;
    /// <summary>
    /// When true, the level-up and both unlock buttons are hidden and never given click handlers,
    /// both in SetStatus and again after each level fetch.
    /// </summary>
    public bool isUnClickLocked = false;
    /// <summary>
    /// Starts as true, so LevelUP and Close both return early until the first GetSupporterLevel run
    /// finishes and clears it; it is set again while a level-up request chain is running.
    /// </summary>
    private bool isLvUpExec = true;

    /// <summary>
    /// Medal price of the next level, taken from the current status of the last fetch. It stays 0
    /// while the character is locked, and LevelUP refuses to act while it is 0 or less.
    /// </summary>
    private int Next_Lebelup_Medal = 0;
    /// <summary>
    /// Raised by DrawStart and consumed by the next Update, so a redraw happens at most once per
    /// frame.
    /// </summary>
    private bool viewChange = false;
    private bool viewLevelUp = false;
    private bool formated = false;
    /// <summary>
    /// Set by SupporterLevelUp so that the GetSupporterLevel run started by its DrawStart plays the
    /// voice and star animation at its end.
    /// </summary>
    private bool isNeedAnim = false;
    /// <summary>
    /// Set to 300 when the level-up text is shown and decremented once per frame while positive.
    /// </summary>
    private int countDown = 0;

    private MenuController menuController = null;
    private GameObject locked = null;
    private GameObject buttonLvUp = null;
    private GameObject buttonUnLock = null;
    private GameObject buttonUnLockMedal = null;
    private UILabel lockedPrice = null;
    private GameObject lvGauge = null;
    private GameObject lvUp = null;
    private GameObject lv1 = null;
    private GameObject lv10 = null;
    private GameObject lvFlash = null;
    private GameObject lvStart1 = null;
    private GameObject lvStart2 = null;
    private GameObject lvStart3 = null;
    private GameObject lvStart4 = null;
    private GameObject lvStart5 = null;
    private UILabel priceLabel = null;
    private UISprite selectedBG = null;
    private GameObject selectedStatus = null;
    private UISprite selectedStatusBG = null;
    private GameObject noEffectText = null;
    private GameObject starAnim = null;
    private GameObject lvUpAnim = null;
    /// <summary>
    /// True when any solo effect view carries release text; SetTabStatus then shows the On caution
    /// button and wires it, otherwise Off with pressing disabled.
    /// </summary>
    private bool isSkillCoutionAlone = false;
    private bool isSkillCoutionBattle = false;

    /// <summary>
    /// True when the user's character list has no entry for this character id; recomputed on every
    /// viewChange before the level fetch reads it.
    /// </summary>
    private bool isLocked = true;
    /// <summary>
    /// Blocks a second OtomoUnlock while one is in progress. The shortage and release-dialog paths
    /// clear it again.
    /// </summary>
    private bool isUnLockExec = false;
    /// <summary>
    /// Makes SetTabStatus cache objects and wire caution buttons only once per dialog instance.
    /// </summary>
    private bool isSetTabStatus = false;
    private bool isTabBattle = false;
    /// <summary>
    /// Keys are slot numbers 1 to 3 matching effect1..effect3. A slot whose effect id is 0 is
    /// absent, so keys can have gaps, such as only 1 and 3.
    /// </summary>
    private Dictionary<int, EffectBase> listEffectBase = new Dictionary<int, EffectBase>();
    private Dictionary<int, List<EffectView>> listEffectView = new Dictionary<int, List<EffectView>>();
    /// <summary>
    /// Battle slots use the same keys 1 to 3, but slot n holds effect n+3, so server parameter keys
    /// are built with Key + 3.
    /// </summary>
    private Dictionary<int, EffectBase> listEffectBaseBattle = new Dictionary<int, EffectBase>();
    private Dictionary<int, List<EffectView>> listEffectViewBattle = new Dictionary<int, List<EffectView>>();
    private GameObject tabRelease = null;
    private GameObject tabAlone = null;
    private GameObject tabBattle = null;
    private GameObject tabReleaseOn = null;
    private GameObject tabAloneOn = null;
    private GameObject tabBattleOn = null;
    private GameObject bodyRelease = null;
    private GameObject bodyAlone = null;
    private GameObject bodyBattle = null;
    /// <summary>
    /// Only when true are the per-tab release-text checks run and the caution buttons set up.
    /// </summary>
    private bool isSkillCoution = true;

    public enum Tab
    {
        Release = 0,
        Alone,
        Battle
    }

    private Vector3 defaultStarToPos     = new Vector3(10f, 10f, 1f);   // 星の拡縮 To座標
    private Vector3 defaultStarFromPos   = new Vector3(0.1f, 0.1f, 1f); // 星の拡縮 From座標
    /// <summary>
    /// Every EffectViewSetting call first restores these positions; branches that show a single
    /// value then move Before onto the After position.
    /// </summary>
    private Vector3 beforeObjDefaultPosition = new Vector3(475f, -2f, 1f); //性能が一つしか変化しない場合
    private Vector3 afterObjDefaultPosition  = new Vector3(620f, -2f, 1f); //小数点以下が変わる場合を考慮して

    private bool isTabRelease = true;
    private bool isTabAlone = true;
    /// <summary>
    /// Default tab; DrawStart overwrites it, and ViewTab records whichever tab is actually shown.
    /// </summary>
    private Tab tabNo = Tab.Alone;

    /// <summary>
    /// Fills the fixed localized labels on the prerequisite and battle bodies once, when the dialog
    /// object wakes.
    /// </summary>
    protected override void Awake()
    {
        //固定メッセージ
        UILabel lockedCaution = transform.FindChild("BG/EffectTab/BodyMedalGet/LabelLock").GetComponent<UILabel>();
        UILabel otomo1Profile = transform.FindChild("BG/EffectTab/BodyMedalGet/Otomo1/LabelNoget").GetComponent<UILabel>();
        UILabel otomo2Profile = transform.FindChild("BG/EffectTab/BodyMedalGet/Otomo2/LabelNoget").GetComponent<UILabel>();
        UILabel otomo1Lv0 = transform.FindChild("BG/EffectTab/BodyMedalGet/Otomo1/LabelLv_1").GetComponent<UILabel>();
        UILabel otomo2Lv0 = transform.FindChild("BG/EffectTab/BodyMedalGet/Otomo2/LabelLv_1").GetComponent<UILabel>();
        UILabel noEffect  = transform.FindChild("BG/EffectTab/BodyBattle/NoEffectText").GetComponent<UILabel>();
        lockedCaution.text  = L10n.Get("※条件をクリアするとメダルでおともをゲットできます。");
        otomo1Profile.text  = L10n.Get("(まだゲットしていません)");
        otomo2Profile.text  = L10n.Get("(まだゲットしていません)");
        otomo1Lv0.text      = L10n.Get("(げんざい");
        otomo2Lv0.text      = L10n.Get("(げんざい");
        noEffect.text       = L10n.Get("みんなでランのスキルを持ってないゾ");

    }

    /// <summary>
    /// One-time setup: draws the portrait and texts, resolves effect master data into the four
    /// dictionaries, wires buttons and caches the level-display objects. Guarded by formated, so
    /// later DrawStart calls only redraw.
    /// </summary>
    private void SetStatus()
    {
        if (formated) return;

        GameObject noItemImg        = transform.FindChild("BG/TargetOtomo").gameObject;
        GameObject name             = transform.FindChild("BG/Name").gameObject;
        GameObject comment          = transform.FindChild("BG/Otomo_comment").gameObject;
        GameObject charaRareSpriteObj = transform.FindChild("BG/CharaRare").gameObject;

        // Switches the TargetOtomo image to this supporter's Enable artwork before the labels are
        // filled.
        AtlasChangeSupporter.Draw(noItemImg, supporterBase, AtlasChangeSupporter.TYPE.Enable);
        name.GetComponent<UILabel>().text = supporterBase.imgCharaNameAll;
        comment.GetComponent<UILabel>().text = supporterBase.text;
        charaRareSpriteObj.GetComponent<UISprite>().spriteName = supporterBase.imgRare;

        //画像
        noItemImg.SetActive(true);
        name.SetActive(true);
        comment.SetActive(true);
        charaRareSpriteObj.SetActive(true);

        //料金
        priceLabel = transform.FindChild("BG/Button/PriceLabel").GetComponent<UILabel>();

        //マスター取り出し　ここから--------------------------------------------------
        supporterEffect = (SupporterEffect)(GameData.masterData.GetList("supporter_effect").Find(d => d["character_id"] == supporterBase.character_id.ToString()));
        var list_effect_base = GameData.masterData.GetList("effect_base");
        // An effect id above 0 fills that slot with its effect_base row and that row's list of
        // views. Zero leaves the slot empty, and no row or caution check is made for it.
        if (supporterEffect.effect1 > 0)
        {
            int effect_id = (int)supporterEffect.effect1;
            listEffectBase[1] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectView[1] = listEffectBase[1].GetListEffectView();
        }
        if (supporterEffect.effect2 > 0)
        {
            int effect_id = (int)supporterEffect.effect2;
            listEffectBase[2] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectView[2] = listEffectBase[2].GetListEffectView();
        }
        if (supporterEffect.effect3 > 0)
        {
            int effect_id = (int)supporterEffect.effect3;
            listEffectBase[3] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectView[3] = listEffectBase[3].GetListEffectView();
        }
        // Stops checking once one slot reports release text. For example, if slot 1 has none and
        // slot 2 has some, the flag becomes true and slot 3 is never checked.
        foreach(KeyValuePair<int, List<EffectView>> particle in listEffectView) {
            if (isSkillCoution && isSkillCoutionAlone == false) {
                isSkillCoutionAlone = IsSkillCoution(particle.Value, EffectView.ReleaseTextType.Alone);
            }
        }

        // Battle effects 4 to 6 are stored under slots 1 to 3 of the battle dictionaries.
        if (supporterEffect.effect4 > 0)
        {
            int effect_id = (int)supporterEffect.effect4;
            listEffectBaseBattle[1] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectViewBattle[1] = listEffectBaseBattle[1].GetListEffectView();
        }
        if (supporterEffect.effect5 > 0)
        {
            int effect_id = (int)supporterEffect.effect5;
            listEffectBaseBattle[2] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectViewBattle[2] = listEffectBaseBattle[2].GetListEffectView();
        }
        if (supporterEffect.effect6 > 0)
        {
            int effect_id = (int)supporterEffect.effect6;
            listEffectBaseBattle[3] = (EffectBase)(list_effect_base.Find(d => d["effect_id"] == effect_id.ToString()));
            listEffectViewBattle[3] = listEffectBaseBattle[3].GetListEffectView();
        }
        foreach (KeyValuePair<int, List<EffectView>> particle in listEffectViewBattle) {
            if (isSkillCoution && isSkillCoutionBattle == false) {
                isSkillCoutionBattle = IsSkillCoution(particle.Value, EffectView.ReleaseTextType.Battle);
            }
        }

        // All tabs start hidden; Update turns on the ones that apply once the locked state is
        // known.
        isTabAlone = false;
        isTabBattle = false;
        isTabRelease = false;

        //閉じる
        GameObject closeButton = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeButton).onClick = Close;

        //解除 ここから----------------------------------------------------------
        buttonLvUp       = gameObject.transform.FindChild("BG/Button").gameObject;
        buttonUnLock     = gameObject.transform.FindChild("BG/ButtonGet").gameObject;
        // The medal unlock object differs by condition, and only the On variant receives the
        // OtomoUnlock handler below; the other variant gets only its price text.
        if (unlockCondition) {
            buttonUnLockMedal= gameObject.transform.FindChild("BG/ButtonGetMedalOn").gameObject;
        } else {
            buttonUnLockMedal= gameObject.transform.FindChild("BG/ButtonGetMedal").gameObject;
        }

        // Click handlers are attached only while clicks are allowed; otherwise all three buttons
        // are hidden and stay unwired.
        if (isUnClickLocked == false) {
            UIEventListener.Get(buttonLvUp).onClick = LevelUP;

            var priceLabelObj = buttonUnLock.transform.FindChild("PriceLabel").GetComponent<UILabel>();
            priceLabelObj.text = supporterBase.coin_price.ToString();
            UIEventListener.Get(buttonUnLock).onClick = OtomoUnlock;
            if (unlockCondition) UIEventListener.Get(buttonUnLockMedal).onClick = OtomoUnlock;

            var priceLabelObjMedal = buttonUnLockMedal.transform.FindChild("PriceLabel").GetComponent<UILabel>();
            priceLabelObjMedal.text = supporterBase.medal_price.ToString();
        } else {
            buttonLvUp.SetActive(false);
            buttonUnLock.SetActive(false);
            buttonUnLockMedal.SetActive(false);
        }

        //覚醒 ここから--------------------------------------------------
        //ラベル
        if (GameObject.Find("MenuController") != null)
        {
            menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
        }

        lvUp             = gameObject.transform.FindChild("BG/Lvup").gameObject;
        lv1              = lvUp.transform.FindChild("Before_1").gameObject;
        lv10             = lvUp.transform.FindChild("Before_10").gameObject;

        starAnim         = lvUp.transform.Find("Star_bl_pk").gameObject;
        lvUpAnim         = lvUp.transform.Find("LevelUp").gameObject;

        lvFlash          = lvUp.transform.FindChild("flash").gameObject;
        // The flash starts invisible and is set to full alpha only when a level-up is shown in
        // Update.
        lvFlash.GetComponent<UISprite>().alpha = 0f;

        noEffectText = transform.FindChild("BG/EffectTab/BodyBattle/NoEffectText").gameObject;

        formated = true;
    }

    /// <summary>
    /// Handles the two deferred requests: viewChange decides the locked state and tabs and starts
    /// the level fetch, and viewLevelUp starts the level-up text animation.
    /// </summary>
    protected override void Update()
    {
        if (viewChange)
        {
            viewChange = false;

            var otomo_list = GameData.userData.GetList(Api.Key.Character);
            // Owned characters are matched by comparing id strings; no match means the character
            // is locked.
            var supporterStatus = otomo_list.Find(d => d["id"].ToString() == supporterBase.character_id.ToString());

            isLocked = supporterStatus == null;

            // A locked character gets a level-1 placeholder status here, so the code below always
            // has a status.
            if (isLocked)
            {
                supporterStatus = new Dictionary<string, object>();
                supporterStatus["pid"] = 0;
                supporterStatus["user_id"] = 0;
                supporterStatus["id"] = supporterBase.character_id;
                supporterStatus["lv"] = "1";
                supporterStatus["num"] = "1";
                supporterStatus["created_at"] = "1970-01-01 00:00:00";
                supporterStatus["updated_at"] = "1970-01-01 00:00:00";
            }

            if (supporterStatus != null)
            {
                // Started by name, so the running level fetch is tied to this MonoBehaviour.
                StartCoroutine("GetSupporterLevel");
            }
            else
            {
                viewChange = true;
            }
            // Tab rules: Alone is always offered, Battle only when battle is enabled, and Release
            // only for a locked character without unlockCondition.
            isTabAlone = true;
            if (GameData.battle_enable) { isTabBattle = true; }
            if (isLocked  && unlockCondition == false) { isTabRelease = true; }

            // When Release is offered it is shown first, whatever tab DrawStart asked for, and
            // OnClickTabRelease also fills the prerequisite list.
            if (isTabRelease)
            {
                OnClickTabRelease(this.gameObject);
            }
            else 
            {
                ViewTab(tabNo);
            }
        }

        // Swaps in the level-up text sprite, lets its Animator play and shows the flash at full
        // alpha.
        if (this.viewLevelUp)
        {
            lvUp.transform.FindChild("LevelUp").GetComponent<UISprite>().spriteName = "crew_levelup_txt";
            lvUp.transform.FindChild("LevelUp").GetComponent<Animator>().enabled = true;
            lvFlash.GetComponent<UISprite>().alpha = 1f;
            this.viewLevelUp = false;
            this.countDown = 300;
        }

        if (countDown > 0)
        {
            this.countDown--;
        }
    }

    /// <summary>
    /// Public entry point. It records the wanted tab, runs the one-time setup and leaves the
    /// drawing to the next Update. SupporterLevelUp calls it again with Tab.Alone after each
    /// level-up.
    /// </summary>
    public void DrawStart(Tab setTab = Tab.Alone)
    {
        tabNo = setTab;
        SetStatus();
        viewChange = true;
    }

    /// <summary>
    /// Checks are ordered: locked characters, an unknown price and a running request all return
    /// silently, and only a real shortage gives feedback. For example, with a price of 50 and 40
    /// medals, the error sound plays and the shortage dialog opens.
    /// </summary>
    private void LevelUP(GameObject go)
    {
        if (isLocked == true) return;

        // 料金取得できていない
        if (Next_Lebelup_Medal <= 0) return;
        
        if (Next_Lebelup_Medal <= GameData.userData.GetInt(Api.Key.Medal))
        {
            // Prevents a second SupporterLevelUp chain while one is running or before the first
            // fetch has finished.
            if (isLvUpExec) return;
            isLvUpExec = true;
            StartCoroutine("SupporterLevelUp");
        }
        else
        {
            AudioPlayer.PlaySE("Error");
            DialogController.Open(this.gameObject, "Medal/MedalShortage", false);
        }
    }

    /// <summary>
    /// Fetches the level data for this character, converts each effect parameter for display, sets
    /// the button and level-digit state, draws both effect tabs, and finally releases isLvUpExec
    /// and plays any pending level-up animation.
    /// </summary>
    IEnumerator GetSupporterLevel()
    {
        // 今のお供のレベル取得
        var otomo_list = GameData.userData.GetList(Api.Key.Character);
        Dictionary<string, object> supporterStatus = otomo_list.Find(d => d["id"].ToString() == supporterBase.character_id.ToString());

        // A level-1 placeholder lets a locked character still be queried, sending level "1".
        if (supporterStatus == null)
        {
            supporterStatus = new Dictionary<string, object>();
            supporterStatus["pid"] = 0;
            supporterStatus["user_id"] = 0;
            supporterStatus["id"] = supporterBase.character_id;
            supporterStatus["lv"] = "1";
            supporterStatus["num"] = "1";
            supporterStatus["created_at"] = "1970-01-01 00:00:00";
            supporterStatus["updated_at"] = "1970-01-01 00:00:00";
        }
        var dataSet = new Dictionary<string, string>();
        dataSet.Add("id", supporterStatus["id"].ToString());
        dataSet.Add("level", supporterStatus["lv"].ToString());

        RequestController req = RequestController.Create(Api.RequestApi.GetSupporterLevel, dataSet);
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());
        // Any request failure loads the Title scene and ends this coroutine, so nothing below
        // runs.
        if (req.error)
        {
            SceneLoader.LoadLevel("Title");
            yield break;
        }

        var apiResult = req.apiResult;
        // current must be present, while max and next are optional; max is read only for solo
        // effects, and next only when the character is unlocked.
        var currentStatus = (Dictionary<string, object>)(apiResult["current"]);
        var maxStatus     = apiResult.ContainsKey("max") ? (Dictionary<string, object>)(apiResult["max"]) : null;
        var beforeEffectParams = new Dictionary<int, Dictionary<string, string>>();
        var afterEffectParams  = new Dictionary<int, Dictionary<string, string>>();
        var maxEffectParams    = new Dictionary<int, Dictionary<string, string>>();
        var beforeEffectParamsBattle = new Dictionary<int, Dictionary<string, string>>();
        var afterEffectParamsBattle  = new Dictionary<int, Dictionary<string, string>>();

        float resultEffectParam = 0f;
        foreach (var effect in listEffectBase)
        {
            // Solo slot n reads effect{n}_param. Each raw integer is passed with the slot number
            // to CalcSupproterEffectIndex, and the result is stored as a string together with the
            // effect's unit.
            string currentStatusParamKey = string.Format("effect{0}_param", effect.Key);
            if (currentStatus.ContainsKey(currentStatusParamKey))
            {
                resultEffectParam = supporterEffect.CalcSupproterEffectIndex(effect.Key, int.Parse(currentStatus[currentStatusParamKey].ToString()));
                var beforeEffectParam = new Dictionary<string, string>();
                beforeEffectParam["param"] = resultEffectParam.ToString();
                beforeEffectParam["unit"] = effect.Value.unit;
                beforeEffectParams[effect.Key] = beforeEffectParam;
            }
            if (maxStatus != null && maxStatus.ContainsKey(currentStatusParamKey))
            {
                resultEffectParam = supporterEffect.CalcSupproterEffectIndex(effect.Key, int.Parse(maxStatus[currentStatusParamKey].ToString()));
                var maxEffectParam = new Dictionary<string, string>();
                maxEffectParam["param"] = resultEffectParam.ToString();
                maxEffectParam["unit"] = effect.Value.unit;
                maxEffectParams[effect.Key] = maxEffectParam;
            }
        }

        foreach (var effect in listEffectBaseBattle)
        {
            // Battle slot n reads the key for effect n+3; for example, battle slot 2 reads
            // effect5_param and passes 5 to CalcSupproterEffectIndex.
            string currentStatusParamKey = string.Format("effect{0}_param", (effect.Key + 3));
            if (currentStatus.ContainsKey(currentStatusParamKey))
            {
                resultEffectParam = supporterEffect.CalcSupproterEffectIndex(effect.Key + 3, int.Parse(currentStatus[currentStatusParamKey].ToString()));
                var beforeEffectParam = new Dictionary<string, string>();
                beforeEffectParam["param"] = resultEffectParam.ToString();
                beforeEffectParam["unit"] = effect.Value.unit;
                beforeEffectParamsBattle[effect.Key] = beforeEffectParam;
            }
        }

        // A locked character shows the medal unlock button, plus the coin button only without
        // unlockCondition, and gets the mod_32 level background instead of mod_31.
        if (this.isLocked)
        {
            buttonLvUp.SetActive(false);
            buttonUnLockMedal.SetActive(true);
            if (unlockCondition == false) { buttonUnLock.SetActive(true); }
            var lvBg = lvUp.transform.FindChild("LvBG").gameObject.GetComponent<UISprite>();
            lvBg.spriteName = "mod_32";
        } else {
            var lvBg = lvUp.transform.FindChild("LvBG").gameObject.GetComponent<UISprite>();
            lvBg.spriteName = "mod_31";

            // The presence of next means another level exists, so the level-up button is offered.
            // Without it the character is at its top level and all three buttons are hidden.
            if (apiResult.ContainsKey("next"))
            {

                var nextStatus = (Dictionary<string, object>)(apiResult["next"]);
                foreach (var effect in listEffectBase)
                {
                    string nextStatusParamKey = string.Format("effect{0}_param", effect.Key);
                    if (nextStatus.ContainsKey(nextStatusParamKey))
                    {
                        resultEffectParam = supporterEffect.CalcSupproterEffectIndex(effect.Key, int.Parse(nextStatus[nextStatusParamKey].ToString()));
                        var afterEffectParam = new Dictionary<string, string>();
                        afterEffectParam["param"] = resultEffectParam.ToString();
                        afterEffectParam["unit"] = effect.Value.unit;
                        afterEffectParams[effect.Key] = afterEffectParam;
                    }
                }
                foreach (var effect in listEffectBaseBattle)
                {
                    string nextStatusParamKey = string.Format("effect{0}_param", (effect.Key + 3));
                    if (nextStatus.ContainsKey(nextStatusParamKey))
                    {
                        resultEffectParam = supporterEffect.CalcSupproterEffectIndex(effect.Key + 3, int.Parse(nextStatus[nextStatusParamKey].ToString()));
                        var afterEffectParam = new Dictionary<string, string>();
                        afterEffectParam["param"] = resultEffectParam.ToString();
                        afterEffectParam["unit"] = effect.Value.unit;
                        afterEffectParamsBattle[effect.Key] = afterEffectParam;
                    }
                }
                buttonUnLockMedal.SetActive(false);
                buttonUnLock.SetActive(false);
                buttonLvUp.SetActive(true);
            }
            else
            {
                buttonLvUp.SetActive(false);
                buttonUnLockMedal.SetActive(false);
                buttonUnLock.SetActive(false);
            }

            lvUp.SetActive(true);
            lv1.SetActive(true);

            // The level is zero-padded to two digits. Level 7 gives "07", so the tens sprite is
            // hidden and the ones sprite becomes score_num_7; level 12 shows score_num_1 and
            // score_num_2.
            string lvStr = int.Parse(supporterStatus["lv"].ToString()).ToString("D2");

            if (int.Parse(lvStr) < 10)
            {
                lv10.SetActive(false);
            }
            else
            {
                lv10.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", lvStr.Substring(0, 1));
                lv10.SetActive(true);
            }

            lv1.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", lvStr.Substring(1, 1));

            // The displayed price and the stored Next_Lebelup_Medal come from the same
            // current-status field that LevelUP later compares with the medal count.
            priceLabel.text = currentStatus["price"].ToString();
            Next_Lebelup_Medal = int.Parse(currentStatus["price"].ToString());

        }

        // The maximum level falls back to the current level when the server sends no max block.
        // For example, 25 shows score_num_2 for tens and score_num_5 for ones, and 8 hides the
        // tens digit.
        int maxLv = ObjectExtensions.ToInt(supporterStatus["lv"]);
        if (maxStatus != null) { maxLv = ObjectExtensions.ToInt(maxStatus["lv"]); }
        GameObject maxLv1Obj  = lvUp.transform.FindChild("MaxLevel_1").gameObject;
        GameObject maxLv10Obj = lvUp.transform.FindChild("MaxLevel_10").gameObject;
        if (maxLv > 0) 
        {
            maxLv1Obj.SetActive(true);
            maxLv1Obj.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", maxLv%10);
        }
        if (maxLv > 9) 
        {
            maxLv10Obj.SetActive(true);
            maxLv10Obj.GetComponent<UISprite>().spriteName = string.Format("score_num_{0}", maxLv/10);
        }
        else
        {
            maxLv10Obj.SetActive(false);
        }

        if (lvUp.activeSelf == false) { lvUp.SetActive(true); }
        // Applied after the locked and unlocked branches, so no-click mode overrides any button
        // they turned on.
        if (isUnClickLocked == true) {
            buttonLvUp.SetActive(false);
            buttonUnLock.SetActive(false);
            buttonUnLockMedal.SetActive(false);
        }

        GameObject effectParentTabAlone = transform.FindChild("BG/EffectTab/TabAlone").gameObject; 
        // cnt numbers the three UI rows Effect1 to Effect3 across all slots. For example, if slot
        // 1 has two views and slot 2 has two, rows 1 and 2 come from slot 1, row 3 from slot 2's
        // first view, and its second view is skipped by the repeated cnt check.
        int cnt = 1;
        foreach (KeyValuePair<int, List<EffectView>> particle in listEffectView)
        {
            //効果と内容をリスト化したもの
            foreach (var particleEffect in particle.Value)//EffectView
            {
                if (cnt > 3)
                {
                    break;
                }
                GameObject effectObj = transform.FindChild(string.Format("BG/EffectTab/BodyAlone/Effect{0}", cnt)).gameObject;
                // A slot with no parameters from the server gets an empty dictionary, which
                // EffectViewSetting sees as having no param key.
                var beforeEffectParam = beforeEffectParams.ContainsKey(particle.Key) ? beforeEffectParams[particle.Key] : new Dictionary<string, string>();
                var afterEffectParam  = afterEffectParams.ContainsKey(particle.Key)  ? afterEffectParams[particle.Key]  : new Dictionary<string, string>();
                var maxEffectParam    = maxEffectParams.ContainsKey(particle.Key)    ? maxEffectParams[particle.Key]    : new Dictionary<string, string>();
                EffectViewSetting(effectObj, particleEffect, beforeEffectParam, afterEffectParam, maxEffectParam, isLocked);
                cnt++;
            }
        }

        // Battle rows are counted again from 1 and show only text, with no before, after or max
        // values.
        cnt = 1;
        foreach (KeyValuePair<int, List<EffectView>> particle in listEffectViewBattle)
        {
            //効果と内容をリスト化したもの
            foreach (var particleEffect in particle.Value)//EffectView
            {
                if (cnt > 3)
                {
                    break;
                }
                GameObject effectObj = transform.FindChild(string.Format("BG/EffectTab/BodyBattle/Effect{0}", cnt)).gameObject;
                effectObj.SetActive(true);
                BattleEffectViewSetting(effectObj, particleEffect, isLocked);
                cnt++;
            }
        }

        if (noEffectText == null) noEffectText = transform.FindChild("BG/EffectTab/BodyBattle/NoEffectText").gameObject;

        // cnt still being 1 means no battle row was drawn, so the no-skill text is shown instead.
        if (cnt == 1)
        {
            if (noEffectText != null && noEffectText.activeSelf == false)
            {
                noEffectText.SetActive(true);
            }
        }
        else if (noEffectText != null && noEffectText.activeSelf == true)
        {
            noEffectText.SetActive(false);
        }

        effectParentTabAlone.SetActive(true);

        // Clearing this re-enables LevelUP and Close, since the fresh price and level are now in
        // place.
        isLvUpExec = false;
        // Waits one frame so the redrawn rows are active before the level-up voice and star
        // animation start.
        yield return 0;

        if (isNeedAnim)
        {
            VoicePlay("say_otomo_levelup");
            LvUpAnimationStart();
        }
    }

    /// <summary>
    /// Draws one solo effect row. It resets the value objects, picks one of four display cases from
    /// the locked flag and the before, after and max values, and registers the groups to alternate
    /// with ViewReplaceList.
    /// </summary>
    private void EffectViewSetting(GameObject parentEffect, EffectView effectView, Dictionary<string, string> beforeParam, Dictionary<string, string> afterParam, Dictionary<string, string> maxParam, bool isLocked)
    {
        GameObject bg = parentEffect.transform.FindChild("BgType1").gameObject;
        GameObject imageObj = parentEffect.transform.FindChild("Image").gameObject;

        GameObject beforeObj = parentEffect.transform.FindChild("Before").gameObject;
        GameObject arrowObj = parentEffect.transform.FindChild("Arrow").gameObject;
        GameObject afterObj = parentEffect.transform.FindChild("After").gameObject;

        bool isLowEffect = false;
        var parentEffectViewReplace = parentEffect.GetComponent<ViewReplaceList>();
        // The row object is reused on every redraw, so earlier replace groups and positions are
        // cleared before new ones are added.
        parentEffectViewReplace.Refresh();

        beforeObj.SetActive(false);
        arrowObj.SetActive(false);
        afterObj.SetActive(false);
        beforeObj.transform.localPosition = beforeObjDefaultPosition;
        afterObj.transform.localPosition = afterObjDefaultPosition;

        GameObject effectTextObj;
        // Rows without a numeric parameter use the TextFull label and show no values at all.
        if (effectView.IsViewParameter())
        {
            effectTextObj = parentEffect.transform.FindChild("Text").gameObject;

            // Cases: locked shows one current value; unlocked with no next value shows one orange
            // value at the top level; equal before and after shows one value; otherwise before,
            // arrow and after are shown together.
            if (isLocked)
            {
                // beforeObjに合わせる
                beforeObj.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(beforeParam["param"]) * effectView.ViewFactor(), beforeParam["unit"]);
                beforeObj.transform.localPosition = afterObj.transform.localPosition;
                beforeObj.SetActive(true);
                // Comparison is between the formatted strings, so differing text means the current
                // value is below the maximum and the max label is added as an alternating group.
                if (maxParam.ContainsKey("param") && beforeParam["param"] != maxParam["param"]) {
                    isLowEffect = true;
                    parentEffectViewReplace.AddReplaceList(new List<GameObject>{beforeObj});
                }

            }
            else if (afterParam.ContainsKey("param") == false)
            {
                var lbl = beforeObj.GetComponent<UILabel>();
                lbl.color = Color.white;
                // The NGUI color code in the text decides the color; the label color is set to
                // white so the code's color is not tinted.
                lbl.text = string.Format("[e46400]{0}{1}", float.Parse(beforeParam["param"]) * effectView.ViewFactor(), beforeParam["unit"]);
                beforeObj.transform.localPosition = afterObj.transform.localPosition;
                beforeObj.SetActive(true);
            }
            else if (beforeParam["param"] == afterParam["param"])
            {
                // beforeObjに合わせる
                beforeObj.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(afterParam["param"]) * effectView.ViewFactor(), afterParam["unit"]);
                beforeObj.transform.localPosition = afterObj.transform.localPosition;
                beforeObj.SetActive(true);
                if (maxParam.ContainsKey("param") && beforeParam["param"] != maxParam["param"]) {
                    isLowEffect = true;
                    parentEffectViewReplace.AddReplaceList(new List<GameObject>{beforeObj});
                }
            }
            else
            {
                beforeObj.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(beforeParam["param"]) * effectView.ViewFactor(), beforeParam["unit"]);
                afterObj.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(afterParam["param"]) * effectView.ViewFactor(), afterParam["unit"]);
                beforeObj.SetActive(true);
                arrowObj.SetActive(true);
                afterObj.SetActive(true);
                // A before-to-after change always counts as below the maximum, so the max line
                // joins the alternation whenever a max value is known.
                isLowEffect = true;
                parentEffectViewReplace.AddReplaceList(new List<GameObject>{beforeObj,arrowObj,afterObj});
            }
            // The max line appears only when both a gap to the maximum was found and the server
            // sent a max value.
            if (isLowEffect == true && maxParam.ContainsKey("param"))
            {
                var lmlObj = parentEffect.transform.FindChild("MaxLevelText").gameObject;
                var lmsObj = parentEffect.transform.FindChild("MaxLevelScore").gameObject;
                lmsObj.GetComponent<UILabel>().text = string.Format("{0}{1}", float.Parse(maxParam["param"]) * effectView.ViewFactor(), maxParam["unit"]);
                lmlObj.GetComponent<UILabel>().text = L10n.Get("さいだい");
                parentEffectViewReplace.AddReplaceList(new List<GameObject>{lmlObj,lmsObj});
            }
        }
        else
        {
            effectTextObj = parentEffect.transform.FindChild("TextFull").gameObject;
        }

        parentEffect.GetComponent<UISprite>().spriteName = effectView.CategorySpriteName();
        bg.GetComponent<UISprite>().spriteName = effectView.BgSpriteName();
        imageObj.GetComponent<UISprite>().spriteName = effectView.CategoryImageSpriteName();
        effectTextObj.GetComponent<UILabel>().text = effectView.comment;
        bg.SetActive(true);
        imageObj.SetActive(true);
        effectTextObj.SetActive(true);
        parentEffect.SetActive(true);
        parentEffectViewReplace.BeginDraw();
    }

    /// <summary>
    /// Reshapes a solo-style row into a one-line battle description: the Text label becomes
    /// left-aligned at 590 by 26, the background and value objects are hidden, and the text comes
    /// from comment2. The caller activates the row itself.
    /// </summary>
    private void BattleEffectViewSetting(GameObject parentEffect, EffectView effectView, bool isLocked)
    {
        GameObject bg       = parentEffect.transform.FindChild("BgType1").gameObject;
        GameObject imageObj = parentEffect.transform.FindChild("Image").gameObject;

        GameObject beforeObj = parentEffect.transform.FindChild("Before").gameObject;
        GameObject arrowObj  = parentEffect.transform.FindChild("Arrow").gameObject;
        GameObject afterObj  = parentEffect.transform.FindChild("After").gameObject;
        GameObject textObj   = parentEffect.transform.FindChild("Text").gameObject;

        // 戦闘用演出を表示する場合
        // 詳細用表示を変更
        UILabel editTextUOILabel = textObj.GetComponent<UILabel>();
        editTextUOILabel.alignment = NGUIText.Alignment.Left;
        UIWidget editTextUIWidget = editTextUOILabel.GetComponent<UIWidget>();
        editTextUIWidget.width = 590;
        editTextUIWidget.height = 26;
        bg.SetActive(false);
        beforeObj.SetActive(false);
        afterObj.SetActive(false);
        arrowObj.SetActive(false);

        parentEffect.GetComponent<UISprite>().spriteName = effectView.CategorySpriteName();
        textObj.GetComponent<UILabel>().text = effectView.comment2;
        imageObj.GetComponent<UISprite>().spriteName = effectView.BattleCategoryImageSpriteName();
    }

    /// <summary>
    /// Level-up chain: a master-server request, then ConsumeMedal with the character id; either
    /// failure loads the Title scene. On success it writes the returned medal count and level into
    /// user data and triggers a redraw with the level-up animation.
    /// </summary>
    IEnumerator SupporterLevelUp()
    {
        // 技術管理マスタ
        RequestController request = RequestController.Create(Api.RequestApi.MasterServer);
        request.errorDialogParent = this.gameObject;
        yield return StartCoroutine(request.SendRequest());
        if (request.error)
        {
            SceneLoader.LoadLevel("Title");
            yield break;
        }

        var dataSet = new Dictionary<string, string>();
        dataSet.Add("id", supporterBase.character_id.ToString());

        request = RequestController.Create(Api.RequestApi.ConsumeMedal, dataSet);
        request.errorDialogParent = this.gameObject;
        yield return StartCoroutine(request.SendRequest());
        if (request.error)
        {
            SceneLoader.LoadLevel("Title");
            yield break;
        }

        GameData.userData.Set(Api.Key.Medal, request.apiResult["medal"]);

        //お供データ取得
        List<Dictionary<string, object>> otomo_list = GameData.userData.GetList(Api.Key.Character);
        Dictionary<string, object> oldStatus = otomo_list.Find(d => d["id"].ToString() == supporterBase.character_id.ToString());
        // The owned entry is copied, its lv is replaced with the returned level, and SetListValue
        // writes it back matched by id.
        Dictionary<string, object> supporterStatus = new Dictionary<string, object>(oldStatus);
        supporterStatus["lv"] = int.Parse(request.apiResult["lv"].ToString());
        GameData.userData.SetListValue(Api.Key.Character, supporterStatus, "id");

        // 装備中のレベルを更新
        if (GameData.userData.GetInt(Api.Key.EquipCharacterID) == supporterBase.character_id)
        {
            GameData.userData.Set(Api.Key.EquipCharacterLevel, int.Parse(supporterStatus["lv"].ToString()));
        }

        // バーゲン情報も更新する（インベントリが開かれた時に最新の状態を見せるため）
        BargainStatus.UpdateBargainStatusFromApiResult(request.apiResult);

        // トップページの表示も更新
        if (menuController != null)
        {
            menuController.UserInfoUpdate();
        }

        // viewLevelUp is consumed by the next Update and isNeedAnim by the end of the fetch that
        // DrawStart causes. isLvUpExec stays true until that fetch finishes.
        viewLevelUp = true;
        isNeedAnim = true;
        DrawStart(Tab.Alone);
        yield return 0;
    }

    /// <summary>
    /// Closing is blocked while isLvUpExec is set, including before the first level fetch
    /// completes. Otherwise it invokes clickReload and plays a close voice before the base close.
    /// </summary>
    public override void Close(GameObject go)
    {
        if (this.isLvUpExec) return;
        clickReload.Invoke();
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        base.Close(go);
    }

    /// <summary>
    /// Only acts on a locked character and once at a time. With unlockCondition it checks
    /// medal_price against the user's medals and calls clickUnLock directly; otherwise it opens the
    /// release dialog and passes it the same data and delegate.
    /// </summary>
    public void OtomoUnlock(GameObject go)
    {
        if (isLocked == false) return;
        if (isUnLockExec) return;
        isUnLockExec = true;
        if (unlockCondition) {
            int myMedal = GameData.userData.GetInt(Api.Key.Medal);
            if (myMedal >= supporterBase.medal_price) {
                // メダル解除
                clickUnLock(supporterBase, unlockCondition, gameObject.transform.parent.gameObject);
            } else {
                AudioPlayer.PlaySE("Error");
                DialogController.Open(this.gameObject, "Medal/MedalShortage", false);
                isUnLockExec = false;
            }
        } else {
            GameObject dialog = DialogController.Open(this.gameObject, "Supporter/Release", false);
            var supporterRelease = dialog.transform.FindChild(DialogBase.childName).GetComponent<SupporterRelease>();
            supporterRelease.supporterBase = supporterBase;
            supporterRelease.unlockCondition = unlockCondition;
            supporterRelease.parentObj = this.gameObject.transform.parent.gameObject;
            supporterRelease.clickUnLock = clickUnLock;
            supporterRelease.Draw();
            isUnLockExec = false;
        }
    }
 
    // --------------
    // 　TAB
    // --------------
    private void SetTabStatus() {
        if (isSetTabStatus) return;
        tabRelease = transform.FindChild("BG/EffectTab/TabMedalGet").gameObject;
        tabAlone    = transform.FindChild("BG/EffectTab/TabAlone").gameObject;
        tabBattle    = transform.FindChild("BG/EffectTab/TabBattle").gameObject;
        tabReleaseOn = tabRelease.transform.FindChild("On").gameObject;
        tabAloneOn    = tabAlone.transform.FindChild("On").gameObject;
        tabBattleOn    = tabBattle.transform.FindChild("On").gameObject;

        bodyRelease = transform.FindChild("BG/EffectTab/BodyMedalGet").gameObject;
        bodyAlone    = transform.FindChild("BG/EffectTab/BodyAlone").gameObject;
        bodyBattle    = transform.FindChild("BG/EffectTab/BodyBattle").gameObject;

        if (isSkillCoution) {
            GameObject btnAlone = bodyAlone.transform.FindChild("ButtonCaution").gameObject;
            if (isSkillCoutionAlone) {
                btnAlone.transform.FindChild("On").gameObject.SetActive(true);
                UIEventListener.Get(btnAlone).onClick = OnClickSkillCautionAlone;
            } else {
                btnAlone.transform.FindChild("Off").gameObject.SetActive(true);
                btnAlone.GetComponent<ButtonPressController>().enabled = false;
            }
            btnAlone.SetActive(true);
            GameObject btnBattle = bodyBattle.transform.FindChild("ButtonCaution").gameObject;
            if (isSkillCoutionBattle) {
                btnBattle.transform.FindChild("On").gameObject.SetActive(true);
                UIEventListener.Get(btnBattle).onClick = OnClickSkillCautionBattle;
            } else {
                btnBattle.transform.FindChild("Off").gameObject.SetActive(true);
                btnBattle.GetComponent<ButtonPressController>().enabled = false;
            }
            btnBattle.SetActive(true);
        }
        
        isSetTabStatus = true;
    }

    /// <summary>
    /// Hides all tabs, then spaces the visible ones: three sit at x -231, 0 and 231; Release with
    /// Alone, or Alone with Battle, sit at -140 and 140; anything else shows Alone alone at the
    /// centre.
    /// </summary>
    private void SetTabPosition()
    {
        SetTabStatus();
        tabRelease.SetActive(false);
        tabAlone.SetActive(false);
        tabBattle.SetActive(false);
        if (isTabRelease == true && isTabAlone == true && isTabBattle == true) {
            tabRelease.transform.localPosition = new Vector3 (-231, 73, 0);
            tabAlone.transform.localPosition = new Vector3    ( 0,      73, 0);
            tabBattle.transform.localPosition = new Vector3   ( 231,  73, 0);
            tabRelease.SetActive(true);
            tabAlone.SetActive(true);
            tabBattle.SetActive(true);
        } else if (isTabRelease == true && isTabAlone == true) {
            tabRelease.transform.localPosition = new Vector3 (-140, 73, 0);
            tabAlone.transform.localPosition = new Vector3    (140,      73, 0);
            tabRelease.SetActive(true);
            tabAlone.SetActive(true);
        } else if (isTabAlone == true && isTabBattle == true) {
            tabAlone.transform.localPosition = new Vector3    (-140,      73, 0);
            tabBattle.transform.localPosition = new Vector3   (  140,  73, 0);
            tabAlone.SetActive(true);
            tabBattle.SetActive(true);
        } else {
            tabAlone.transform.localPosition = new Vector3    (  0,      73, 0);
            tabAlone.SetActive(true);
        }

        // Handlers are reassigned on every layout pass; plain assignment replaces the previous
        // handler instead of adding another.
        UIEventListener.Get(tabRelease).onClick = OnClickTabRelease;
        UIEventListener.Get(tabAlone).onClick = OnClickTabAlone;
        UIEventListener.Get(tabBattle).onClick = OnClickTabBattle;
    }

    /// <summary>
    /// Shows exactly one On marker and one body for the requested tab and records it in tabNo; any
    /// value other than Release or Battle falls back to Alone.
    /// </summary>
    private void ViewTab(Tab setTabNo)
    {
        SetTabPosition();

        if (setTabNo == Tab.Release)
        {
            tabAloneOn.SetActive(false);
            tabBattleOn.SetActive(false);
            tabReleaseOn.SetActive(true);
            bodyAlone.SetActive(false);
            bodyBattle.SetActive(false);
            bodyRelease.SetActive(true);
            tabNo = Tab.Release;
        }
        else if (setTabNo == Tab.Battle)
        {
            tabReleaseOn.SetActive(false);
            tabAloneOn.SetActive(false);
            tabBattleOn.SetActive(true);
            bodyRelease.SetActive(false);
            bodyAlone.SetActive(false);
            bodyBattle.SetActive(true);
            tabNo = Tab.Battle;
        }
        else
        {
            tabReleaseOn.SetActive(false);
            tabBattleOn.SetActive(false);
            tabAloneOn.SetActive(true);
            bodyRelease.SetActive(false);
            bodyBattle.SetActive(false);
            bodyAlone.SetActive(true);
            tabNo = Tab.Alone;
        }

    }

    // tabRelease
    public void OnClickTabRelease(GameObject go)
    {
        if (tabNo == Tab.Release) return;
        ViewTab(Tab.Release);

        GameObject effectTab = transform.FindChild("BG/EffectTab").gameObject;
        GameObject otomoList = effectTab.transform.FindChild("BodyMedalGet").gameObject;

        List<Dictionary<string,object>> otomoStatusList = GameData.userData.GetList(Api.Key.Character);

        var supporterBaseList = GameData.masterData.GetList("supporter_base");
        var alreadyClearOtomoLvList = new Dictionary<int, int>();
        alreadyClearOtomoLvList[supporterBase.supporter_1] = supporterBase.supporter_lv_1;
        alreadyClearOtomoLvList[supporterBase.supporter_2] = supporterBase.supporter_lv_2;
        alreadyClearOtomoLvList[supporterBase.supporter_3] = supporterBase.supporter_lv_3;
        int cnt = 1;
        foreach (KeyValuePair<int, int> alreadyClearOtomoLv in alreadyClearOtomoLvList)
        {
            if (alreadyClearOtomoLv.Key == 0) continue;
            GameObject otomo = otomoList.transform.FindChild(string.Format("Otomo{0}", cnt)).gameObject;
            if (otomo == null) continue;
            // The local supporterBase is the prerequisite's master row and hides the field of the
            // same name inside this loop.
            var supporterBase = (SupporterBase)(supporterBaseList.Find(d => d["character_id"] == alreadyClearOtomoLv.Key.ToString()));
            if (supporterBase == null) continue;
            GameObject name = otomo.transform.FindChild("LabelNameLv").gameObject;

            AtlasChangeSupporter.Draw(otomo, supporterBase, AtlasChangeSupporter.TYPE.Icon);
            name.GetComponent<UILabel>().text = string.Format("{0} {1}", supporterBase.imgCharaNameAll, L10n.Format("Lv.{0}", alreadyClearOtomoLv.Value));

            // Owned at or above the required level shows the clear icon; owned below it shows the
            // current level, for example "Lv.3" against a requirement of 10; not owned shows the
            // not-yet-obtained label.
            var supporterStatus = otomoStatusList.Find(d => int.Parse(d["id"].ToString()) == alreadyClearOtomoLv.Key);
            if (supporterStatus != null)
            {
                if (int.Parse(supporterStatus["lv"].ToString()) >= alreadyClearOtomoLv.Value)
                {
                    otomo.transform.FindChild("IconClear").gameObject.SetActive(true);
                } else {
                    var labelLv = otomo.transform.FindChild("LabelLv").gameObject;
                    labelLv.GetComponent<UILabel>().text = string.Format("Lv.{0}", supporterStatus["lv"].ToString());
                    labelLv.SetActive(true);
                    otomo.transform.FindChild("LabelLv_1").gameObject.SetActive(true);
                    otomo.transform.FindChild("LabelLv_2").gameObject.SetActive(true);
                }
            }
            else
            {
                otomo.transform.FindChild("LabelNoget").gameObject.SetActive(true);
            }
            name.SetActive(true);
            otomo.SetActive(true);
            cnt++;
        }
    }

    // tabAlone
    public void OnClickTabAlone(GameObject go)
    {
        if (tabNo == Tab.Alone) return;
        ViewTab(Tab.Alone);

        GameObject effectTab = transform.FindChild("BG/EffectTab").gameObject;
        GameObject tabAlone = effectTab.transform.FindChild("TabAlone").gameObject;

        bool isEffect = false;
        if(supporterEffect.effect1 == EffectBase.Type.Starting_Rocket || supporterEffect.effect2 == EffectBase.Type.Starting_Rocket || supporterEffect.effect3 == EffectBase.Type.Starting_Rocket)
        {
            isEffect = true;
        }
        isEffect = true;

        if( GameData.userData.GetInt(Api.Key.Mutated) > 0 && isEffect)
        {
            effectTab.transform.FindChild("BodyAlone/LabelTranse").gameObject.SetActive(true);
        }
        tabAlone.SetActive(true);
    }

    // tabBattle
    public void OnClickTabBattle(GameObject go)
    {
        if (tabNo == Tab.Battle) return;
        ViewTab(Tab.Battle);
    }

    /// <summary>
    /// Restarts the star effect: an existing TweenScale is destroyed and the LevelUp object toggled
    /// off and on to replay it, then a new one-second tween scales the star from the from vector to
    /// the to vector.
    /// </summary>
    private void LvUpAnimationStart()
    {
        // 星の表示
        if (starAnim.activeSelf == false)
        {
            starAnim.SetActive(true);
        }

        if (starAnim.GetComponent<TweenScale>() != null)
        {   // 初期化
            Destroy(starAnim.GetComponent<TweenScale>());
            lvUpAnim.SetActive(false);
            lvUpAnim.SetActive(true);
        }

        // TweenScaleをつける
        TweenScale tweenStar = starAnim.AddComponent<TweenScale>();
        tweenStar.duration = 1f;
        tweenStar.to = defaultStarToPos;
        tweenStar.from = defaultStarFromPos;
        tweenStar.Play(true);
    }

    /// <summary>
    /// Returns true as soon as any view reports release text of the given type; an empty list gives
    /// false.
    /// </summary>
    private bool IsSkillCoution(List<EffectView> listEffectView, EffectView.ReleaseTextType releaseTextType) {
        foreach (var item in listEffectView) {
            if (item.IsReleaseText(releaseTextType)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the caution dialog for the solo effect rows.
    /// </summary>
    public void OnClickSkillCautionAlone(GameObject go)
    {
        OnClickSkillCaution(listEffectBase, EffectView.ReleaseTextType.Alone);
    }

    /// <summary>
    /// Opens the caution dialog for the battle effect rows.
    /// </summary>
    public void OnClickSkillCautionBattle(GameObject go)
    {
        OnClickSkillCaution(listEffectBaseBattle, EffectView.ReleaseTextType.Battle);
    }

    /// <summary>
    /// Opens the caution dialog under this dialog and passes it the chosen effect dictionary and
    /// text type to draw.
    /// </summary>
    private void OnClickSkillCaution(Dictionary<int, EffectBase> listEffect, EffectView.ReleaseTextType releaseTextType)
    {
        var dialog = DialogController.Open(this.gameObject, "Cosplay/SkillCaution", false);
        var skillCaution = dialog.transform.FindChild(DialogBase.childName).GetComponent<SkillCaution>();
        skillCaution.Draw(listEffect, releaseTextType);
    }

}
