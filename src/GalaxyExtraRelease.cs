/*
 * Popup that offers the extra stage. Its close button plays a close voice and shuts the popup. Its
 * extra button opens the "EventUfo/UfoReward" dialog, fills it from galaxyData and makes closing
 * that dialog also close this popup.
 */
using UnityEngine;

public class GalaxyExtraRelease : DialogBase
{
    public GameObject parentObj;
    public GalaxyData galaxyData;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        var closeBtn    = transform.FindChild("BG/ButtonClose").gameObject;
        var extraBtn    = transform.FindChild("BG/ButtonExtra").gameObject;

        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
        UIEventListener.Get(extraBtn).onClick = OnClickExtra;
    }

    /// <summary>
    /// Ons the click closeBtn.
    /// </summary>
    public void OnClickCloseBtn(GameObject go)
    {
        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        Close(gameObject);
    }

    public void OnClickExtra(GameObject go)
    {
        var extendDialog        = DialogController.Open(gameObject,"EventUfo/UfoReward",true);
        var rewardDialog        = extendDialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyReward>();
        // galaxyData must be assigned before the button is clicked, because the reward dialog is
        // filled from it.
        rewardDialog.InitializeExtraOpen(galaxyData);
        // Chaining the close means that dismissing the reward dialog also removes this popup.
        rewardDialog.closeDialog       = OnCloseDialog;
        rewardDialog.ShowSelf();
    }

    private void OnCloseDialog()
    {
        Close(gameObject);
    }
}
