/*
 * Plays a sequence of move steps and a separate sequence of zoom steps on GameObjects, each in the
 * order they were added, one frame at a time from easeAnimation. Every loopTime seconds it resets
 * all steps and starts again; loopCount 0 repeats forever, otherwise it stops after loopCount
 * periods. With BtnYokoAni's steps of 0.2 and 0.12 seconds and a 0.6 second period, the rest of
 * each period is idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class EaseTween
{
    private int nowCount;
    private int loopCount;
    private float nowTime;
    private float loopTime;

    private int moveId;
    private int moveCount;
    private EaseProperty moveEaseObj;

    private int zoomId;
    private int zoomCount;
    private EaseProperty zoomEaseObj;


    private bool masterBool = true;
    private List<EaseProperty> easeList = new List<EaseProperty>();

    public EaseTween(int count, float lt, bool mbool)
    {
        nowCount = 0;
        loopCount = count;
        nowTime = 0;
        // The period is the given time plus 0.1 seconds, so 0.5 gives 0.6.
        loopTime = lt + 0.1f;

        moveId = 0;
        moveCount = 0;

        zoomId = 0;
        zoomCount = 0;

        masterBool = mbool;
    }

    // アニメーションの追加を行う
    public void easeAdd(GameObject gobj, string name, float edtime, float sx, float sy, float ex, float ey, float cur)
    {
        // The new step's count is the number of steps already added under that name, giving
        // indices 0, 1, 2 per name.
        List<EaseProperty> tmpList = easeList.FindAll(m => m.name == name);

        easeList.Add(new EaseProperty(name, tmpList.Count, gobj, edtime, sx, sy, ex, ey, cur));

        switch (name)
        {
            case "move":
            moveCount++;
            break;

            case "zoom":
            zoomCount++;
            break;
        }
    }

    // 必要なパラメータを入力しアニメーションを実行させる
    public void easeAnimation()
    {
        if (masterBool == true)
        {
            nowTime += UnityEngine.Time.deltaTime;
            if (nowTime >= loopTime)
            {
                nowCount++;
            

                if (loopCount == 0)
                {
                    nowCount = 0;
                    easeReset();
                    easeSelect();
                }
                else if (nowCount >= loopCount)
                {
                    masterBool = true;
                    return;
                }
                else
                {
                    easeReset();
                    easeSelect();
                }
            }
            else
            {
                easeSelect();
            }
        }
    }

    // アニメーションリセット
    private void easeReset()
    {
        nowTime = 0;

        // stopReset then one delegate call makes each step zero its time without drawing; clearing
        // endBool afterwards lets it play again from the start.
        foreach (EaseProperty ep in easeList)
        {
            ep.stopReset();
            ep.animationDelegate();
            ep.endBool = false;

        }

        moveId = 0;
        moveEaseObj = null;

        zoomId = 0;
        zoomEaseObj = null;
    }

    // easeのモード
    private void easeSelect()
    {
        // Zoom is handled before move, and both tracks advance in the same frame.
        if (zoomCount > 0) easeController(zoomEaseObj, "zoom");
        if (moveCount > 0) easeController(moveEaseObj, "move");
    }

    // アニメーションと配列コントローラー
    private void easeController(EaseProperty animation, string name)
    {
        // A frame that selects a new step does not animate; drawing starts on the next frame.
        if (animation == null)
        {
            easeAnimationCheck(name);
            return;
        }

        if (!animation.endBool)
        {
            animation.animationDelegate();
            return;
        }

        easeAnimationCheck(name);
    }

    // アニメーションチェック
    private void easeAnimationCheck(string name)
    {
        EaseProperty ep = easeList.Find(m => m.name == name);

        switch (name)
        {
            case "move":
            // Steps are not reset here, so after the last step moveId returns to 0 and the track
            // only cycles through finished steps until easeReset clears endBool.
            ep = easeList.Find(m => m.name == name && m.count == moveId);

            if (ep != null)
            {
                moveEaseObj = ep;
                moveId++;
            }
            else
            {
                moveId = 0;
            }
            break;

            case "zoom":
            ep = easeList.Find(m => m.name == name && m.count == zoomId);

            if (ep != null)
            {
                zoomEaseObj = ep;
                zoomId++;
            }
            else
            {
                zoomId = 0;
            }
            break;
        }
    }
}
