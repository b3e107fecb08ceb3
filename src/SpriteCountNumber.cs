/*
 * Animates a number as a digit-by-digit count-up with sprites, starting from the ones digit. Each
 * digit's child renderer cycles 0 to 9 counterRotation full times, one step per frame, then stops
 * on its target digit before the next digit starts. Start splits number into digits, Update
 * advances the current digit until all are done, and commas appear after 3, 6 and 9 digits.
 * CountFinish jumps straight to the final display, and Reload re-reads number to count again.
 */
using UnityEngine;
using System;

//スプライトによるカウントアップ表記
public class SpriteCountNumber : MonoBehaviour
{

    public Sprite[] numberSprite;
    /// <summary>
    /// numberRenderer and digitNumber have 12 slots regardless of this value.
    /// </summary>
    public int maxDigit = 12;
    public long number = 0;
    public int counterRotation = 2;     //1位に達した時によくあるアレの回数
    public System.Action endOfCounter;
    
    public bool isEndOfCounter { get { return isAnimationComplete; } }


    int digitLength;
    int currentDigit;
    int rotationCount;
    int counter;
    private bool isAnimationComplete;

    SpriteRenderer[] numberRenderer = new SpriteRenderer[12];
    SpriteRenderer[] commaRenderer = new SpriteRenderer[3];
    int[] digitNumber = new int[12];


    void Awake ()
    {
        for (int i = 0; i < maxDigit; ++i)
        {
            // Digit1 is the ones place, so index 0 always holds the least significant digit.
            Transform objDigit = transform.Find(string.Format("Digit{0}", i + 1));

            if (objDigit != null)
            {
                numberRenderer[i] = objDigit.GetComponent<SpriteRenderer>();
            }
    
            if (numberRenderer[i] != null)
            {
                numberRenderer[i].gameObject.SetActive(false);
            }
      
        }

        for (int i = 0; i < 3; ++i)
        {
            Transform objComma = transform.Find(string.Format("Comma{0}", i + 1));

            if (objComma != null)
            {
                commaRenderer[i] = objComma.GetComponent<SpriteRenderer>();
            }
    
            if (commaRenderer[i] != null)
            {
                commaRenderer[i].gameObject.SetActive(false);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        SetDigitNumber();
    }

    // Update is called once per frame
    void Update()
    {
        if (isAnimationComplete) return;

        currentDigit = UpdateCounter(currentDigit);
    }

    //外部から無理やりカウント表示を終わらせる
    public void CountFinish()
    {
        if (isAnimationComplete) { return; }

        long tmpNumber = number;

        // Fills every digit at once from the ones place up, using the same order as the animation.
        for (int i = 0; i < digitLength; i++ )
        {
            numberRenderer[i].sprite = numberSprite[tmpNumber % 10];
            numberRenderer[i].gameObject.SetActive(true);

            tmpNumber /= 10;
        }

        if (commaRenderer[0] != null) { commaRenderer[0].gameObject.SetActive(digitLength > 3); }
        if (commaRenderer[1] != null) { commaRenderer[1].gameObject.SetActive(digitLength > 6); }
        if (commaRenderer[2] != null) { commaRenderer[2].gameObject.SetActive(digitLength > 9); }

        

        isAnimationComplete = true;

        // Only the object named RecordPoint sends the completion notice to the parent
        // ResultController and endOfCounter, on this path and at the normal end in UpdateCounter.
        if (name.Equals("RecordPoint"))
        {
            ResultController resultController = transform.parent.GetComponent<ResultController>();
            if (resultController)
            {
                resultController.EndOfCounter();
            }
            if (endOfCounter != null)
            {
                endOfCounter();
            }
        }
    }


    int UpdateCounter(int digit)
    {
        // Once every digit is done this returns unchanged; a digit without a renderer also returns
        // without advancing.
        if (digit >= digitLength) return digit;

        if (numberRenderer[digit] == null) return digit;
        if (!numberRenderer[digit].gameObject.activeSelf) {
            numberRenderer[digit].gameObject.SetActive(true);
        }

        counter++;
        

        if(counter >= 10)
        {
            rotationCount++;
            counter = 0;
        }

        // With counterRotation 2 and a target of 7, the digit shows 1 to 9 and 0 twice (20
        // frames), then 1 to 7, and stops on frame 27; a target of 0 stops on frame 20.
        if(rotationCount < counterRotation || counter < digitNumber[digit])
        {
            numberRenderer[digit].sprite = numberSprite[counter];
            return digit;
        }

        numberRenderer[digit].sprite = numberSprite[counter];

        rotationCount = 0;
        counter = 0;
        digit++;

        if (digit == digitLength)
        {
            isAnimationComplete = true;

            if (name.Equals("RecordPoint"))
            {
                ResultController resultController = transform.parent.GetComponent<ResultController>();
                if (resultController != null)
                {
                    resultController.EndOfCounter();
                }
                if (endOfCounter != null)
                {
                    endOfCounter();
                }
            }
        }
        else
        {
            // A comma turns on as the count moves past 3, 6 or 9 finished digits, so 1234 shows
            // its comma when the thousands digit begins.
            if (digit == 3 && commaRenderer[0] != null)
            {
                commaRenderer[0].gameObject.SetActive(true);
            }
            if (digit == 6 && commaRenderer[1] != null) {
                commaRenderer[1].gameObject.SetActive(true);
            }
            if (digit == 9 && commaRenderer[2] != null) {
                commaRenderer[2].gameObject.SetActive(true);
            }
        }

        return digit;
    }

    void SetDigitNumber()
    {
        currentDigit = 0;
        // Digit count comes from the decimal text, so 0 gives one digit and 12345 gives five,
        // stored ones first as 5, 4, 3, 2, 1.
        digitLength = number.ToString().Length;

        long tmpNumber = number;

        for (int i = 0; i < digitLength; ++i)
        {
            digitNumber[i] = (int)(tmpNumber % 10);
            tmpNumber /= 10;
        }
    }

    public void Reload()
    {
        SetDigitNumber();
        // counter and rotationCount are not reset here; each completed digit already resets them
        // to zero.
        isAnimationComplete = false;
    }
}
