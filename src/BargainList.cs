/*
 * Shows the bargain prize list, built on GachaBoxPrizeList, with a Normal tab for the silver gacha
 * and a Premium tab for the gold one. Awake finds the tab buttons and prepares one grid per tab.
 * Draw reads both gacha masters from BargainStatus and opens on the Premium tab. Each tab click
 * swaps the on and off backgrounds and fills the grid for its gacha.
 */
using UnityEngine;

public class BargainList : GachaBoxPrizeList
{
    public BargainRefresh bargainRefresh;

    private GameObject buttonNormalBgOn;
    private GameObject buttonNormalBgOff;
    private GameObject buttonPremiumBgOn;
    private GameObject buttonPremiumBgOff;

    private GachaMaster gachaSilver;
    private GachaMaster gachaGold;

    /// <summary>
    /// True while Draw selects the first tab, so that selection plays no click sound.
    /// </summary>
    private bool isLoad;

    protected override void Awake()
    {
        // Assigned first because both grids below are looked up under it.
        uiScrollView = transform.FindChild("BG/InnerBG/ScrollView").GetComponent<UIScrollView>();

        GameObject buttonClose = transform.FindChild("ButtonClose").gameObject;
        GameObject buttonNormal = transform.FindChild("BG/InnerBG/BtnNormal").gameObject;
        GameObject buttonPremiun = transform.FindChild("BG/InnerBG/BtnPremium").gameObject;
        buttonNormalBgOn = buttonNormal.transform.FindChild("BGOn").gameObject;
        buttonNormalBgOff = buttonNormal.transform.FindChild("BGOff").gameObject;
        buttonPremiumBgOn = buttonPremiun.transform.FindChild("BGOn").gameObject;
        buttonPremiumBgOff = buttonPremiun.transform.FindChild("BGOff").gameObject;

        UIEventListener.Get(buttonClose).onClick = Close;
        UIEventListener.Get(buttonNormal).onClick = OnClickButtonNormal;
        UIEventListener.Get(buttonPremiun).onClick = OnClickButtonPremium;
        
        // Starts at None so the first tab selection in Draw is not taken as a repeat and skipped.
        clickButtonType = GachaBoxPrizeList.ButtonType.None;

        SetInitializPrizeData(
            GachaBoxPrizeList.ButtonType.Normal,
            uiScrollView.transform.FindChild("GridListNormal").GetComponent<UIGrid>()
        );
        SetInitializPrizeData(
            GachaBoxPrizeList.ButtonType.Premium,
            uiScrollView.transform.FindChild("GridListPremium").GetComponent<UIGrid>()
        );

        transform.FindChild("BG/InnerBG/Label").GetComponent<UILabel>().text
            = L10n.Get("なにが当たるかはお楽しみだゾ！");
    }

    public override void Draw()
    {
        isLoad = true;
        BargainStatus bargainStatus = new BargainStatus();

        if (!bargainStatus.IsBargainEnable()) {
            Close(this.gameObject);
            return;
        }

        gachaSilver = bargainStatus.GetGachaSilver();
        gachaGold = bargainStatus.GetGachaGold();
        
        // Needs gachaSilver and gachaGold set first, since SetListView passes them to SetGrid.
        OnClickButtonPremium(this.gameObject);
        isLoad = false;
    }

    /// <summary>
    /// Runs the bargainRefresh callback, if any, and closes this object regardless of the one
    /// passed in.
    /// </summary>
    public override void Close(GameObject go)
    {
        if (bargainRefresh != null) {
            bargainRefresh();
        }
        base.Close(this.gameObject);
    }

    private void SetListView()
    {
        // Normal shows gachaSilver; every other value shows gachaGold.
        if (clickButtonType == GachaBoxPrizeList.ButtonType.Normal)
        {
            buttonNormalBgOn.SetActive(true);
            buttonNormalBgOff.SetActive(false);
            buttonPremiumBgOn.SetActive(false);
            buttonPremiumBgOff.SetActive(true);
            SetGrid(clickButtonType, gachaSilver);
        }
        else
        {
            buttonNormalBgOn.SetActive(false);
            buttonNormalBgOff.SetActive(true);
            buttonPremiumBgOn.SetActive(true);
            buttonPremiumBgOff.SetActive(false);
            SetGrid(clickButtonType, gachaGold);
        }
    }

    public void OnClickButtonNormal(GameObject go)
    {
        // Clicking the tab that is already shown does nothing.
        if (clickButtonType == GachaBoxPrizeList.ButtonType.Normal)
        {
            return;
        }
        if(!isLoad) AudioPlayer.PlaySingleSE("Select");
        clickButtonType = GachaBoxPrizeList.ButtonType.Normal;
        SetListView();
    }

    public void OnClickButtonPremium(GameObject go)
    {
        if (clickButtonType == GachaBoxPrizeList.ButtonType.Premium)
        {
            return;
        }
        if(!isLoad) AudioPlayer.PlaySingleSE("Select");
        clickButtonType = GachaBoxPrizeList.ButtonType.Premium;
        SetListView();
    }
}
