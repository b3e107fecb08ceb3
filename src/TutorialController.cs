/*
 * Runs the tutorial overlay in the run scene. Update retries setup each frame until the scene,
 * touch and player exist in RefCache and the scene reports initialized. Setup hides and disables
 * the pause button and blocks player input. After that, each frame passes the caption's current
 * text and the supporter sprite name to SupporterView. While time is stopped, it shows a hand hint
 * and quickly resumes play on a new touch.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

    public string supporterViewSpriteName { get; set; }

    public Transform supporterViewTransform;
    public Transform handTransform;

    public PauseButtonController pauseButton { get; private set; }
    public RunSceneController scene { get; private set; }
    public CaptionController caption { get; private set; }
    public TouchController touch { get; private set; }
    public SupporterView supporterView { get; private set; }

    private bool initialized = false;

    void Update() {
        if(initialized == false) {
            scene = RefCache.Get<RunSceneController>("RunSceneController");
            touch = RefCache.Get<TouchController>("TouchController");
            
            var player = RefCache.Get<PlayerController>( "PlayerController" ) ;
            if(!(scene && touch && player))
                return;

            GameObject pauseGO = GameObject.Find("PauseButton");
            pauseButton = pauseGO.GetComponent<PauseButtonController>();
            pauseGO.GetComponent<BoxCollider>().enabled = false;
            pauseGO.GetComponent<SpriteRenderer>().enabled = false;
            player.disableInput = true;

            caption = GetComponent<CaptionController>();

            // The steps above repeat on each frame until the scene is initialized, which only
            // reapplies the same settings.
            if(scene.initialized == false)
                return;

            // This is the starting supporter sprite name that SupporterView receives with the
            // captions.
            supporterViewSpriteName = "tutorial_action_1";

            initialized = true;
        } else {
            UpdateSupporterView();
            // Zero timeScale marks the tutorial waiting for the player, so the hand hint is shown
            // and a touch resumes play.
            if(Time.timeScale == 0f) {
                if(touch.isBegin) {
                    pauseButton.ForcePlayQuick();
                }
                handTransform.gameObject.SetActive(true);
            } else {
                
                handTransform.gameObject.SetActive(false);
            }
        }
    }

	void UpdateSupporterView() {
        // The first call only fetches SupporterView, so the view starts showing captions on the
        // following frame.
        if(supporterView == null) {
            supporterView = supporterViewTransform.GetComponent<SupporterView>();
        } else {
            if(initialized == false)
                return;
            // Nothing is shown until the caption has started a page, so the view never displays
            // empty caption state.
            if(caption.started == false)
                return;
            supporterViewTransform.gameObject.SetActive(true);
            supporterView.SetViewData(caption.text, supporterViewSpriteName);
        }
    }
}
