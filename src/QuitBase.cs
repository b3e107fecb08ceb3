/*
 * Shared Android back-key flow for scene quit handlers. Update reacts to Escape release and asks
 * the subclass's CheckQuit, then either runs QuitFinal or starts a 0.5 s cooldown. The execQuit
 * latch blocks repeats, and after QuitFinal it stays set unless a subclass starts UpdateExecQuit.
 */
using System.Collections;
using UnityEngine;

public abstract class QuitBase : MonoBehaviour 
{
    private bool enableQuit;
    private bool execQuit;

    /// <summary>
    /// 抜けていいかどうかのチェック
    /// </summary>
    protected abstract bool CheckQuit();
    /// <summary>
    /// 戻る処理
    /// </summary>
    protected abstract void QuitFinal();

    private void Awake()
    {
        enableQuit = Application.platform == RuntimePlatform.Android;
    }

    private void Start()
    {
        // Start follows Awake, so off Android Update is disabled before the first frame.
        if (!enableQuit)
        {
            enabled = false;
        }
    }

	private void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (execQuit)
            {
                return;
            }

            execQuit = true;
            if (CheckQuit())
            {
                QuitFinal();
            }        
            else
            {
                StartCoroutine("UpdateExecQuit");
            }
        }
	}

    protected IEnumerator UpdateExecQuit()
    {
        yield return new WaitForSeconds(0.5f);
        execQuit = false;
    }

    /// <summary>
    /// The Check helpers return true when quitting may proceed.
    /// </summary>
    protected bool CheckRequest()
    {
        GameObject node = GameObject.Find("RequestController");
        if (node != null)
        {
            return false;
        }
        return true;
    }

    protected bool CheckDialog()
    {
        DialogBase[] dialogBases = transform.GetComponentsInChildren<DialogBase>();
        if (dialogBases.Length > 0)
        {
            // Dialogs are closed and this press is consumed, so quitting takes a later press.
            CloseDialog(dialogBases);
            return false;
        }
        return true;
    }

    protected bool IsSceneLoad()
    {
        return SceneLoader.isLoading;
    }

    protected virtual void CloseDialog(DialogBase[] dialogBases)
    {
        foreach (DialogBase dialogBase in dialogBases)
        {
            try
            {
                dialogBase.CloseAllWindow();
            }
            catch
            {
            }
        }
    }
}
