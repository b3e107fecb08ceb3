/*
 * Runs the arithmetic step of age verification. It shows three random numbers and keeps num1 ×
 * num2 − num3 as the expected answer. When the button is pressed, it compares that answer with the
 * typed one. A correct answer publishes the success topic and then the topic that opens purchase
 * confirmation. A wrong one asks the modal for the error panel and arms a new problem for the next
 * time this object is enabled.
 */
using System;
using Kuchen;
using Modal;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AgeVerificationCalc : MonoBehaviour
{
    public Button buttonAnswer;
    public Text textNum1;
    public Text textNum2;
    public Text textNum3;
    public Text textAnswer;
    private bool isCalcReset = false;
    private int answer = -1;

    #region 初期化
    void Awake()
    {
        buttonAnswer.onClick.AddListener(OnClickAnswer);
        isCalcReset = true;
        CalcReset();
    }
    #endregion

    #region 回答判定
    void OnClickAnswer()
    {
        if (IsAnswerSucceed())
        {
            this.Publish("Item.OpenConfirm"); //購入確認画面へ
        }
        else
        {
            AnswerFailed();
        }
    }

    bool IsAnswerSucceed()
    {
        string text = textAnswer.text;
        int number = 0;
        if (int.TryParse(text, out number) && answer == number)
        {
            this.Publish("Item.AgeVerifyCulcSucceed");
            return true;
        }
        return false;
    }

    void AnswerFailed()
    {
        isCalcReset = true;
        this.Publish("Item.ModalItemAgeVerification", ModalItemAgeVerification.VerifyType.CalcError);
    }

    #endregion

    #region 計算
    void CalcReset()
    {
        if (!isCalcReset) return;

        // Example: num1 30 allows num2 from 4 to 9; num2 5 makes 150, below 200, so num3 is drawn
        // from 100..149, and 120 leaves 30. The product is always at least 101 and the stored
        // answer is 1 to 99.
        int num1 = Random.Range(12, 100);
        int num2 = Random.Range(Mathf.CeilToInt(101f / num1), 10);
        int answer = num1 * num2;
        int num3 = Random.Range(answer < 200 ? 100 : answer - 99, answer);

        //メンバ変数として保存
        this.answer = answer - num3;

        textNum1.text = num1.ToString();
        textNum2.text = num2.ToString();
        textNum3.text = num3.ToString();

        isCalcReset = false;
    }

    #endregion

    private void OnEnable()
    {
        // Awake has already built a problem and cleared the flag, so this call only regenerates
        // after AnswerFailed set the flag again.
        CalcReset();
    }
}
