/*
 * Help dialog that fetches the UFO point values from the server and shows them in four labels.
 * Start sets the busy flag and starts the request coroutine. The close button does nothing while
 * that flag is set, and the coroutine clears it once the labels are filled. A failed request sends
 * the player back to the Title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GalaxyHowToUfoPoint : DialogBase
{
    private bool isRequest;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        var closeBtn    = transform.FindChild("BG/ButtonClose").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;

        UILabel text    = transform.FindChild("BG/InnerResult/Label").GetComponent<UILabel>();
        text.text       = L10n.Get("ファイヤーモードに突入するとUFOが出現！\nぶつかってUFOをげきたいしよう！\nレアなUFOが出やすいチャンスタイムもあるよ！");
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Set before the coroutine starts, so a close tap during the request is ignored.
        isRequest = true;
        StartCoroutine( "SetUfoPt" );
    }

    /// <summary>
    /// Ons the click closeBtn.
    /// </summary>
    private void OnClickCloseBtn(GameObject go)
    {
        if (isRequest) return;

        AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
        Close(gameObject);
    }

    /// <summary>
    /// UFOのポイントを設定する.
    /// </summary>
    private IEnumerator SetUfoPt()
    {
        var req             =  RequestController.Create(Api.RequestApi.GalaxyUfoPoints);
        req.errorDialogParent  =  gameObject;
        yield return StartCoroutine(req.SendRequest());
        // On an error the flag stays set and the labels stay unfilled, since the scene is
        // replaced.
        if (req.error) { SceneLoader.LoadLevel("Title", false); yield break; }

        var ufoPoints       = (Dictionary<string, object>) req.apiResult["ufo_points"];
        var ufo1Num         = transform.FindChild("BG/InnerResult/Ufo1/NumBg/Num").GetComponent<UILabel>();
        var ufo2Num         = transform.FindChild("BG/InnerResult/Ufo2/NumBg/Num").GetComponent<UILabel>();
        var ufo3Num         = transform.FindChild("BG/InnerResult/Ufo3/NumBg/Num").GetComponent<UILabel>();
        var ufo4Num         = transform.FindChild("BG/InnerResult/Ufo4/NumBg/Num").GetComponent<UILabel>();
        // The "#,0" format adds thousands separators, so 12345 is shown as "12,345pt". Keys "1" to
        // "4" must be present in "ufo_points".
        ufo1Num.text        = string.Format("{0:#,0}pt", ufoPoints["1"].ToInt());
        ufo2Num.text        = string.Format("{0:#,0}pt", ufoPoints["2"].ToInt());
        ufo3Num.text        = string.Format("{0:#,0}pt", ufoPoints["3"].ToInt());
        ufo4Num.text        = string.Format("{0:#,0}pt", ufoPoints["4"].ToInt());

        isRequest       = false;
        yield break;
    }
}
