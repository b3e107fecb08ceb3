/*
 * Shows the coin draw panel for the Coin and Event gacha types and hides it for all other types.
 * SetView, overridden from GachaPartsBase, decides visibility. OpenView then switches between the
 * executable and blocked states and fills in the paid, single and multi-draw prices. When
 * multi-draw is not offered, the multi button still shows a two-draw price but cannot be tapped.
 * The canvas starts disabled, so the panel stays hidden until SetView receives a Coin or Event
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaCoinExecution : GachaPartsBase
{
    // ガチャ実行.有償
    [SerializeField] private Text textGachaPurchase;
    // ガチャ実行.有償コイン
    [SerializeField] private Text textGachaPurchaseCoin;
    // ガチャ実行.有償説明文
    [SerializeField] private Text textGachaPurchaseDescription;
    // ガチャ実行.無償
    [SerializeField] private Text textGachaCoin;
    // ガチャ実行.無償まとめ
    [SerializeField] private Text textGachaCoinMany;
    // ガチャ実行.ガチャ実行ストッパー.有償
    [SerializeField] private GameObject purchaseOff;

    // ガチャ実行.ガチャ実行ストッパーOn
    [SerializeField] private GameObject executionOn;
    // ガチャ実行.ガチャ実行ストッパーOff
    [SerializeField] private GameObject executionOff;

    // ガチャ実行.連続回数ボタン
    [SerializeField] private GachaManyNumber gachaManyNumber;

    /// <summary>
    /// キャンパス.
    /// </summary>
    Canvas canvas;

    /// <summary>
    /// ガチャ小種別.
    /// </summary>
    GachaMaster.GachaType currentGachaType;

    /// <summary>
    /// Fixed texts are localized once here; executionOff needs a Text component for its message.
    /// </summary>
    protected override void OnAwake()
    {
        textGachaPurchase.text = L10n.Get("有償");
        executionOff.GetComponent<Text>().text = L10n.Get("レベルアップできるコスプレがないよ\n新しいコスプレが追加されるまでまってね");
        // キャンパスを取得
        canvas = GetComponent<Canvas>();
        // 初期は非表示
        canvas.enabled = false;
    }

    /// <summary>
    /// 表示切替.
    /// </summary>
    /// <param name="gachaUserData">ガチャ基本データ.</param>
    protected override void SetView(GachaUserData gachaUserData)
    {
        // 種別判定.コインガチャと期間限定ガチャのみ表示
        switch (gachaUserData.gachaType)
        {
            // Coin and Event gachas share this panel and its prices.
            case GachaMaster.GachaType.Coin:
            case GachaMaster.GachaType.Event:
                OpenView(gachaUserData);
                break;
            // Any other type, such as Medal, hides the panel without changing its texts.
            default:
                canvas.enabled = false;
                break;
        }
    }

    /// <summary>
    /// 表示共通処理.
    /// </summary>
    /// <param name="gachaUserData">ガチャ基本データ.</param>
    private void OpenView(GachaUserData gachaUserData)
    {
        // Both stopper objects are cleared first so that exactly one ends up active below.
        executionOn.SetActive(false);
        executionOff.SetActive(false);
        canvas.enabled = true;

        // When execution is not allowed, only the executionOff message shows, and the price texts
        // keep their earlier values.
        if (!gachaUserData.isGachaExec)
        {
            executionOn.SetActive(false);
            executionOff.SetActive(true);
            return;
        }

        executionOn.SetActive(true);
        executionOff.SetActive(false);

        textGachaPurchaseCoin.text = gachaUserData.gachaPurchasePrice.ToString();
        textGachaPurchaseDescription.text = gachaUserData.gachaPurchaseDescription;
        // The purchaseOff overlay covers the paid button whenever paid execution is not allowed.
        purchaseOff.SetActive(!gachaUserData.isGachaPurchaseExec);
        textGachaCoin.text = gachaUserData.gachaPrice.ToString();

        // 連続実行
        if (gachaUserData.IsGachaMany())
        {
            // The button label shows the remaining multi-draw count from the data, not a fixed
            // number.
            textGachaCoinMany.text = gachaUserData.gachaManyPrice.ToString();
            gachaManyNumber.SetGachaManyNumber(gachaUserData.gachaManyLastCount);
            // Hiding the "Off" child and enabling both the Button and the Image raycast let taps
            // reach the multi-draw button.
            gachaManyNumber.transform.FindChild("Off").gameObject.SetActive(false);
            gachaManyNumber.GetComponent<Button>().enabled = true;
            gachaManyNumber.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            // Without multi-draw, the label shows the price of two single draws; for example, a
            // gachaPrice of 300 shows 600 with a count of 2.
            textGachaCoinMany.text = (gachaUserData.gachaPrice * 2).ToString();
            gachaManyNumber.SetGachaManyNumber(2);
            gachaManyNumber.transform.FindChild("Off").gameObject.SetActive(true);
            // Turning off both the Button and the raycast target blocks taps while the button
            // stays visible.
            gachaManyNumber.GetComponent<Button>().enabled = false;
            gachaManyNumber.GetComponent<Image>().raycastTarget = false;
        }
    }
}
