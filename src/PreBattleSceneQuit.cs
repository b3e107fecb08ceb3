/*
 * Back-key rules for the pre-battle scene: leaving needs no request, no open dialog, no round in
 * progress and no scene load. It then ends the session, destroys its object and loads the Session
 * scene.
 */
using UnityEngine;

public class PreBattleSceneQuit : QuitBase
{
    /// <summary>
    /// CheckDialog closes open dialogs as a side effect, so it runs only after the request check
    /// passes.
    /// </summary>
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

        // ターンの途中で抜けようとしていないか
        if (!CheckSession())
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

    private bool CheckSession()
    {
        GameObject node = GameObject.Find("SessionController");
        if (node != null)
        {
            SessionController sessionController = node.GetComponent<SessionController>();
            if (sessionController != null)
            {
                // A missing controller or component counts as allowed; only status InRound blocks.
                return sessionController.status != SessionStatus.InRound;
            }
        }
        return true;
    }

    protected override void QuitFinal()
    {
        GameObject node = GameObject.Find("SessionController");
        if (node != null)
        {
            SessionController sessionController = node.GetComponent<SessionController>();
            if (sessionController != null)
            {
                sessionController.EndSession();
            }
            // Destroyed even when no SessionController component was found on it.
            Object.Destroy(node);
        }

        AudioPlayer.PlaySingleSE("Select");
        SceneLoader.LoadLevel("Session", false);
    }
}
