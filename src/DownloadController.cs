/*
 * Runs the download as a per-frame state machine. Construct builds the queue and workers; Download
 * polls every worker each frame; Error opens a dialog after too many failures; Finish saves the
 * version dictionaries, frees caches and disables the component. Progress and IsFinishedDownload
 * let other code observe the run.
 */
using UnityEngine;

public class DownloadController : DownloadBase
{
	/// <summary>
	/// ダウンロードビュー用
	/// </summary>
	public GameObject downloadView = null; 

	public int frameRate = 60;

	/// <summary>
	/// 初期化完了フラグを取得します.
	/// </summary>
	/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
	public bool isInitialized {get; private set;}

	// ダウンロード用エラーを起こしたかどうか
	private bool isDownloadError = false;

	/// <summary>
	/// ダウンロードの終了フラグ
	/// </summary>
	private bool isFinished = false;

	enum State
	{
		Construct,
		Download,
		Error,
		Finish,
	}
	StateMachine<State> stateMachine = new StateMachine<State>();

	private void Awake()
	{
		stateMachine.Add(State.Construct, ConstructEnter, null, ConstructExit);
		stateMachine.Add(State.Download, null, DownloadUpdate, null);
		stateMachine.Add(State.Error, ErrorEnter, ErrorUpdate, null);
		stateMachine.Add(State.Finish, FinishEnter, null, null);
		stateMachine.SetState(State.Construct);
    }

	private void Update()
	{
		stateMachine.Update();
	}

	void ConstructEnter()
	{
		MakeLoader();
		stateMachine.SetState(State.Download);
	}
	void ConstructExit()
	{
		isInitialized = true;
	}

	void DownloadUpdate()
	{
		// Checked before polling, so no new item starts once failures exceed the limit (more than
		// 10 by default).
		if (Loader.errorCount > downloadErrorLimit) {
			stateMachine.SetState(State.Error);
			return;
		}
		bool loadStatus = false;
		foreach (var l in loaders) {
			loadStatus |= l.Execution();
		}
		// Any busy or newly started worker keeps this state. Finish runs only when every worker is
		// idle and the queue is empty.
		if (loadStatus) {
			return;
		}

		stateMachine.SetState(State.Finish);
    }

	void ErrorEnter()
	{
		// Clearing resets errorCount to zero, so the count is kept first for the dialog below.
		int failedCount = Loader.errorCount;
		Loader.Clear();

		isDownloadError = true;
		GameObject obj = DialogController.Open(downloadView, "Download/DownloadError", false);
		GameObject cont = obj.transform.FindChild (DialogBase.childName).gameObject;
		DownloadError view = cont.GetComponent<DownloadError> ();
		view.errorCount = failedCount;
		Util.ChangeLayersRecursively(obj.transform, "NGUIPanel");
	}
	void ErrorUpdate()
	{
		if (isDownloadError) {
			return;
		}

		stateMachine.SetState(State.Download);
	}

	void FinishEnter()
	{
		// The queue is cleared before saving, because the dictionaries already hold each item's
		// result.
		Loader.Clear();

		GamePlayerPrefs.SaveDict(GamePlayerPrefs.AssetBundleDownloadType1, dictDownloaded);
		GamePlayerPrefs.SaveDict(GamePlayerPrefs.AssetBundleDownloadTypeAudio, dictDownloadedAudio);

		CleanUp();
		isFinished = true;
		enabled = false;
	}

	/// <summary>
	/// ダウンロードが終了したかどうか
	/// </summary>
	/// <returns><c>true</c>, if finished download was ised, <c>false</c> otherwise.</returns>
	public bool IsFinishedDownload()
	{
		return isFinished;
	}

	public float Progress()
	{
		// The ratio counts items already dequeued, so items still downloading count as done. For
		// example, 10 queued with 4 left gives 0.6.
		var count = totalDwnloadCount - Loader.Count ();
		return (float)count / (float)totalDwnloadCount;
	}
}
