/*
 * Plays the pre-race intro for a battle. It zooms in a window showing the battle number and
 * mission text, holds it, then zooms it out while fading it. Next it counts 3, 2 and 1 and shows a
 * start image, with voice lines and a growing star set. AnimationStart sets the text and arms the
 * sequence. FixedUpdate then steps a flag-driven state machine: flagTimer counts ticks up to
 * countValue, and flagNum1 runs the step chosen by objNum. During the count it calls
 * ChangeSpeed(9) on the runners in slots 4, 3 and 2 in turn, and it stops any moving runner that
 * passes slot 1. When the start image has faded it resets, hides BattleStartAni and raises
 * AnimEndFlg.
 */
using UnityEngine;
using System.Linq;
using GalmeNo;

public class BattleStartController : MonoBehaviour
{
    public GameObject shoubWindow;
    public GameObject shobu1;
    public GameObject shobu2;
    /// <summary>
    /// Battle-number images: for battle numbers 0 to 2 exactly one is shown, picked by number plus
    /// one, so battleNo 0 shows shobu1.
    /// </summary>
    public GameObject shobu3;

    public GameObject num1;
    public GameObject num2;
    public GameObject num3;
    /// <summary>
    /// Countdown images, shown in the order num3, num2, num1, startImg alongside the 3, 2, 1 and
    /// start voice lines.
    /// </summary>
    public GameObject startImg;

    public UILabel wordLabel;
    GUIStyle style;
    public GameObject starSet;
    float startScaleW = .2f;
    float endScaleW = 1f;
    /// <summary>
    /// nowScaleW is reused as the window's per-tick growth step, not as its current scale.
    /// </summary>
    float nowScaleW = .2f;

    float endScale1 = 1f;
    /// <summary>
    /// nowScale1 is both the starting scale that setValue gives the countdown images and the
    /// running per-tick step in countAni and countAni2.
    /// </summary>
    float nowScale1 = 3;

    /// <summary>
    /// One alpha shared by every fade: the window zoom-out, the start image and the star set all
    /// read and lower this value.
    /// </summary>
    float alphaValue = 1f;

    float startStarSet = 1f;
    float endStarSet = 400f;
    /// <summary>
    /// Like nowScaleW, nowStarSet holds the star set's per-tick growth step.
    /// </summary>
    float nowStarSet = 10f;

    float speedValue = .5f;

    /// <summary>
    /// Each of these flags switches one FixedUpdate stage on or off, and several can be set in the
    /// same tick.
    /// </summary>
    bool flagWindow = true;

    GameObject sinRun;

    bool started = false;
    bool AnimEndFlg = false;

    EaseTween etw;

    bool flagWindow1 = false;
    bool flagTimer = false;
    bool flagNum1 = false;

    bool flagStarSet = false;

    /// <summary>
    /// Step run when flagNum1 is set: 22 zooms the window out, 1 to 4 animate the countdown images,
    /// and 5 grows and fades the start image.
    /// </summary>
    int objNum = 1;
    int countValue = 85;
    int value = 0;

    int shobuNum = 1;
    int missionID;

    /// <summary>
    /// Announcement clips indexed by missionID / 10 - 2, so mission 20 plays mission_distance and
    /// mission 30 plays mission_sweets.
    /// </summary>
    string[] voice =
        {
        "mission_distance",
        "mission_sweets",
        "mission_conpeito",
        "mission_candy",
        "mission_cookie",
        "mission_donut",
        "mission_cake",
        "mission_chocobi",
        "mission_enemy",
        "mission_greenpepper",
        "mission_carrot",
        "mission_doublejump",
        "mission_jump",
    };

    string wordText = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]こんぺんとう[-]を100こ集めよう！");

    void Start()
    {
        Init();
    }
    /// <summary>
    /// Puts the children in their pre-intro state: star set hidden, battle image chosen from the
    /// current shobuNum, window at scale 0.2, countdown images hidden at scale 3 at the origin, and
    /// a fresh EaseTween.
    /// </summary>
    public void Init()
    {
        starSet.SetActive(false);
        // Falls back to a scene search for an object named WordLabel when the field is unassigned.
        if (wordLabel == null)
        {
            wordLabel = GameObject.Find("WordLabel").GetComponent<UILabel>();
        }
        wordLabel.text = wordText;

        switch (shobuNum + 1)
        {
            case 1:
                shobu2.SetActive(false);
                shobu3.SetActive(false);
                shobu1.SetActive(true);
                break;
            case 2:
                shobu1.SetActive(false);
                shobu3.SetActive(false);
                shobu2.SetActive(true);
                break;
            case 3:
                shobu1.SetActive(false);
                shobu2.SetActive(false);
                shobu3.SetActive(true);
                break;
        }
        shoubWindow.transform.localScale = new Vector3(startScaleW, startScaleW);
        starSet.transform.localScale = new Vector3(startStarSet, startStarSet);
        setValue(num1);
        setValue(num2);
        setValue(num3);
        setValue(startImg);

        etw = new EaseTween(1, 1f, true);

    }
    /// <summary>
    /// Restores the numeric and flag state the intro starts from, and sets full alpha again on the
    /// three widgets that get faded.
    /// </summary>
    public void Reset()
    {
        started = false;
        AnimEndFlg = false;

        endScaleW = 1f;
        nowScaleW = .2f;

        endScale1 = 1f;
        nowScale1 = 3;

        alphaValue = 1f;

        startStarSet = 1f;
        endStarSet = 400f;
        nowStarSet = 10f;

        speedValue = .5f;

        flagWindow = true;
        flagWindow1 = false;
        flagTimer = false;
        flagNum1 = false;

        flagStarSet = false;

        value = 0;
        objNum = 1;
        countValue = 85;

        shobuNum = 1;

        AnimEndFlg = false;

        UIWidget widget = (UIWidget)shoubWindow.GetComponent("UIWidget");
        Color w = widget.color;
        w.a = 1f;
        widget.color = w;
        widget = (UIWidget)starSet.GetComponent("UIWidget");
        w = widget.color;
        w.a = 1f;
        widget.color = w;
        widget = (UIWidget)startImg.GetComponent("UIWidget");
        w = widget.color;
        w.a = 1f;
        widget.color = w;

    }
    /// <summary>
    /// Arms the intro for battleNo (0 to 2 selects a battle image) and builds the mission line from
    /// missionID and threshold; FixedUpdate does nothing until this sets started.
    /// </summary>
    public void AnimationStart(int battleNo, int missionID, int threshold)
    {
        shobuNum = battleNo;
        this.missionID = missionID;
        switch (shobuNum + 1)
        {
            case 1:
                shobu2.SetActive(false);
                shobu3.SetActive(false);
                shobu1.SetActive(true);
                break;
            case 2:
                shobu1.SetActive(false);
                shobu3.SetActive(false);
                shobu2.SetActive(true);
                break;
            case 3:
                shobu1.SetActive(false);
                shobu2.SetActive(false);
                shobu3.SetActive(true);
                break;
        }

        // Mission IDs of 5000 and above get a fixed test-stage line instead of a formatted
        // mission.
        if (missionID < 5000)
        {
            string wordFormat;
            switch (missionID)
            {
                case 20:
                    wordFormat = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]{0}[-]を{1}{2}走ろう！");
                    break;
                case 30:
                case 40:
                case 50:
                case 60:
                case 70:
                case 80:
                case 90:
                    wordFormat = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]{0}[-]を{1}{2}集めよう！");
                    break;
                case 100:
                case 110:
                case 120:
                    wordFormat = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]{0}[-]を{1}{2}げきはしよう！");
                    break;
                case 130:
                case 140:
                    wordFormat = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]{0}[-]を{1}{2}しよう！");
                    break;
                default:// 他
                    wordFormat = L10n.Get("[6C1700]ほかのランナーより早く\n[FF6114]{0}[-]を{1}{2}しよう！");
                    break;
            }
            // The format slots take the item name, the threshold and the unit, in that order.
            wordText = string.Format(wordFormat, Util.MissionItemForBattle(missionID), threshold, Util.MissionUnitForBattle(missionID));
        }
        else
        {
            wordText = L10n.Get("テスト用ステージ開始");
        }

        wordLabel.text = wordText;

        started = true;
    }
    /// <summary>
    /// Runs one tick of the intro. Stages are tested in a fixed order, so a flag raised by an
    /// earlier stage takes effect in the same tick.
    /// </summary>
    void FixedUpdate()
    {
        if (!started)
            return;

        // Advances the eases queued by windowInAni1 on every tick, whatever stage is active.
        etw.easeAnimation();

        if (flagWindow)
        {
            windowInAni();
        }
        if (flagWindow1)
        {
            windowInAni1();
            // After the window settles it holds for 185 ticks before zooming out.
            countValue = 185;
        }
        // value keeps rising after the match, so the equality below fires only once until
        // timerStart sets value back to 1.
        if (flagTimer)
        {
            value++;
            PlayersManager pMgr = PlayersManager.instance;
            BattlePlayerController slot1 = pMgr.playerControllers.FirstOrDefault(p => p.Value.slot == 1).Value;
            foreach (BattlePlayerController pc in pMgr.playerControllers.Values)
            {
                if (pc.slot == 1) continue;
                if (pc.speedLevel == 0) continue;
                // A runner other than slot 1 that is moving and has passed slot 1 is stopped and
                // placed on slot 1's position.
                if (pc.transform.position.x > slot1.transform.position.x)
                {
                    pc.ChangeSpeed(0);
                    pc.transform.position = slot1.transform.position;
                }
            }

            if (value == countValue)
            {
                flagNum1 = true;
            }
        }
        if (flagNum1)
        {
            PlayersManager pMgr = PlayersManager.instance;
            switch (objNum)
            {
                // Window zoom-out; windowInAni2 switches objNum to 1 once the window reaches scale
                // 10.
                case 22:
                    windowInAni2();
                    countValue = 85;
                    break;
                // Each count step calls countAni every tick until its image settles; countAni then
                // advances objNum and restarts the timer.
                case 1:
                    countAni(num3);
                    shoubWindow.SetActive(false);
                    // Integer division gives 42, the tick value the timer must reach before the
                    // next count.
                    countValue = 85 / 2;
                    if (!first)
                    {
                        first = true;

                        string[] serifs =
                        {
                            "count_3",
                            "hiroshi_count_3",
                            "misae_count_3",
                            "kamen_count_3"
                        };

                        // The speaker is picked once here and reused for the 2, 1 and start lines,
                        // so one voice does the whole count.
                        voiceNum = Random.Range(0, serifs.Length);
                        AudioUtil.PlayVoice(serifs[voiceNum]);

                        // With four or more players, the slot 4 runner gets speed 9 at count 3;
                        // slot 3 follows at count 2 and slot 2 at count 1.
                        if (pMgr.playersStatus.Count >= 4)
                        {
                            BattlePlayerController slot4 = pMgr.playerControllers.Values.FirstOrDefault(p => p.slot == 4);
                            // This return ends the whole FixedUpdate tick, but first is already
                            // set, so the voice does not replay.
                            if (slot4 == null || pMgr.disConnectedSlot.Contains(slot4.slot))
                                return;

                            slot4.ChangeSpeed(9);
                        }
                    }

                    break;
                case 2:
                    countAni(num2);
                    num3.SetActive(false);
                    countValue = 85 / 2;
                    if (!second)
                    {
                        second = true;

                        string[] serifs =
                        {
                            "count_2",
                            "hiroshi_count_2",
                            "misae_count_2",
                            "kamen_count_2"
                        };

                        AudioUtil.PlayVoice(serifs[voiceNum]);

                        if (pMgr.playersStatus.Count >= 3)
                        {
                            BattlePlayerController slot3 = pMgr.playerControllers.Values.FirstOrDefault(p => p.slot == 3);
                            if (slot3 == null || pMgr.disConnectedSlot.Contains(slot3.slot))
                                return;

                            slot3.ChangeSpeed(9);
                        }
                    }
                    break;
                case 3:
                    countAni(num1);
                    num2.SetActive(false);
                    // Count 1 waits 55 ticks before the start image appears.
                    countValue = 55;
                    if (!third)
                    {
                        third = true;

                        string[] serifs =
                        {
                            "count_1",
                            "hiroshi_count_1",
                            "misae_count_1",
                            "kamen_count_1"
                        };

                        AudioUtil.PlayVoice(serifs[voiceNum]);

                        BattlePlayerController slot2 = pMgr.playerControllers.Values.FirstOrDefault(p => p.slot == 2);
                        if (slot2 == null || pMgr.disConnectedSlot.Contains(slot2.slot))
                            return;

                        slot2.ChangeSpeed(9);
                    }
                    break;
                // Start image: alpha is held at 1 while it settles, and the star set begins to
                // grow.
                case 4:
                    countAni(startImg);
                    num1.SetActive(false);

                    alphaValue = 1f;
                    flagStarSet = true;

                    if (!start)
                    {
                        start = true;

                        string[] serifs =
                        {
                            "count_start",
                            "hiroshi_go",
                            "misae_go",
                            "kamen_go"
                        };

                        AudioUtil.PlayVoice(serifs[voiceNum]);
                    }
                    break;
                // Final step: the start image grows and fades until countAni2 ends the intro.
                case 5:
                    countAni2(startImg);
                    endScaleW = 120;
                    break;
            }
        }
        if (flagStarSet)
        {
            starAni();
        }
    }
    bool first = false;
    bool second = false;
    bool third = false;
    bool start = false;
    int voiceNum;
    /// <summary>
    /// Each step is derived from the previous step. From 0.2 the steps are (1 - 0.2) * 0.1 = 0.08,
    /// then (1 - 0.08) * 0.1 = 0.092, then about 0.091, so the scale goes 0.2, 0.28, 0.372 and is
    /// about 1.19 after eleven growth ticks.
    /// </summary>
    void windowInAni()
    {
        if (shoubWindow.transform.localScale.x < 1.1f)
        {
            nowScaleW = ((endScaleW - nowScaleW) * .1f);
            shoubWindow.transform.localScale += new Vector3(nowScaleW, nowScaleW);
        }
        else
        {
            // Mission 20 gives index 0; the length check skips the clip for IDs past the end of
            // voice.
            if (voice.Length > (missionID / 10) - 2)
                AudioUtil.PlayVoice(voice[(missionID / 10) - 2]);

            flagWindow = false;
            flagWindow1 = true;
        }
    }
    /// <summary>
    /// Runs for a single tick: queues three zoom eases on the window through etw, starts the timer
    /// and sets up the zoom-out toward scale 100.
    /// </summary>
    void windowInAni1()
    {
        etw.easeAdd(shoubWindow, "zoom", .1f, 1.1f, 1.1f, 1f, 1f, 1f);
        etw.easeAdd(shoubWindow, "zoom", .15f, 1f, 1f, 1.03f, 1.03f, 1f);
        etw.easeAdd(shoubWindow, "zoom", .25f, 1.03f, 1.03f, 1f, 1f, 1f);
        flagWindow1 = false;
        print("stop");
        flagTimer = true;
        objNum = 22;
        endScaleW = 100;
    }
    /// <summary>
    /// Each step is 0.2% of the gap between 100 and the previous step, about 0.2 per tick, so the
    /// window reaches 10 after roughly 45 ticks. Alpha drops 0.08 per tick, so the window is
    /// transparent well before then.
    /// </summary>
    void windowInAni2()
    {
        if (shoubWindow.transform.localScale.x < 10f)
        {
            nowScaleW = ((endScaleW - nowScaleW) * .002f);
            shoubWindow.transform.localScale += new Vector3(nowScaleW, nowScaleW);
        }
        else
        {
            shoubWindow.transform.localScale = new Vector3(endScaleW, endScaleW);
            print("stop");
            flagNum1 = true;
            objNum = 1;
        }
        outAni(shoubWindow);
        alphaValue -= .08f;
    }
    /// <summary>
    /// Each tick sets step = (step - 1) * 0.5 and adds it. Starting from 3, the scale goes 4, 4,
    /// 3.5, 2.75, 1.875, 0.9375. Once the scale is at or below 1 it snaps to 1, objNum advances and
    /// the timer restarts.
    /// </summary>
    void countAni(GameObject gmObjNum)
    {
        // Stopping the timer keeps value from matching countValue while the image animates.
        flagTimer = false;
        gmObjNum.SetActive(true);
        if (gmObjNum.transform.localScale.x > 1)
        {
            nowScale1 = ((nowScale1 - endScale1) * speedValue);
            gmObjNum.transform.localScale += new Vector3(nowScale1, nowScale1);

        }
        else
        {
            gmObjNum.transform.localScale = new Vector3(endScale1, endScale1);
            objNum++;
            resetCountNum();

        }
    }
    /// <summary>
    /// Each step is (1 - step) * 0.025. From 3 the steps are -0.05, then about 0.026 and 0.024, so
    /// the image grows slowly while alpha falls 0.1 per tick.
    /// </summary>
    void countAni2(GameObject gmObjNum)
    {
        if (gmObjNum.transform.localScale.x < 210)
        {
            nowScale1 = ((endScale1 - nowScale1) * .025f);
            gmObjNum.transform.localScale += new Vector3(nowScale1, nowScale1);
        }
        outAni(gmObjNum);
        alphaValue -= .1f;

        // Alpha passes -0.1 about a dozen ticks into this step. Then everything is reset and
        // re-enabled, BattleStartAni is hidden, and AnimEndFlg is set after Reset has cleared it.
        if (alphaValue < -0.1f)
        {
            flagNum1 = false;
            flagStarSet = false;

            Reset();
            shoubWindow.SetActive(true);
            shobu1.SetActive(true);
            shobu2.SetActive(true);
            shobu3.SetActive(true);
            num1.SetActive(true);
            num2.SetActive(true);
            num3.SetActive(true);
            startImg.SetActive(true);
            starSet.SetActive(true);

            // GameObject.Find only returns active objects, so BattleStartAni must still be active
            // here.
            GameObject BattleStartAni = GameObject.Find("BattleStartAni");
            BattleStartAni.SetActive(false);
            AnimEndFlg = true;
            started = false;
        }
    }
    /// <summary>
    /// Writes the shared alphaValue into the widget colour and keeps its RGB.
    /// </summary>
    void outAni(GameObject gmObj)
    {
        UIWidget widget = (UIWidget)gmObj.GetComponent("UIWidget");
        Color w = widget.color;
        w.a = alphaValue;
        widget.color = w;
    }
    /// <summary>
    /// value starts at 1, so a wait until countValue 42 takes 41 ticks.
    /// </summary>
    void timerStart()
    {
        flagTimer = true;
        value = 1;
    }
    void resetCountNum()
    {
        flagNum1 = false;
        endScale1 = 1f;
        nowScale1 = 3;

        timerStart();
    }
    /// <summary>
    /// Grows the star set by 0.05% of the gap to 400 each tick, about 0.2 per tick. At 400 it snaps
    /// to 400, hides the set and stops.
    /// </summary>
    void starAni()
    {
        starSet.SetActive(true);
        if (starSet.transform.localScale.x < 400)
        {
            nowStarSet = ((endStarSet - nowStarSet) * .0005f);
            starSet.transform.localScale += new Vector3(nowStarSet, nowStarSet);

        }
        else
        {
            starSet.transform.localScale = new Vector3(endStarSet, endStarSet);
            print(starSet.transform.localScale.x);
            flagStarSet = false;

            starSet.SetActive(false);
            outAni(starSet);
            alphaValue -= .025f;

        }
    }
    /// <summary>
    /// Gives an object the current nowScale1 (3 after a reset), moves it to the origin and hides
    /// it.
    /// </summary>
    void setValue(GameObject gmObj)
    {
        gmObj.transform.localScale = new Vector3(nowScale1, nowScale1);
        gmObj.transform.position = new Vector3(0, 0);
        gmObj.SetActive(false);
    }
    /// <summary>
    /// Sets AnimEndFlg and returns the value just assigned.
    /// </summary>
    public bool setEndStartAnim(bool flg)
    {
        return AnimEndFlg = flg;
    }
    /// <summary>
    /// True from the end of the intro until setEndStartAnim(false) or a later Reset.
    /// </summary>
    public bool getEndStartAnim()
    {
        return AnimEndFlg;
    }
    public void destroy()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        Util.UnloadUnusedAssets();
    }
}
