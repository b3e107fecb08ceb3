/*
 * Drives play, pause and a resume countdown for the run scene through a four-state machine ticked
 * every frame, switching Time.timeScale between 0 and 1. Initialize waits until the shared run
 * scene, touch and player objects and the parent's camera, fade board and count renderer all exist
 * and the scene reports initialized. Playing watches for a release on the UI object tagged
 * PauseButton. Pause freezes time, fades the board in and shows a banner ad outside tutorials.
 * CountDown keeps time frozen for 3.125 real seconds while showing 3, 2, 1, then returns to
 * Playing.
 */
using UnityEngine;

public class PauseButtonController : MonoBehaviour
{
    #region member variable...
    FadeController fade;
    Camera uiCamera;
    CountRenderer countRenderer;
    float resumeTime;
    public GameObject intersBG;
    #endregion

    #region accessor...
    /// <summary>
    /// True only while CountDown is active and its entry did not bounce to Playing; ReturnButton
    /// reads it to stay hidden during the countdown.
    /// </summary>
    public bool isCountDown { get; private set; }
    #endregion

    #region method...

    #region unity method...
    void Start()
    {
        intersBG.SetActive(false);
        // The public methods that change state use this machine, which exists only after Start has
        // run.
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Initialize, null, InitializeUpdate);
        this.stateMachine.Add(State.Playing, PlayingEnter, PlayingUpdate);
        this.stateMachine.Add(State.Pause, PauseEnter, null, PauseExit);
        this.stateMachine.Add(State.CountDown, CountDownEnter, CountDownUpdate, CountDownExit);
        this.stateMachine.SetState(State.Initialize);
    }
    void Update()
    {
        this.stateMachine.Update();
    }
    #endregion

    #region state update...
    void InitializeUpdate()
    {
        // Each missing dependency returns early so the whole check repeats next frame; once all
        // are found, countRenderer is hidden on every pass until the scene is initialized.
        if (Util.AnyNull(new object[] { RunCommon.scene, RunCommon.touch, RunCommon.player })) return;
        uiCamera = this.transform.parent.GetComponent<Camera>();
        if (uiCamera == null) return;
        fade = this.transform.parent.Find("Board").GetComponent<FadeController>();
        if (fade == null) return;
        countRenderer = this.transform.parent.Find("CountRenderer").GetComponent<CountRenderer>();
        if (countRenderer == null) return;
        countRenderer.Inactive();
        // 他の初期化処理が終わるまで待機
        if (!RunCommon.scene.initialized) return;
        this.stateMachine.SetState(State.Playing);
    }
    void PlayingEnter()
    {
        this.isCountDown = false;
        fade.ForceFadeOutQuick();
        resumeTime = 0;
        Time.timeScale = 1.0f;
        countRenderer.Inactive();
    }
    void PlayingUpdate()
    {
        // A dead player always runs at normal speed and cannot be paused from here.
        if (RunCommon.player.IsDead())
        {
            Time.timeScale = 1.0f;
            return;
        }
        if (IsPressButton())
        {
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.RunPause);
            this.stateMachine.SetState(State.Pause);
        }
    }
    void PauseEnter()
    {
        this.isCountDown = false;
        // Entering Pause with a dead player is redirected straight to Playing, so time is not
        // frozen after death.
        if (RunCommon.player.IsDead())
        {
            this.stateMachine.SetState(State.Playing);
            return;
        }
        fade.ForceFadeInQuick();
        Time.timeScale = 0.0f;
        resumeTime = 0;
        countRenderer.Inactive();
        // バナー広告表示処理
        if (!RunCommon.scene.tutorialFlag) GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GamePause, null, null);
    }
    void PauseExit()
    {
        // バナー広告非表示処理
        if (!RunCommon.scene.tutorialFlag) GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GamePause);
        intersBG.SetActive(false);
    }
    void CountDownEnter()
    {
        this.isCountDown = false;
        // Same redirect as in Pause: a dead player never gets a countdown, and isCountDown stays
        // false.
        if (RunCommon.player.IsDead())
        {
            this.stateMachine.SetState(State.Playing);
            return;
        }
        fade.ForceFadeOutQuick();
        Time.timeScale = 0.0f;
        // realtimeSinceStartup keeps advancing while timeScale is 0, so the countdown runs even
        // though game time is frozen.
        resumeTime = Time.realtimeSinceStartup + 3.125f;
        // -1 matches none of 3, 2 or 1, so the first update always sets a number and plays its
        // voice.
        countRenderer.count = -1;//カウント中は再生開始を妨げる
        this.isCountDown = true;
    }
    void CountDownUpdate()
    {
        // Example: from 3.125 down to just above 2 seconds left shows 3 (about 1.125 s), above 1
        // shows 2, and the last second shows 1; each voice plays only when the number changes.
        float remainTime = resumeTime - Time.realtimeSinceStartup;
        if (remainTime <= 0)
        {
            this.stateMachine.SetState(State.Playing);
            return;
        }
        if (remainTime > 2)
        {
            if (countRenderer.count != 3)
            {
                countRenderer.count = 3;
                AudioUtil.PlaySingleVoice("say_three");
            }
        }
        else if (remainTime > 1)
        {
            if (countRenderer.count != 2)
            {
                countRenderer.count = 2;
                AudioUtil.PlaySingleVoice("say_two");
            }
        }
        else
        {
            if (countRenderer.count != 1)
            {
                countRenderer.count = 1;
                AudioUtil.PlaySingleVoice("say_one");
            }
        }
        countRenderer.Active();

        // Pressing pause during the countdown re-enters Pause, whose entry resets resumeTime, so
        // the next Play starts a full countdown again.
        if (IsPressButton())
        {
            AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.RunPause);
            this.stateMachine.SetState(State.Pause);
        }
    }
    void CountDownExit()
    {
        // Touch input is cleared whenever CountDown is left, so touch state from the countdown
        // does not carry into the next state.
        RunCommon.touch.ClearInput();
    }
    #endregion

    /// <summary>
    /// A press counts only when the touch is past its beginning phase, is on UI, and last hit an
    /// object tagged PauseButton.
    /// </summary>
    bool IsPressButton()
    {
        if (RunCommon.touch.isBegin) return false;
        if (!RunCommon.touch.isTouchUI) return false;
        return (RunCommon.touch.recentryHitTag == "PauseButton");
    }

    public void ForcePauseQuick()
    {
        // Enters Pause at once, with no countdown; PauseEnter still falls back to Playing if the
        // player is dead.
        this.stateMachine.SetState(State.Pause);
    }
    public void ForcePlayQuick()
    {
        this.stateMachine.SetState(State.Playing);
    }
    public void Play()
    {
        // Resumes through the countdown rather than straight to Playing.
        this.stateMachine.SetState(State.CountDown);
    }
    public void RefreshReference()
    {
    }
    #endregion

    #region sub class, enum, struct...

    #region enum...operator...
    enum State //イベント状態
    {
        Initialize,
        Playing,
        Pause,
        CountDown,
    }
    #endregion

    #endregion

    #region state machine...
    StateMachine<State> stateMachine;
    #endregion
}
