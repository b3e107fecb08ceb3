/*
 * Routes the three age buttons to the age-verification modal. Both younger brackets publish the
 * under-age panel, and the older bracket publishes the arithmetic check, which the modal skips if
 * it was passed before.
 */
using Kuchen;
using Modal;
using UnityEngine;
using UnityEngine.UI;

public class AgeVerificationTop : MonoBehaviour
{
    #region フィールド

    public Button buttonAgeUnder16;
    public Button buttonAgeUnder19;
    public Button buttonAgeOver20;

    #endregion

    #region クリックイベント

    void Awake()
    {
        buttonAgeUnder16.onClick.AddListener(OnClickAgeUnderAge);
        buttonAgeUnder19.onClick.AddListener(OnClickAgeUnderAge);
        buttonAgeOver20.onClick.AddListener(OnClickAgeOverAge);
    }

    void OnClickAgeUnderAge()
    {
        this.Publish("Item.ModalItemAgeVerification", ModalItemAgeVerification.VerifyType.UnderAge);
    }

    void OnClickAgeOverAge()
    {
        this.Publish("Item.ModalItemAgeVerification", ModalItemAgeVerification.VerifyType.Calc);
    }

    #endregion
}
