/*
 * Time-out notice that fills two localized labels. Its OK button resets mission data, plays a
 * select sound, destroys the SessionController object and reloads the Session scene.
 */
using UnityEngine;

public class TimeOut : MonoBehaviour
{
    private GameObject buttonOk;

    private void Awake()
    {
        var label1 = this.transform.FindChild("Label1").GetComponent<UILabel>();
        var label2 = this.transform.FindChild("Label2").GetComponent<UILabel>();

        label1.text = L10n.Get("せいげん時間内にしょうぶけっかが\n出ませんでした。");
        label2.text = L10n.Get("みんなでランのトップへもどります");
    }

	// Use this for initialization
	void Start () 
    {
    	if (this.buttonOk == null)
        {
            this.buttonOk = this.gameObject.transform.FindChild("ButtonOK").gameObject;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The click handler is reassigned every frame, which relies on Start having found ButtonOK
        // before the first Update.
        UIEventListener.Get(this.buttonOk).onClick = this.phshOkButton;
	}

    public void phshOkButton(GameObject go)
    {
        PlayersManager playersManager = PlayersManager.instance;
        playersManager.missionDataReset();
        AudioPlayer.PlaySingleSE("Select");
        Destroy(GameObject.Find("SessionController"));
        SceneLoader.LoadLevel("Session", false);
    }
}
