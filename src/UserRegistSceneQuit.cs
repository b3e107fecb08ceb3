/*
 * Back-key rules for user registration: once the request, dialog and scene-load checks pass, a
 * Quit confirmation dialog opens.
 */
using UnityEngine;

public class UserRegistSceneQuit : QuitBase 
{
    protected override bool CheckQuit()
    {
        // 通信中
        if (!CheckRequest())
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
        GameObject todialog = DialogController.Open(gameObject, "Quit", false);
        Quit quit = todialog.transform.FindChild(DialogBase.childName).GetComponent<Quit>();
        quit.postClose = PostClose;
    }

    private void PostClose()
    {
        // Restarting the cooldown here is what releases execQuit after the dialog closes; until
        // then Escape is ignored.
        StartCoroutine("UpdateExecQuit");
    }
}
