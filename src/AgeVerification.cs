/*
 * Runs the age check shown before a gold-ball purchase. It switches between four panels, BG1 to
 * BG4, which are kept in one dictionary. Awake fills their labels with localized text; Start
 * collects the panels, wires the close, No and error-OK buttons, builds a random arithmetic
 * question and shows BG1. Age choices lead to the consent panel or straight on, and success ends
 * in DispConfirm. DispConfirm opens GoldBuyConfirm for the payment_coin record whose id is num,
 * then closes this dialog. A wrong answer shows BG4, whose buttons close every GoldShop window.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class AgeVerification : DialogBase
{
    /// <summary>
    /// Id of the payment_coin master record to buy, set by whoever opens this dialog. DispConfirm
    /// does nothing if no record has this id.
    /// </summary>
    public int num;
    /// <summary>
    /// Expected reply to the question, num1 * num2 - num3 as computed in Start. ChkCulc compares
    /// the parsed input against it.
    /// </summary>
    private int answer;
    private UIButton buttonClose;
    private const string AgeVerifyCulc = "AgeVerifyCulc";

    /// <summary>
    /// Panels keyed 1 to 4, filled in Start. DispBG and every click handler depend on them being
    /// present.
    /// </summary>
    private Dictionary<int, GameObject> BG = new Dictionary<int, GameObject>(4);
    public bool isMutated = false;

    public AgeVerification()
    {
    }

    protected override void Awake()
    {
        UILabel bgLabel1 = transform.FindChild("BG1/Body").GetComponent<UILabel>();
        UILabel bgLabel2 = transform.FindChild("BG1/Body2").GetComponent<UILabel>();
        UILabel Label1 = transform.FindChild("BG1/Label1").GetComponent<UILabel>();
        UILabel Label2 = transform.FindChild("BG1/Label2").GetComponent<UILabel>();
        UILabel Label3 = transform.FindChild("BG1/Label3").GetComponent<UILabel>();
        bgLabel1.text = L10n.Get("あなたの年齢(ねんれい)によって\nきんのたまを買える金額(きんがく)が決まっています。\nかならず正しい年齢をえらんでください。");
        bgLabel2.text = L10n.Get("※13さいみまん\nゲーム内できんのたまの購入はできません。\nストアの年齢制限を満たしていません。");
        Label1.text = L10n.Get("(1ヶ月　5,000円まで)");
        Label2.text = L10n.Get("(1ヶ月　20,000円まで)");
        Label3.text = L10n.Get("(制限なし)");

        UILabel bgLabel3 = transform.FindChild("BG2/Title").GetComponent<UILabel>();
        UILabel bgLabel4 = transform.FindChild("BG2/Body").GetComponent<UILabel>();
        bgLabel3.text = L10n.Get("未成年のかたへ");
        bgLabel4.text = L10n.Get("かならず、お父さんやお母さんの\nおゆるしをもらってから買ってください。\n\nおゆるしはもらいましたか？");

        UILabel bgLabel5 = transform.FindChild("BG3/Body").GetComponent<UILabel>();
        UILabel bgLabel6 = transform.FindChild("BG3/Input/Label").GetComponent<UILabel>();
        bgLabel5.text = L10n.Get("以下の問題に答えてください。");
        bgLabel6.text = L10n.Get("答え");

        UILabel bgLabel7 = transform.FindChild("BG4/Body").GetComponent<UILabel>();
        bgLabel7.text = L10n.Get("こたえがまちがっています。");
    }

    protected override void Start()
    {
        VoicePlay("say_notice_c");
        // GameObject.Find searches the whole scene by name and finds only active objects, so all
        // four panels must be active when Start runs. DispBG hides the unused ones afterwards.
        BG[1] = GameObject.Find("BG1");
        BG[2] = GameObject.Find("BG2");
        BG[3] = GameObject.Find("BG3");
        BG[4] = GameObject.Find("BG4");

        buttonClose = transform.FindChild("ButtonClose").GetComponent<UIButton>();
        EventDelegate.Set(buttonClose.onClick, OnClickClose);

        GameObject NoBtn = transform.FindChild("BG2/No").gameObject;
        UIEventListener.Get(NoBtn).onClick = this.OnClickCancel;

		// A wrong answer ends here; this OK button closes every GoldShop window rather than just
		// this dialog.
		GameObject CulcErrorOkBtn = transform.FindChild("BG4/Button").gameObject;
		UIEventListener.Get(CulcErrorOkBtn).onClick = this.onClickCulcErrorOk;

        // Integer Range excludes its upper bound, so num1 is 12..99 and num2 runs from ceil(101 /
        // num1) up to 9. That makes amari at least 102: for num1 = 12, ceil(8.42) = 9, so num2 = 9
        // and amari = 108.
        int num1 = UnityEngine.Random.Range(12, 100);
        int num2 = UnityEngine.Random.Range(Mathf.CeilToInt(101f / num1), 10);
        int amari = num1 * num2;
        int num3;
        // Below 200, num3 is 100..amari-1, so amari = 108 and num3 = 103 give an answer of 5. From
        // 200 up, num3 is amari-99..amari-1, so amari = 200 and num3 = 150 give 50. Either way the
        // answer is 1 to 99.
        if (amari < 200)
        {
            num3 = UnityEngine.Random.Range(100, amari);
        }
        else
        {
            num3 = UnityEngine.Random.Range(amari - 99, amari);
        }
        this.answer = amari - num3;
        BG[3].transform.Find("Num1").GetComponent<UILabel>().text = num1.ToString();
        BG[3].transform.Find("Num2").GetComponent<UILabel>().text = num2.ToString();
        BG[3].transform.Find("Num3").GetComponent<UILabel>().text = num3.ToString();
        DispBG(1);
    }

    /// <summary>
    /// The two younger-age choices show the consent panel BG2 first. Its No button closes the
    /// dialog, and onClickYes continues.
    /// </summary>
    public void onClickAge16()
    {
        AudioPlayer.PlaySingleSE("Select");
        DispBG(2);
    }
    public void onClickAge19()
    {
        AudioPlayer.PlaySingleSE("Select");
        DispBG(2);
    }
    public void onClickAge20()
    {
        AudioPlayer.PlaySingleSE("Select");
        DispCulcOrConfirm();
    }
    public void onClickYes()
    {
        AudioPlayer.PlaySingleSE("Select");
        DispCulcOrConfirm();
    }
    public void onClickOK()
    {
        AudioPlayer.PlaySingleSE("Select");
        ChkCulc();
    }
	public void onClickCulcErrorOk(GameObject go)
	{
		AudioPlayer.PlaySingleSE("Select");
		transform.parent.parent.GetComponent<GoldShop>().CloseAllWindow();
	}

    void DispCulcOrConfirm()
    {
        // As written isAgeVerifyCulc returns true, so this goes straight to DispConfirm. The
        // question panel BG3 appears only when it returns false.
        if (isAgeVerifyCulc())
        {
            DispConfirm();
        }
        else
        {
            DispBG(3);
        }
    }
    void ChkCulc()
    {
        string inputValue = BG[3].transform.Find("Input").GetComponent<UIInput>().value;
        int i;
        // TryParse fails on empty or non-numeric input, which counts as a wrong answer.
        if (int.TryParse(inputValue, out i) && answer == i)
        {
            GamePlayerPrefs.Save(AgeVerifyCulc, "1");
            DispConfirm();
        }
        else
        {
            DispBG(4);
            // Rebinds the close button so that after a wrong answer it closes the parent GoldShop
            // windows.
            EventDelegate.Set(buttonClose.onClick, this.CloseParentWindow);
        }
    }

    bool isAgeVerifyCulc()
    {
        return true;
    }

    /// <summary>
    /// Activates only the panel whose key equals id and hides the rest. An id outside 1..4 hides
    /// all four.
    /// </summary>
    void DispBG(int id)
    {
        foreach (KeyValuePair<int, GameObject> obj in BG)
        {
            if (obj.Key == id)
                obj.Value.SetActive(true);
            else
                obj.Value.SetActive(false);
        }
    }

    void DispConfirm()
    {
        PaymentCoin payment_coin = (PaymentCoin)GameData.masterData.GetList("payment_coin").Find(
			delegate(Dictionary<string, string> o) {
            return ((PaymentCoin)o).id == num;
        });

        // With no matching record the dialog stays open and nothing else happens.
        if (payment_coin == null)
        {
            return;
        }

        GameObject dialog = DialogController.Open(transform.parent.parent.gameObject, "Gold/GoldBuyConfirm");
        GoldBuyConfirm script = dialog.transform.Find(DialogBase.childName).GetComponent<GoldBuyConfirm>();
        script.recordId = payment_coin.id;
        script.isMutated = isMutated;
        script.Display();

        // お買い物ダイアログから呼ばれた場合は、対応するお金不足ダイアログを閉じるのでnameをセットする
        if (isMutated)
        {
            dialog.name = "mutateNeedModalName";

            // layerをNGUIPanelに変更
            Util.ChangeLayersRecursively(dialog.transform, "NGUIPanel");
        }

        Close(gameObject);
    }

    /// <summary>
    /// Needs a GoldShop component on the grandparent transform; onClickCulcErrorOk does the same
    /// after playing a sound.
    /// </summary>
    public void CloseParentWindow()
    {
        transform.parent.transform.parent.GetComponent<GoldShop>().CloseAllWindow();
    }

    private void OnClickCancel(GameObject go)
    {
        AudioPlayer.PlaySingleSE("Cancel");
        Close(gameObject);
    }

    /// <summary>
    /// Parameterless form used by EventDelegate.Set; it forwards to the GameObject overload used by
    /// the listener-style handlers.
    /// </summary>
    private void OnClickClose()
    {
        OnClickClose(gameObject);
    }

    private void OnClickClose(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        Close(gameObject);
    }
}
