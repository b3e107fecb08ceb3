/*
 * Lists one adult character's skills, one grid per rarity, filtered by rarity and by owned or not
 * owned. Both filter settings are stored per character in GamePlayerPrefs. Draw creates the status
 * panel, then Initialize filters master and user data to this character, wires the sort buttons
 * and grids, loads the saved filters and starts the ViewList coroutine. ViewList creates the
 * SkillBase items for a rarity once and reuses them, then shows only the matches across several
 * frames. While isRefresh is set, sort clicks, equip changes and the scroll arrows are ignored.
 * SetEquip rewrites the equip flags in user data, moves the equipped skill onto this character's
 * yell seat and calls UserAdultData.SetApiData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillList : DialogBase
{
    /// <summary>
    /// Local position given to the instantiated status panel.
    /// </summary>
    public Vector3 pos = new Vector3(-340f, 20f, 0f);

    public GameObject otonaStatusPrefab;
    public GameObject skillBasePrefab;
    private OtonaStatus otonaStatus;

    public AdultBase adultBase;
    public DelegateOnClickSkillListClose onClickSkillListClose;
    public DelegateRefreshYellList refreshYellList;

    private GameObject uiScrollObject;
    private GameObject arrowPanel;
    private UISprite uiSpriteArrowTop;
    private UISprite uiSpriteArrowBottom;
    private UIScrollView uiScrollView;
    private UILabel labelSkillAmount;
    private GameObject uiSortHas;
    private GameObject uiSortNotHas;

    private GameObject noneAdult;

    /// <summary>
    /// Master rows for this character only; the source of each rarity's items in ViewList.
    /// </summary>
    private List<Dictionary<string, string>> adultEffect = new List<Dictionary<string, string>>();
    /// <summary>
    /// User-owned records for this character; each item is matched to one by item_id.
    /// </summary>
    private List<Dictionary<string, object>> listUserAdultEffect = new List<Dictionary<string, object>>();

    /// <summary>
    /// Grid objects keyed by rarity (1 to 4, plus 9). selectedRare indexes this directly, so a
    /// saved rarity must be one of these keys.
    /// </summary>
    private Dictionary<int, GameObject> dictGrid = new Dictionary<int, GameObject>();
    private int selectedRare = 1;

    private Dictionary<int, GameObject> sortRareList = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> sortRareListOn = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> sortRareListOff = new Dictionary<int, GameObject>();

    private bool sortIsHas = true;
    /// <summary>
    /// Starts true, so Update, SortRare, SortHave and SetEquip all do nothing until the first
    /// ViewList pass finishes.
    /// </summary>
    private bool isRefresh = true;

    /// <summary>
    /// Rarities whose SkillBase items already exist under their grid; those items are reused on
    /// later passes.
    /// </summary>
    private Dictionary<int, bool> dictViewBoxAll = new Dictionary<int, bool>();

    /// <summary>
    /// Number of items shown in the last pass. It decides whether the arrows appear and where the
    /// bottom arrow hides.
    /// </summary>
    private int enableAdultCount = 0;
    private float nowPos;

    protected override void Awake()
    {
        UILabel uiLabelMemo = transform.FindChild ("BG/Label").GetComponent<UILabel>();

        uiLabelMemo.text = L10n.Get("※おうえんスキルが、コスプレ・おともスキルと同一の場合、効果が高い方が有効となります。");
    }

    /// <summary>
    /// Chooses the preference keys by character: Misae uses the 2000 keys, ActionK the 3000 keys,
    /// and every other character the 1000 keys. Missing keys are first saved as rarity "1" and
    /// owned-only "true", so the reads below always find a value.
    /// </summary>
    private void SetDefaultSort()
    {
        var KeySortAdultRare = GamePlayerPrefs.SortAdultRare1000;
        var KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas1000;

        switch(adultBase.adult_id)
        {
            case AdultBase.AdultChara.Misae:

                KeySortAdultRare = GamePlayerPrefs.SortAdultRare2000;
                KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas2000;

                break;

            case AdultBase.AdultChara.ActionK:

                KeySortAdultRare = GamePlayerPrefs.SortAdultRare3000;
                KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas3000;

                break;
        }

        // 既定値設定

        if (GamePlayerPrefs.KeyExists (KeySortAdultRare) == false) {
            GamePlayerPrefs.Save (KeySortAdultRare, "1");
        }

        selectedRare = int.Parse (GamePlayerPrefs.Get (KeySortAdultRare));

        if (GamePlayerPrefs.KeyExists (KeyOnleyHas) == false) {
            GamePlayerPrefs.Save (KeyOnleyHas, "true");
        }

        sortIsHas = bool.Parse (GamePlayerPrefs.Get (KeyOnleyHas));
    }

    // 並び順保存

    private void SaveSort ()
    {
        var KeySortAdultRare = GamePlayerPrefs.SortAdultRare1000;
        var KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas1000;

        switch(adultBase.adult_id)
        {
        case AdultBase.AdultChara.Misae:

            KeySortAdultRare = GamePlayerPrefs.SortAdultRare2000;
            KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas2000;

            break;

        case AdultBase.AdultChara.ActionK:

            KeySortAdultRare = GamePlayerPrefs.SortAdultRare3000;
            KeyOnleyHas = GamePlayerPrefs.SortAdultOnlyHas3000;

            break;
        }

        GamePlayerPrefs.Save (KeySortAdultRare, selectedRare.ToString ());
        GamePlayerPrefs.Save (KeyOnleyHas, (sortIsHas ? "true" : "false"));
    }

    private void Initialize()
    {
        GameObject closeButton = transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeButton).onClick = Close;

        // All adult_effect master rows, for every character. They are filtered for the item list
        // but counted unfiltered below.
        List<Dictionary<string, string>> adult_ids = GameData.masterData.GetList("adult_effect");

        adultEffect = adult_ids.FindAll (
            delegate(Dictionary<string, string> d) {
                return StringExtensions.ToInt (d ["adult_id"]) == (int)adultBase.adult_id; }
        );

        List<Dictionary<string, object>> userAdultEffect = GameData.userData.GetList (Api.Key.AdultCharacter);

        listUserAdultEffect = userAdultEffect.FindAll (
            delegate(Dictionary<string, object> d) {
                return ObjectExtensions.ToInt (d ["adult_id"]) == (int)adultBase.adult_id; }
        );

        uiScrollObject = transform.FindChild("BG/ScrollView").gameObject;
        uiScrollView = transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();
        labelSkillAmount = transform.FindChild("BG/Amount/Detail").GetComponent<UILabel>();

        arrowPanel = transform.FindChild("BG/ArrowPanel").gameObject;
        GameObject arrowTop = arrowPanel.transform.FindChild("ArrowTop").gameObject;
        GameObject arrowBottom = arrowPanel.transform.FindChild("ArrowBottom").gameObject;

        uiSpriteArrowTop = arrowTop.GetComponent<UISprite>();
        uiSpriteArrowBottom = arrowBottom.GetComponent<UISprite>();

        // Owned count over total for this character, e.g. 3 records out of 10 master rows shows
        // "3/10".
        labelSkillAmount.text = string.Format ("{0}/{1}", listUserAdultEffect.Count.ToString (), adultEffect.Count.ToString ());

        Dictionary<int, int> viewRareList = new Dictionary<int, int>();

        // Counts released master rows per rarity across all rows, since adult_ids is not filtered
        // by character. Rows with released 0 are skipped, so a rarity with none gets no On/Off
        // entries and its button stays in its prefab state.
        foreach (AdultEffect value in adult_ids)
        {
            if (value.released == 0) {
                continue;
            }

            if (!viewRareList.ContainsKey(value.rare))
            {
                viewRareList [value.rare] = 0;
            }

            viewRareList [value.rare]++;
        }

        // noneAdult
        noneAdult = transform.FindChild("BG/NoneAdult").gameObject;

        // sortRare
        sortRareList[1] = transform.FindChild("BG/Sort/SortRareN").gameObject;
        sortRareList[2] = transform.FindChild("BG/Sort/SortRareR").gameObject;
        sortRareList[3] = transform.FindChild("BG/Sort/SortRareSR").gameObject;
        sortRareList[4] = transform.FindChild("BG/Sort/SortRareSSR").gameObject;

        // Only rarities 1 to 4 have sort buttons, so other counted rarities such as 9 are ignored
        // here.
        foreach (KeyValuePair<int, int> value in viewRareList) {
            if (sortRareList.ContainsKey(value.Key))
            {
                sortRareListOn[value.Key] = sortRareList [value.Key].transform.FindChild ("BackgroundOn").gameObject;
                sortRareListOff[value.Key] = sortRareList [value.Key].transform.FindChild ("BackgroundOff").gameObject;
            }
        }

        foreach (KeyValuePair<int, int> value in viewRareList)
        {
            if (sortRareList.ContainsKey(value.Key)) {
                sortRareList[value.Key].SetActive(true);
            }
        }

        // All four buttons get handlers even if a rarity had no released rows. SortRare still
        // rejects clicks while a refresh runs.
        UIEventListener.Get(sortRareList[1]).onClick = OnClickSortRare1;
        UIEventListener.Get(sortRareList[2]).onClick = OnClickSortRare2;
        UIEventListener.Get(sortRareList[3]).onClick = OnClickSortRare3;
        UIEventListener.Get(sortRareList[4]).onClick = OnClickSortRare4;

        // sortHave
        GameObject sortHave = transform.FindChild("BG/Sort/SortHave").gameObject;
        uiSortHas = sortHave.transform.FindChild("Background").gameObject;
        uiSortNotHas = sortHave.transform.FindChild("BackgroundOff").gameObject;
        UIEventListener.Get(sortHave).onClick = OnClickSortHave;

        // grid
        dictGrid[1] = transform.FindChild("BG/ScrollView/GridN").gameObject;
        dictGrid[2] = transform.FindChild("BG/ScrollView/GridR").gameObject;
        dictGrid[3] = transform.FindChild("BG/ScrollView/GridSR").gameObject;
        dictGrid[4] = transform.FindChild("BG/ScrollView/GridSSR").gameObject;
        dictGrid[9] = transform.FindChild("BG/ScrollView/GridSP").gameObject;

        // デフォルト表示

        SetDefaultSort();
        SetSortRare();
        SetSortHave();
        // SetDefaultSort runs first because SetSortRare, SetSortHave and ViewList read
        // selectedRare and sortIsHas.
        ViewSkill();
    }

    public override void Close(GameObject go)
    {
        if (onClickSkillListClose != null) {
            onClickSkillListClose();
        }

        AudioUtil.RandomPlaySingleVoice (AudioUtil.Words.Close);

        base.Close(go);
    }

    public void Draw()
    {
        // The status panel is created before Initialize, and Refresh later calls
        // otonaStatus.Refresh, so Draw must run before any refresh.
        GameObject otonaStatus = (GameObject)Instantiate(otonaStatusPrefab);
        otonaStatus.transform.parent = this.transform;
        otonaStatus.transform.localPosition = pos;
        otonaStatus.transform.localScale = new Vector3(1f, 1f, 1f);
        otonaStatus.transform.localRotation = Quaternion.identity;
        this.otonaStatus = otonaStatus.GetComponent<OtonaStatus>();
        this.otonaStatus.adultBase = adultBase;
        this.otonaStatus.isSeatSitDown = false;
        this.otonaStatus.isOpenSkillList = false;
        this.otonaStatus.Draw();

        Initialize();
    }

    private void ViewSkill()
    {
        // The coroutine is started by its method name, so renaming ViewList requires changing this
        // string too.
        StartCoroutine("ViewList");
    }

    protected override void Update ()
    {
        if (isRefresh) {
            return;
        }

        // The clip offset is near 0 at the top and grows more negative when scrolling down. With 6
        // items the bottom arrow hides once the offset reaches -42.
        nowPos = uiScrollView.panel.clipOffset.y;

        if (nowPos >= -5) {
            uiSpriteArrowTop.alpha = 0f;
        } else {
            uiSpriteArrowTop.alpha = 1f;
        }

        if (nowPos <= -7 * enableAdultCount) {
            uiSpriteArrowBottom.alpha = 0f;
        } else {
            uiSpriteArrowBottom.alpha = 1f;
        }
    }

    // 表示中の装備状態を切替

    public void SetEquip(AdultEffect adultEffect)
    {
        // アニメーション中は無視

        if (isRefresh) {
            return;
        }

        // Reads the user list fresh from GameData instead of the cached listUserAdultEffect.
        List<Dictionary<string, object>> adultCharacter = GameData.userData.GetList (Api.Key.AdultCharacter);
        List<Dictionary<string, object>> userAdultEffect = adultCharacter.FindAll (
            delegate(Dictionary<string, object> d) {
                return ObjectExtensions.ToInt (d ["adult_id"]) == (int)adultBase.adult_id; }
        );

        Dictionary<string, object> equipAdultEffect = new Dictionary<string, object>();

        foreach(Dictionary<string, object> userAdult in userAdultEffect)
        {
            // Exactly the record matching both adult_id and item_id becomes equipped. Any other
            // record of this character with a non-zero flag is cleared, and each change is written
            // back keyed by adult_id and item_id.
            if (ObjectExtensions.ToInt(userAdult ["adult_id"]) == adultEffect.adult_id && ObjectExtensions.ToInt(userAdult ["item_id"]) == adultEffect.item_id)
            {
                // 選択
                userAdult["equip"] = 1;
                GameData.userData.SetListValue (Api.Key.AdultCharacter, userAdult, "adult_id", "item_id");

                equipAdultEffect = userAdult;
            }
            else if (ObjectExtensions.ToInt(userAdult ["equip"]) != 0)
            {
                // 選択解除
                userAdult["equip"] = 0;
                GameData.userData.SetListValue (Api.Key.AdultCharacter, userAdult, "adult_id", "item_id");
            }
        }

        // Stays empty when no user record matched, so seat and API updates run only when something
        // was equipped.
        if (equipAdultEffect.Count > 0) {
            // おうえん席にセットされている場合は更新する

            Dictionary<string, object> yellCharacter = (Dictionary<string, object>)GameData.userData.additionalStore [Api.Key.YellSeat];
            Dictionary<string, object> addAdultData = new Dictionary<string, object> ();

            foreach (KeyValuePair<string, object> seat in yellCharacter) {
                AdultSeat adultSeat = new AdultSeat ((Dictionary<string, object>)seat.Value);

                // The first released, active seat holding this character takes the new item and
                // level. The seat key is rewritten in its plain integer form.
                if (adultSeat.IsReleased () && adultSeat.IsActived () && adultSeat.adult_id == adultBase.adult_id) {
                    addAdultData = (Dictionary<string, object>)seat.Value;
                    addAdultData ["adult_id"] = equipAdultEffect ["adult_id"];
                    addAdultData ["item_id"] = equipAdultEffect ["item_id"];
                    addAdultData ["level"] = equipAdultEffect ["lv"];
                    yellCharacter [StringExtensions.ToInt(seat.Key).ToString()] = addAdultData;
                    GameData.userData.additionalStore [Api.Key.YellSeat] = yellCharacter;
                    break;
                }
            }

            UserAdultData.SetApiData ();
        }
    }

    public void Refresh()
    {
        otonaStatus.Refresh();
        ViewSkill();
    }

    public void OnClickSortRare1(GameObject go)
    {
        SortRare (1);
    }
    public void OnClickSortRare2(GameObject go)
    {
        SortRare (2);
    }
    public void OnClickSortRare3(GameObject go)
    {
        SortRare (3);
    }
    public void OnClickSortRare4(GameObject go)
    {
        SortRare (4);
    }

    /// <summary>
    /// Ignored during a refresh or when the rarity is already selected. Otherwise it plays the
    /// rarity voice, saves the filter, updates the buttons and rebuilds the list.
    /// </summary>
    private void SortRare(int rare)
    {
        if (isRefresh) {
            return;
        }

        if (selectedRare == rare) {
            return;
        }

        selectedRare = rare;

        switch (rare) {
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

        SaveSort ();
        SetSortRare();
        Refresh();
    }

    /// <summary>
    /// Iterates the Off map, so only rarities that got On/Off children in Initialize are toggled.
    /// </summary>
    private void SetSortRare()
    {
        foreach (KeyValuePair<int, GameObject> value in sortRareListOff) {
            if (value.Key == selectedRare) {
                sortRareListOn [value.Key].SetActive (true);
                value.Value.SetActive (false);
            } else {
                sortRareListOn [value.Key].SetActive (false);
                value.Value.SetActive (true);
            }
        }
    }

    public void OnClickSortHave(GameObject go)
    {
        SortHave();
    }

    private void SortHave()
    {
        if (isRefresh) {
            return;
        }

        // Flips between showing owned and not-owned skills. Each click saves the filter and
        // rebuilds the list.
        sortIsHas = sortIsHas ? false : true;

        SaveSort ();
        SetSortHave();
        Refresh();
    }

    private void SetSortHave()
    {
        if (sortIsHas)
        {
            uiSortHas.SetActive(true);
            uiSortNotHas.SetActive(false);
        }
        else
        {
            uiSortNotHas.SetActive(true);
            uiSortHas.SetActive(false);
        }
    }

    IEnumerator ViewList()
    {
        // Holding isRefresh blocks clicks and Update. The scroll view is hidden and transparent
        // while items change.
        isRefresh = true;
        noneAdult.SetActive (false);
        enableAdultCount = 0;

        ViewScroll (false);
        ViewScrollAlpha (false);

        yield return null;

        foreach (KeyValuePair<int, GameObject> value in dictGrid)
        {
            value.Value.SetActive(false);
        }

        // The grid for the selected rarity; every grid is hidden first, so only this one can
        // become visible.
        GameObject parentObj = dictGrid[selectedRare];

        if (!dictViewBoxAll.ContainsKey(selectedRare)) {

            Vector3 pos = new Vector3(0f, 0f, 0f);
            Vector3 sca = new Vector3(1f, 1f, 1f);
            Quaternion qi = Quaternion.identity;

            // Items for a rarity are built once from this character's master rows. Each is linked
            // to its user record by item_id (or null) and given this list's equip, scroll and
            // refresh callbacks.
            List<Dictionary<string, string>> tmpAdultEffect = adultEffect.FindAll(
                delegate(Dictionary<string, string> d) {
                    return StringExtensions.ToInt(d["rare"]) == selectedRare; }
            );

            foreach (AdultEffect ae in tmpAdultEffect)
            {
                GameObject skillBase = (GameObject)Instantiate(skillBasePrefab);
                skillBase.transform.parent = parentObj.transform;
                skillBase.transform.localPosition = pos;
                skillBase.transform.localScale = sca;
                skillBase.transform.localRotation = qi;
                SkillBase skillBaseCs = skillBase.GetComponent<SkillBase>();
                skillBaseCs.parentObj = this.gameObject;
                skillBaseCs.adultEffect = ae;
                skillBaseCs.userAdultEffect = listUserAdultEffect.Find(
                    delegate(Dictionary<string, object> d)
                    {
                        return ObjectExtensions.ToInt(d["item_id"]) == ae.item_id;
                    }
                );
                skillBaseCs.onClickSetEquip = SetEquip;
                skillBaseCs.onClickSkillList = ViewScroll;
                skillBaseCs.onClickRefresh = Refresh;
                skillBaseCs.Draw();
            }

            dictViewBoxAll [selectedRare] = true;

            yield return null;
        }

        foreach (Transform child in parentObj.transform)
        {
            GameObject childObj = child.gameObject;
            childObj.SetActive (false);
            SkillBase skillBase = childObj.GetComponent<SkillBase> ();

            // Keeps only items whose owned state matches the filter and whose rarity matches.
            // Non-matching items stay inactive.
            if (skillBase.IsHas() != sortIsHas) {
                continue;
            }

            if (skillBase.GetRare () != selectedRare) {
                continue;
            }

            skillBase.ViewRefresh ();

            childObj.SetActive(true);

            enableAdultCount++;

            // Yields a frame after every second shown item, so 7 matches pause after the 2nd, 4th
            // and 6th.
            if (enableAdultCount % 2 == 0) {
                yield return null;
            }
        }

        // With no matches, the empty notice shows and the scroll view stays hidden.
        if (enableAdultCount == 0) {
            noneAdult.SetActive (true);
        } else {
            ViewScroll (true);
            // The grid repositions, then the view resets a frame later and only becomes opaque one
            // frame after that. This avoids showing items at stale positions.
            parentObj.GetComponent<UIGrid> ().repositionNow = true;
            parentObj.SetActive (true);
            yield return null;
            ViewScrollResetPosition ();
            yield return null;
            ViewScrollAlpha (true);
        }

        // Input is accepted again before the yell-list callback runs one frame later.
        isRefresh = false;

        yield return null;

        if (refreshYellList != null) {
            refreshYellList ();
        }
    }

    private bool IsArrowPanal()
    {
        // Arrows are used only when more than three items are shown.
        return enableAdultCount > 3;
    }

    public void ViewScroll(bool isView)
    {
        uiScrollView.gameObject.SetActive (isView);
        // Evaluates to isView && IsArrowPanal(): the arrows show only with a visible list of more
        // than three items.
        arrowPanel.SetActive(isView ? isView && IsArrowPanal() : isView);
    }

    private void ViewScrollResetPosition()
    {
        uiScrollView.ResetPosition ();
    }

    private void ViewScrollAlpha(bool isView)
    {
        // Setting alpha keeps the panels active, so layout can run while nothing is visible.
        uiScrollObject.GetComponent<UIPanel>().alpha = (isView ? 1f : 0f);
        arrowPanel.GetComponent<UIPanel>().alpha = (isView ? 1f : 0f);
    }
}
