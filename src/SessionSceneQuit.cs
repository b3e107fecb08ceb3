/*
 * Back-key rules for the session scene: quitting needs no request, no active battle tutorial, no
 * open dialog and no scene load. It quits through SessionSceneController's back button when that
 * object exists, and otherwise loads Menu.
 */
using UnityEngine;

public class SessionSceneQuit : QuitBase
{
    protected override bool CheckQuit()
    {
        // 通信中
        if (!CheckRequest())
        {
            return false;
        }

        // チュートリアル中以外
        if (!CheckTutorial())
        {
            return false;
        }

        // ダイアログ表示中
        if (!CheckDialog())
        {
            return false;
        }

        // シーン遷移中
        if (IsSceneLoad())
        {
            return false;
        }

        return true;
    }

    protected override void QuitFinal()
    {
        GameObject node = GameObject.Find("SessionSceneController");
        if (node != null)
        {
            SessionSceneController sessionSceneController = node.GetComponent<SessionSceneController>();
            sessionSceneController.pushBackBtn();
        }
        else
        {
            SceneLoader.LoadLevel("Menu", false);
        }
    }

    /// <summary>
    /// After the base closes the dialogs, it also calls switchTouchBtn(false) on the scene
    /// controller when that object exists.
    /// </summary>
    protected override void CloseDialog(DialogBase[] dialogBases)
    {
        base.CloseDialog(dialogBases);
        GameObject node = GameObject.Find("SessionSceneController");
        if (node != null)
        {
            SessionSceneController sessionSceneController = node.GetComponent<SessionSceneController>();
            sessionSceneController.switchTouchBtn(false);
        }
    }

    /// <summary>
    /// バトルチュートリアル中は終了できない
    /// </summary>
    private bool CheckTutorial()
    {
        // Blocks only when the tutorial controller found has its own object active.
        BattleTutorialController controller = transform.GetComponentInChildren<BattleTutorialController>();
        if (controller != null && controller.gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }
}
