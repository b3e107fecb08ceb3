/*
 * One timed step of an ease on a GameObject: over endTime seconds it moves localPosition ("move")
 * or localScale ("zoom") from the start x,y to the end x,y, with z fixed at 0 or 1. EaseTween owns
 * a list of these, calls animationDelegate once per frame on the current step, and uses count (its
 * index among steps of the same name) and endBool (set when time runs out) to move on to the next
 * step.
 */
using UnityEngine;

public class EaseProperty : System.IComparable<EaseProperty>
{
    public delegate void AnimationDelegate();

    public string name;

    public int count;
    public GameObject gobj;

    public float stX;
    public float stY;
    public float stZ;
    
    public float edX;
    public float edY;
    public float edZ;

    public float endTime;

    public float nowTime;

    public bool endBool;
    public float curve = 1.0f;

    public AnimationDelegate animationDelegate;

    public EaseProperty(string n, int c, GameObject g, float edt, float sx, float sy, float ex, float ey, float cur)
    {
        name = n;
        count = c;
        nowTime = 0;
        endTime = edt;

        gobj = g;
        stX = sx;
        stY = sy;
        edX = ex;
        edY = ey;
        curve = cur;

        endBool = false;

        switch (name)
        {
            case "move":
            stZ = 0f;
            edZ = 0f;
            animationDelegate = eMove;
            break;
            case "zoom":
            stZ = 1f;
            edZ = 1f;
            animationDelegate = eZoom;
            break;
        }
    }

    // 比較
    public int CompareTo(EaseProperty other)
    {
        if(other == null)
        {
            return 1;
        }

        return 0;
    }

    // EaseAnimationの値をリセット
    public void stopReset()
    {
        // The next timeCount call then reaches endTime, so that step zeroes its time and sets
        // endBool without writing a value.
        nowTime = endTime;
    }

    // 時間カウント
    bool timeCount()
    {
        bool tmpbool = false;

        // On the frame time runs out, nowTime goes back to 0 and the caller writes nothing, so the
        // last written value is the one from the frame before.
        nowTime += UnityEngine.Time.deltaTime;
        if (nowTime >= endTime)
        {
            nowTime = 0;
            endBool = true;

            tmpbool = true;
        }

        return tmpbool;
    }

  
    // 動かす
    private void eMove()
    {
        float[] tmpMove = new float[2];

        bool timeBool = timeCount();

        if (timeBool == false)
        {
            tmpMove = distanceAndCurve(endTime, nowTime, stX, stY, edX, edY, curve);

            gobj.transform.localPosition = new Vector3(stX + tmpMove[0], stY + tmpMove[1], stZ);
        }
    }

    // 拡大縮小
    private void eZoom()
    {
        float[] tmpMove = new float[2];

        bool timeBool = timeCount();

        if (timeBool == false)
        {
            tmpMove = distanceAndCurve(endTime, nowTime, stX, stY, edX, edY, curve);

            gobj.transform.localScale = new Vector3(stX + tmpMove[0], stY + tmpMove[1], stZ);
        }
    }

    // 現在の時間・距離・カーブを判別
    private float[] distanceAndCurve(float endt, float nowt, float sX, float sY, float eX, float eY, float cv)
    {
        // Raises elapsed progress to the power cv: with endt 0.2, nowt 0.1 and cv 0.4, 0.5^0.4 ≈
        // 0.758, so a move from x 0 to 15 sits at about 11.4; cv below 1 starts fast, above 1
        // starts slow.
        float ret = Mathf.Pow(nowt / endt, cv);
        return new float[2]{(eX - sX) * ret, (eY - sY) * ret};
    }
}
