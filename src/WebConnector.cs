/*
 * Sends one GET or POST with Unity's WWW and exposes the outcome through finished, error and
 * result. Each request uses a new GameObject made by CreateInstance. The caller polls finished,
 * which is set only after error and result are filled in. A response that does not arrive within
 * the time limit is recorded as an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

////////////////////////////////////////
// ウェブコネクターです
////////////////////////////////////////
public class WebConnector : MonoBehaviour
{
	/// <summary>
	/// Measured in real time, so a changed Time.timeScale or a paused game does not stretch the
	/// limit.
	/// </summary>
	private float timeoutSecond = 60.0f;		//失敗させるまでの待ち時間

	////////////////////////////////////////
	// インスタンス
	////////////////////////////////////////
	public bool finished {get; private set;}		// 通信終了の旗
	public bool error {get; private set;}			// エラー状態
	public string result {get; private set;}		// 通信結果

	////////////////////////////////////////
	// インスタンス作成
	// GameObject＆コンポーネント付き
	////////////////////////////////////////
	public static WebConnector CreateInstance()
	{
		var ob = new GameObject("WebConnector");
		return ob.AddComponent<WebConnector>();
	}

	////////////////////////////////////////
	// GETメソッドで通信
	////////////////////////////////////////
	public void GET(string url)
	{
		finished = false;		// 終了フラグ
		error = false;		// エラー状態
		result = null;		// 通信結果
		StartCoroutine(Connect(url));
	}

	public void POST(string url, Dictionary<string, string> form)
	{
		// State is reset before the coroutine starts, so a poller never sees results from an
		// earlier call.
		finished = false;		// 終了フラグ
		error = false;		// エラー状態
		result = null;		// 通信結果
		StartCoroutine(Connect(url, form));
	}

	////////////////////////////////////////
	// 通信本体
	////////////////////////////////////////
	private IEnumerator Connect(string url)
	{
		yield return Connect(url, null);
	}

	private IEnumerator Connect(string url, Dictionary<string, string> form)
	{
		//終了時に自動発火
		using (new ObjectDisposer(this.gameObject)) {
			//使い切り
			using (WWW www = CreateConnect(url, form)) {
				//通信与タイマーチェック
				yield return StartCoroutine(ResponceCheckForTimeOutWWW(www));
				// isDone false means the watcher stopped at the time limit rather than at
				// completion.
				if (www.isDone) {
					error = www.error != null;
					result = error ? www.error : www.text;
				} else {
					// 通信中に応答がない
					error = true;
					result = "Connection TimeOut";
				}
				// 終了時フラグ
				finished = true;
				// finished is set just before this line, after error and result, so a poller never
				// reads a half-filled outcome.
				yield break;
			}
		}
	}

	//通信監視コルーチン
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www)
	{
		// The deadline is fixed once; the loop below checks both conditions once per frame.
		float timelimit = Time.realtimeSinceStartup + this.timeoutSecond;
		while (!www.isDone && timelimit > Time.realtimeSinceStartup) { //タイムリミットを超えるか通信が終わったら、ループを抜けます 
			yield return null;           //毎フレームのループ 
		}
		yield break;
	}

	////////////////////////////////////////
	// 送信をします
	// 戻り値 WWW
	////////////////////////////////////////
	private WWW CreateConnect(string url, Dictionary<string, string> form)
	{
		return (form == null) ? ConnectGET(url) : ConnectPOST(url, form);
	}
	
	private WWW ConnectGET(string url)
	{
		return new WWW(url);
	}

	private WWW ConnectPOST(string url, Dictionary<string, string> form)
	{
		WWWForm wwwForm = new WWWForm();		// WWW用のフォームを作る
		// Each dictionary entry becomes one text form field, so the server gets data0, data1 and
		// data2 as a standard form post.
		foreach (var param in form) {
			wwwForm.AddField(param.Key, param.Value);
		}
		return new WWW(url, wwwForm);
	}
}
