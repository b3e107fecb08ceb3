/*
 * Handles the Android back key in the menu scene. Update checks conditions in priority order:
 * requests, error popups, the quit dialog, ads, dialogs that block the key, other dialogs, modal
 * dialogs and the right menu panel. It acts on the first match and starts a short cooldown. Only
 * when none match does it open a quit confirmation. Its PostClose callback clears the dialog
 * reference and the ad-error flag, then restarts the cooldown. isWaitQuit is shared by Update, the
 * cooldown coroutine and PostClose.
 */
using Kuchen;
using UnityEngine;

/// <summary>
/// Menuシーンでの戻る
/// </summary>
public class MenuSceneQuit : MonoBehaviour
{
    public bool quitStop;

    private GameObject quitDialog;
    private GameObject interstitialBackground;
    private MenuController menuController;
    private bool execException;
    private bool isWaitQuit;

    private void Awake()
    {
        // Unity calls Start only on enabled components, so off Android Start never runs and
        // menuController is never looked up.
        enabled = Application.platform == RuntimePlatform.Android;
    }

    private void Start()
    {
        // quitStop then disables the component even on Android.
        enabled = !quitStop;

        GameObject node = GameObject.Find("MenuController");
        if (node != null)
        {
            menuController = node.GetComponent<MenuController>();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // isWaitQuit holds during each 0.5 s cooldown, and from opening the quit dialog until
            // PostClose's cooldown ends, so presses in those windows are ignored.
            if (isWaitQuit)
            {
                return;
            }

            // ロードに関しては以下全てをスルー
            if (SceneLoader.isLoading)
            {
                return;
            }

            // 通信中
            if (IsRequest())
            {
                StartCoroutine("WaitQuitReset");
                return;
            }

            // エラー表示されていたらエラーの方から消してもらう
            if (IsOpenDialogError())
            {
                StartCoroutine("WaitQuitReset");
                return;
            }

            // ダイアログが出ているなら何もすることなし
            if (IsOpenDialogQuit())
            {
                StartCoroutine("WaitQuitReset");
                return;
            }

            // 広告が表示されているなら広告閉じて終了
            if(execException == false)
            {
                // After IsOpenAd or CloseAd throws once, execException skips the ad check on later
                // presses until PostClose clears it.
                try
                {
                    if(IsOpenAd())
                    {
                        CloseAd();
                        StartCoroutine("WaitQuitReset");
                        return;
                    }
                }
                catch
                {
                    execException = true;
                    StartCoroutine("WaitQuitReset");
                    return;
                }
            }

            // バックキーを無効化したダイアログが表示されているなら何もしない
            if (IsInValidEscapeKeyDialog())
            {
                StartCoroutine("WaitQuitReset");
                return;
            }

            // ダイアログっぽいのが出ていたら閉じるだけ
            if (IsOpenDialogAny())
            {
                CloseDialogAll();
                StartCoroutine("WaitQuitReset");
                return;
            }

            if (IsOpenDialogModalController())
            {
                CloseDialogAllModalController();
                StartCoroutine("WaitQuitReset");
                return;
            }

            // 右側メニューが出ているなら閉じるだけ
            if (IsMenuPanalRight())
            {
                MoveMenuPanalLeft();
                StartCoroutine("WaitQuitReset");
                return;
            }

            // 確認表示する
            OpenDialogQuit();
            isWaitQuit = true;
        }
    }

    /// <summary>
    /// 下の要素が押下されないように待つ
    /// </summary>
    private System.Collections.IEnumerator WaitQuitReset()
    {
        // Starting this again while one runs adds a second timer, and whichever ends first clears
        // the flag.
        isWaitQuit = true;

        yield return new WaitForSeconds(0.5f);

        isWaitQuit = false;
    }

    /// <summary>
    /// 通信中は戻れないように
    /// </summary>
    private bool IsRequest()
    {
        // GameObject.Find sees only active objects, so an inactive RequestController does not
        // block.
        GameObject node = GameObject.Find("RequestController");
        if (node != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ダイアログ表示されているかどうか
    /// </summary>
    private bool IsOpenDialogQuit()
    {
        if (quitDialog != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// エラー表示はダイアログより先に閉じる
    /// </summary>
    private bool IsOpenDialogError()
    {
        // GetComponentsInChildren includes this object and, by default, only active children.
        ErrorBase[] errorBase = transform.GetComponentsInChildren<ErrorBase>();
        return errorBase.Length > 0;
    }

    /// <summary>
    /// 広告が表示されているかどうか
    /// </summary>
    private bool IsOpenAd()
    {
        return AdInterstitialManager.IsAdOpend();
    }

    /// <summary>
    /// 広告を閉じるだけ
    /// </summary>
    private void CloseAd()
    {
        AdInterstitialManager.CloseAll(AdInterstitialManager.Zone.Menu);
    }

    /// <summary>
    /// バックキーが無効化状態かどうか
    /// </summary>
    private bool IsInValidEscapeKeyDialog()
    {
        DialogBase[] dialogBases = transform.GetComponentsInChildren<DialogBase>();
        if (dialogBases.Length > 0)
        {
            foreach (DialogBase dialogBase in dialogBases)
            {
                // True as soon as any one active dialog under this object refuses the back key.
                if (dialogBase.IsInvalidEscapeKey())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// ダイアログが表示されているかどうか
    /// </summary>
    private bool IsOpenDialogAny()
    {
        DialogBase[] dialogBases = transform.GetComponentsInChildren<DialogBase>();
        return dialogBases.Length > 0;
    }

    /// <summary>
    /// ダイアログを閉じるだけ
    /// </summary>
    private void CloseDialogAll()
    {
        DialogBase[] dialogBases = transform.GetComponentsInChildren<DialogBase>();
        if (dialogBases.Length > 0)
        {
            foreach(DialogBase dialogBase in dialogBases)
            {
                try
                {
                    // Exceptions from one dialog are swallowed so the remaining dialogs still
                    // close.
                    dialogBase.CloseAllWindow();
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// ライブラリのダイアログが表示されているかどうか
    /// </summary>
    private bool IsOpenDialogModalController()
    {
        return Modal.ModalController.isRunning;
    }

    /// <summary>
    /// ライブラリのダイアログを閉じるだけ
    /// </summary>
    private void CloseDialogAllModalController()
    {
        this.Publish("Modal.CloseAll");
    }

    /// <summary>
    /// 右側のメニューが表示されているかどうか
    /// </summary>
    private bool IsMenuPanalRight()
    {
        // MoveMenuPanalLeft calls menuController without a check; it runs only after this returns
        // true, which needs a non-null controller.
        if (menuController != null && menuController.menuPanelRight)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 右側メニューから左側メニューへ移動
    /// </summary>
    private void MoveMenuPanalLeft()
    {
        menuController.OnClickToBack();
    }

    /// <summary>
    /// ゲームを終了するかどうかのダイアログを表示
    /// </summary>
    private void OpenDialogQuit()
    {
        quitDialog = DialogController.Open(gameObject, "Quit", false);
        Quit quit = quitDialog.transform.FindChild(DialogBase.childName).GetComponent<Quit>();
        // The Quit component receives PostClose as its close callback, which ends the wait set in
        // Update.
        quit.postClose = PostClose;
    }

    /// <summary>
    /// ダイアログを閉じた後、次の閉じるイベントを実行可能とする
    /// </summary>
    public void PostClose()
    {
        execException = false;
        // Clearing quitDialog lets IsOpenDialogQuit report false again; the cooldown re-enables
        // presses after 0.5 s.
        quitDialog = null;
        StartCoroutine("WaitQuitReset");
    }
}
