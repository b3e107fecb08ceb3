/*
 * Pressing yes moves the age-verification modal on to the arithmetic check, the same step the
 * older age button leads to.
 */
using Kuchen;
using Modal;
using UnityEngine;
using UnityEngine.UI;

public class AgeVerificationUnderAge : MonoBehaviour
{
    public Button buttonYes;

    void Awake()
    {
        buttonYes.onClick.AddListener(OnClickVerifyYes);
    }
    void OnClickVerifyYes()
    {
        this.Publish("Item.ModalItemAgeVerification", ModalItemAgeVerification.VerifyType.Calc);
    }
}
