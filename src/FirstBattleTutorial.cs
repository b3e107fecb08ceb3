/*
 * Shows the battle tutorial dialog unless the saved "BattleTutorialFist" value is above zero.
 * isTutorial is true from Awake until the tutorial is skipped in Start or the dialog's close
 * callback runs. While atlases load, a touch blocker covers the screen. The dialog opens only
 * after that loading finishes.
 */
using UnityEngine;
using System.Collections;

public class FirstBattleTutorial : MonoBehaviour {

    private int tutorialFirst
    {
        get
        {
            return PlayerPrefs.HasKey("BattleTutorialFist") ? PlayerPrefs.GetInt("BattleTutorialFist") : 0;
        }
        set
        {
            PlayerPrefs.SetInt("BattleTutorialFist", value);
        }
    }
    public bool isTutorial { get; private set; }
    void Awake()
    {
        isTutorial = true;
    }
	private void Start () {
        // A missing key reads as 0, so the tutorial keeps running until a positive value has been
        // saved.
        if (this.tutorialFirst > 0)
        {
            this.isTutorial = false;
            return;
        }
        StartCoroutine("OpenDialogDelayed");
	}
    private IEnumerator OpenDialogDelayed()
    {
        GameObject touchBlocker = DialogController.MakeParent(this.gameObject);

        var wait = new WaitForSeconds(0.25f);
        
        // Polls every 0.25 s; because this is a do-while, it always waits at least once, even if
        // AtlasLoaderBase already reports loading finished.
        do
        {
            yield return wait;
        } while (!AtlasLoaderBase.isFinishLoad);
        
        Destroy(touchBlocker);

        GameObject dialog = DialogController.Open(this.gameObject, "Session/Tutorial", false);
        // The tutorial controller sits on the dialog's child named DialogBase.childName; its
        // closeDialog callback is what clears isTutorial.
        dialog.transform.FindChild(DialogBase.childName).GetComponent<BattleTutorialController>().closeDialog = FuncEndTutotial;

        yield break;
    }
    private void FuncEndTutotial()
    {
        this.isTutorial = false;
        return;
    }
    
}
