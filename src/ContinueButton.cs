/*
 * Shows a continue button while the game is paused and resumes play when it is tapped. Update
 * first retries InnerAwake every frame until the touch input, the pause and return buttons, and an
 * initialized scene are all available. In the tutorial the object deactivates itself instead.
 * After setup, the renderer is hidden whenever time runs or a countdown is active. Otherwise a tap
 * on it calls pause.Play and force-hides the return button.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {

    private PauseButtonController pause;
    private ReturnButton returnButton;
    private bool innerAwaked = false;

    void Update() {
        if(innerAwaked == false) {
            InnerAwake();
            return;
        }

        if(Time.timeScale > 0f || pause.isCountDown) {
            this.GetComponent<Renderer>().enabled = false;
            return;
        }

        this.GetComponent<Renderer>().enabled = true;
        if(IsPressButton()) {
            pause.Play();
            this.GetComponent<Renderer>().enabled = false;
            returnButton.ForceHide();
        }
    }

    void InnerAwake() {
        this.GetComponent<Renderer>().enabled = false;
        
        if(RunCommon.touch == null)
            return;

        // Found references are kept, so later retries only look up what is still missing.
        if(!pause) {
            var pauseGO = GameObject.Find("PauseButton");
            if(!pauseGO)
                return;

            pause = pauseGO.GetComponent<PauseButtonController>();
            if(!pause)
                return;
        }

        if(!returnButton) {
            var rGO = GameObject.Find("ReturnButton");
            if(!rGO)
                return;
            
            returnButton = rGO.GetComponent<ReturnButton>();
            if(!returnButton)
                return;
        }

        if(RunCommon.scene == null)
            return;
        // The object is deactivated during the tutorial, so Update stops and the button never
        // appears.
        if(RunCommon.scene.tutorialFlag) {
            gameObject.SetActive(false);
        }
        if(RunCommon.scene.initialized == false)
            return;

        innerAwaked = true;
    }

    bool IsPressButton() {
        // A tap counts only after its first frame, and only when the UI hit carries the
        // "ContinueButton" tag.
        if(RunCommon.touch.isBegin)
            return false;

        if(RunCommon.touch.isTouchUI == false)
            return false;

        return RunCommon.touch.recentryHitTag == "ContinueButton";
    }
}
