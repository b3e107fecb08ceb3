/*
 * Prize list with a Normal tab for the medal gacha and a Premium tab for the coin gacha. Draw
 * sends the current master ids through ApplyGachaData. Update then waits for isApplyGachaData and
 * reloads both masters from the refreshed master data; it closes the list if either is missing,
 * refreshes the parent Gacha when an id changed, and switches to the Premium tab. Tab clicks
 * toggle the button backgrounds and fill the grid for the matching master.
 */
using UnityEngine;

public class GachaList : GachaBoxPrizeList
{
    public GachaMaster gachaMasterCoin;
    public GachaMaster gachaMasterMedal;
    private GameObject buttonNormalBgOn;
    private GameObject buttonNormalBgOff;
    private GameObject buttonPremiumBgOn;
    private GameObject buttonPremiumBgOff;
    private UILabel labelUpdatedAt;
    /// <summary>
    /// Format applied to start_at in the update label, fetched through L10n when the object is
    /// created.
    /// </summary>
    public string labelUpdatedAtFormat = L10n.Get("yyyy/MM/dd");

    protected override void Awake()
    {
        uiScrollView = transform.FindChild("BG/InnerBG/ScrollView").GetComponent<UIScrollView>();
        var ButtonClose = transform.FindChild("ButtonClose").gameObject;
        var BtnNormal = transform.FindChild("BG/InnerBG/BtnNormal").gameObject;
        var BtnPremium = transform.FindChild("BG/InnerBG/BtnPremium").gameObject;
        buttonNormalBgOn = BtnNormal.transform.FindChild("BGOn").gameObject;
        buttonNormalBgOff = BtnNormal.transform.FindChild("BG").gameObject;
        buttonPremiumBgOn = BtnPremium.transform.FindChild("BGOn").gameObject;
        buttonPremiumBgOff = BtnPremium.transform.FindChild("BG").gameObject;
        labelUpdatedAt = transform.FindChild("BG/InnerBG/Label").GetComponent<UILabel>();
        UIEventListener.Get(ButtonClose).onClick = Close;
        UIEventListener.Get(BtnNormal).onClick = OnClickButtonNormal;
        UIEventListener.Get(BtnPremium).onClick = OnClickButtonPremium;
        // None lets the first tab click pass the same-tab guard.
        clickButtonType = ButtonType.None;
        SetInitializPrizeData(ButtonType.Normal, uiScrollView.transform.FindChild("GridListNormal").GetComponent<UIGrid>());
        SetInitializPrizeData(ButtonType.Premium, uiScrollView.transform.FindChild("GridListPremium").GetComponent<UIGrid>());
    }

    public override void Draw()
    {
        // Both masters must be assigned before Draw, since their ids are written into the request.
        applyGachaDataSet["box_gacha_id_medal"] = gachaMasterMedal.id.ToString();
        applyGachaDataSet["box_gacha_id_coin"] = gachaMasterCoin.id.ToString();
        StartCoroutine("ApplyGachaData");
    }

    protected override void Update()
    {
        // Runs once per finished refresh, because every path below clears the flag.
        if (!isApplyGachaData)
            return;
        bool refreshUi = false;
        var gachaMasterList = GameData.masterData.GetList("gacha_master");
        // The medal master is looked up by its gacha_type value in the freshly updated master
        // data.
        var medalDic = gachaMasterList.Find(obj => obj["gacha_type"].ToString() == "medal");
       	// Close does not return by itself, so stop here before a GachaMaster is built from medalDic.
       	if (medalDic == null) {
			Close(gameObject);
			isApplyGachaData = false;
			return;
        }
        var medalGacha = new GachaMaster(medalDic);
        // Only a changed id replaces the stored master and triggers a parent refresh; if medal
        // keeps id 5 but coin moves from 8 to 9, only gachaMasterCoin is replaced and refreshUi
        // becomes true.
        if (medalGacha.id != gachaMasterMedal.id)
        {
            gachaMasterMedal = medalGacha;
            refreshUi = true;
        }
        var coinDic = gachaMasterList.Find(obj => obj["gacha_type"].ToString() == "coin");
       	if (coinDic == null) {
			Close(gameObject);
			isApplyGachaData = false;
			return;
        }
        var coinGacha = new GachaMaster(coinDic);
        if (coinGacha.id != gachaMasterCoin.id)
        {
            gachaMasterCoin = coinGacha;
            refreshUi = true;
        }
        if (refreshUi)
            RefreshGacha();
        // When the Premium tab is already selected, the same-tab guard makes this call do nothing.
        OnClickButtonPremium(gameObject); // コイン専用ガチャへ スクロールを戻す
        isApplyGachaData = false;
    }

    private void RefreshGacha()
    {
        // Gacha is searched for two levels up the hierarchy; if it is not there, nothing is
        // refreshed.
        var gachaObject = transform.parent.parent.GetComponent<Gacha>();
        if (gachaObject != null)
            gachaObject.Refresh();
    }

    public void OnClickButtonNormal(GameObject go)
    {
        if (clickButtonType == ButtonType.Normal) return;
        clickButtonType = ButtonType.Normal;
        SetListView();
    }

    public void OnClickButtonPremium(GameObject go)
    {
        if (clickButtonType == ButtonType.Premium) return;
        clickButtonType = ButtonType.Premium;
        SetListView();
    }

    private void SetListView()
    {
        // Normal shows the medal master; any other type, Premium included, shows the coin master.
        if (clickButtonType == ButtonType.Normal)
        {
            buttonNormalBgOn.SetActive(true);
            buttonNormalBgOff.SetActive(false);
            buttonPremiumBgOn.SetActive(false);
            buttonPremiumBgOff.SetActive(true);
            SetGrid(clickButtonType, gachaMasterMedal);
            labelUpdatedAt.text = L10n.Format("{0} 更新", gachaMasterMedal.start_at.ToString(labelUpdatedAtFormat));
        }
        else
        {
            buttonNormalBgOn.SetActive(false);
            buttonNormalBgOff.SetActive(true);
            buttonPremiumBgOn.SetActive(true);
            buttonPremiumBgOff.SetActive(false);
            SetGrid(clickButtonType, gachaMasterCoin);
            labelUpdatedAt.text = L10n.Format("{0} 更新", gachaMasterCoin.start_at.ToString(labelUpdatedAtFormat));
        }
    }
}
