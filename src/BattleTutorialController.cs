/*
 * Shows the group-run tutorial overlay the first time it is opened, or every time when opened as
 * help. Once the tap tutorial reaches its last page, it swaps the tap animation for the Bluetooth
 * notice.
 */
using UnityEngine;

public class BattleTutorialController : DialogBase
{
    /// <summary>
    /// Stores in PlayerPrefs whether the tutorial has been shown; a missing key reads as 0, meaning
    /// not yet shown.
    /// </summary>
    private int tutorialFirst
    {
        set{PlayerPrefs.SetInt("BattleTutorialFist", value);}
        get{return PlayerPrefs.HasKey("BattleTutorialFist") ? PlayerPrefs.GetInt("BattleTutorialFist") : 0;}
    }

    //BG
    public GameObject dialogBG;

    //タップ
    public BattleTutorialTap tap;

    //タップ表示
    public GameObject tapAnimation;

    //ヘルプボタン
    public GameObject helpBtn;
    //閉じるボタン
    public GameObject closeBtn;

    //テキスト
    public UILabel label;

    //ヘルプフラグ
    public bool helpFlg = false;

    protected override void Start()
    {
        if(helpFlg || tutorialFirst <= 0) {
            this.gameObject.SetActive(true);
            // Only the automatic first showing is recorded, so opening from help never marks the
            // tutorial as seen.
            if (!helpFlg) {
                tutorialFirst = 1;
            }
        }else {
            this.gameObject.SetActive(false);
            return;
        }
        //表示
        tapAnimation.gameObject.SetActive(true);

        //アニメーション開始
        tapAnimation.transform.position = new Vector2(450, -250);

        //テキスト
        string txt = L10n.Get("みんなでランはAndroidどうしであそべるよ！\nあそぶときはかならず[ffff21]BluetoothをON[-]にしてね！");
        label.text = txt;

        //テキストを非表示に
        label.gameObject.SetActive(false);
    }

    protected override void Update()
    {
        // Polls the tap component each frame. Page 5 is the highest it can reach, and from then on
        // the notice text replaces the tap animation.
        int tutorialNo = tap.getTutorialNo();

        if (tutorialNo >= 5) {
            //表示
            tapAnimation.gameObject.SetActive(false);
            //テキストを非表示に
            label.gameObject.SetActive(true);
        }
    }

    public void pushHelpBtn(){
        AudioUtil.PlaySingleVoice("say_help");
        DialogController.Open(this.gameObject, "Option/Help", false);
    }

    public void pushCloseBtn(){
        AudioUtil.PlaySingleVoice("say_close");
        base.Close(this.gameObject);
    }

    private void changeDepth(GameObject obj, int depth){
        AudioPlayer.PlaySingleSE("Select");
        obj.GetComponent<UIPanel>().depth = depth;
    }
}
