/*
 * Shows a return-to-menu button only while the game is paused and not counting down, and loads the
 * menu scene when it is pressed. Setup retries each Update until the run scene, touch object and
 * PauseButton controller exist and the scene is initialized; in tutorials the object is
 * deactivated instead.
 */
using UnityEngine;

public class ReturnButton : MonoBehaviour
{
    #region member variable...
    public bool trigger;
    PauseButtonController pause;
    bool innerAwaked;
    #endregion
    #region method...

    void Update()
    {
        if (!innerAwaked)
        {
            InnerAwake();
            return;
        }

        // A timeScale above 0 means the game is running, so the button hides and trigger is
        // rearmed.
        if (Time.timeScale > 0 || pause.isCountDown)
        {
            this.GetComponent<Renderer>().enabled = false;
            trigger = false;
            return;
        }
        this.GetComponent<Renderer>().enabled = true;
        if (IsPressButton() && !trigger)
        {
            // trigger blocks a second menu load from repeated presses, and disabling this
            // component stops further updates.
            trigger = true;
            GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GamePause);
            SceneLoader.LoadLevel("menu", false);
            this.enabled = false;
        }
    }
    public void ForceHide()
    {
        this.GetComponent<Renderer>().enabled = false;
        trigger = false;
    }
    void InnerAwake()
    {
        if (Util.AnyNull(new object[] { RunCommon.scene, RunCommon.touch })) return;
        pause = GameObject.Find("PauseButton").GetComponent<PauseButtonController>();
        if (pause == null) return;
        this.GetComponent<Renderer>().enabled = false;
        if (RunCommon.scene.tutorialFlag)
        {
            this.gameObject.SetActive(false);
        }
        if (!RunCommon.scene.initialized) return;
        innerAwaked = true;
    }

    bool IsPressButton()
    {
        if (RunCommon.touch.isBegin) return false;
        if (!RunCommon.touch.isTouchUI) return false;
        return (RunCommon.touch.recentryHitTag == "ReturnButton");
    }
    #endregion
}
