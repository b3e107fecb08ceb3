/*
 * Runs one encrypted API round trip per GameObject. Create builds the controller and its Api
 * object, and the caller then runs SendRequest as a coroutine. SendRequest repeats TryRequest
 * until it yields true. TryRequest calls Request, which POSTs through WebConnector and decodes the
 * reply. When the call fails it may open an error dialog and wait for a button. Every request body
 * and reply travels as data0 (the compression flag), data1 (the IV) and data2 (base64 ciphertext).
 * The static aliveApiRequest flag, shared by all instances, makes a second request fail while
 * another is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Conversion;

public class RequestController : MonoBehaviour
{
	/// <summary>
	/// Set when the whole retry loop is over, either by SendRequest or when no dialog can be shown;
	/// a true value also stops TryRequest from retrying.
	/// </summary>
	public bool finished;
	public GameObject errorDialogParent;

	public RequestError.Type errorType;		// エラータイプ
	public Api.FailedCode apiFailedCode;	// API失敗コード	
	public string errorCode;				// エラーコード   ＊HTTPエラー以外の場合はerrorCodeと同一です

	private Api.ApiBase api;
	private string sendUrl;
	private Dictionary<string, string> sendParams;

	/// <summary>
	/// Set only by the dialog's retry button; TryRequest reads it and clears it before the next
	/// attempt.
	/// </summary>
	private bool retryFlg;
	private int retryCount;
	private bool enableDialog;
	/// <summary>
	/// Threshold in bytes of UTF-8 JSON; a body at or above it is gzipped before encryption.
	/// </summary>
	private const int CompressionBaseSize = 512;

	public Dictionary<string, object> apiResult = new Dictionary<string, object>();
	public bool openErrorDialogHttp = true;
	public bool openErrorDialogApi = true;

	////////////////////////////////////////
	// インスタンス
	////////////////////////////////////////
	public bool error {get; private set;}			// エラー状態
	public string result {get; private set;}		// 通信結果
	////////////////////////////////////////

	////////////////////////////////////////
	// GameObject作成: プライベート
	////////////////////////////////////////
	private static RequestController MakeRequestController()
	{
		var ob = new GameObject("RequestController");
		return ob.AddComponent<RequestController>();
	}

	////////////////////////////////////////
	// requestオブジェクトを作る
	////////////////////////////////////////
	public static RequestController Create(Api.RequestApi apiKey)
	{

		// インスタンスを返す
		var requestController = MakeRequestController();
		// SendUrl and SendParams are read from this object later, in SetRequestParameter, so
		// parameters set through Create's data overloads are included.
		Api.ApiBase api = Api.Factory(apiKey);
		requestController.api = api;
		// SendRequestは呼び出し元で実行して下さい。

		return requestController;
	}

	////////////////////////////////////////
	// requestオブジェクトを作る
	// params: AddHash reference.
	////////////////////////////////////////
	public static RequestController Create(Api.RequestApi apiKey, Dictionary<string, string> data)
	{
		
		var requestController = Create(apiKey);
		if(data != null) {
			requestController.api.SetHash(data);
		}
		return requestController;
	}

	public static RequestController Create(Api.RequestApi apiKey, Dictionary<string, object> data)
	{
		var requestController = Create(apiKey);
		if(data != null) {
			requestController.api.SetHash(data);
		}
		return requestController;
	}

	////////////////////////////////////////
	// requestオブジェクトを作らずにリクエスト送信のみ
	// params: AddHash reference.
	////////////////////////////////////////
	public static void SendOnly(Api.RequestApi apiKey, Dictionary<string, string> data)
	{
		// Fire-and-forget: no controller is made, so the reply, errors and the aliveApiRequest
		// guard are all ignored.
		Api.ApiBase api = Api.Factory(apiKey);
		if(data != null) {
			api.SetHash(data);
		}

		WebConnector webConnector = WebConnector.CreateInstance();
		webConnector.POST(api.SendUrl(), MakeSendParam(api.SendParams()));
	}

	public static void SendOnly(Api.RequestApi apiKey, Dictionary<string, object> data)
	{
		Api.ApiBase api = Api.Factory(apiKey);
		if(data != null) {
			api.SetHash(data);
		}

		WebConnector webConnector = WebConnector.CreateInstance();
		webConnector.POST(api.SendUrl(), MakeSendParam(api.SendParams()));
	}

	void Awake()
	{
		// The controller starts in an error state, so a controller whose request never completes
		// reports an error.
		this.error = true;		// デフォルトでエラーです
		this.result = null;
		finished = false;

	}

	void OnDestroy()
	{
		// Drops references on destroy so the dictionaries and result text are not kept alive
		// through this component.
		if(sendParams != null) {
			sendParams.Clear();
		}

		this.errorDialogParent = null;

		this.sendParams = null;
		this.apiResult = null;
		this.result = null;
		this.errorCode = null;
		this.sendUrl = null;
	}

	private void SetRequestParameter() {
		// Called on every attempt, so a retry rebuilds the envelope from the api's current
		// parameters.
		this.sendUrl = api.SendUrl();
		this.sendParams = MakeSendParam(api.SendParams());	// Sendパラメータにキー追加
	}

	////////////////////////////////////////
	// 通信を行います
	////////////////////////////////////////
	private IEnumerator TryRequest()
	{
		//----- 通信中の多重リクエスト -----
		if(aliveApiRequest) {
			// Overlapping request: marked as Exit with code "501", and no HTTP call is made for
			// this attempt.
			this.error = true;		// エラー状態にする
			errorType = RequestError.Type.Exit;
			this.errorCode = "501";
		}
		else {
			// Raised before the request and lowered on retry, on completion, and by the finish and
			// data-error handlers.
			aliveApiRequest = true;
			StartIndicator();
			yield return StartCoroutine(Request());		// リクエストを行います。（HTTP通信のエラー設定あり)
			StopIndicator();
		}

		//----- 正常終了 -----
		if (!this.error) {
			// This true is the last value yielded, so SendRequest sees success and stops looping.
			yield return true;
			yield break;
		}

		//----- 通信不備時　TimeOutダイアログ to タイトル遷移など -----
		if (this.NeedErrorDialog()) {	// 通信エラー ダイアログを出す時
			// The call raises enableDialog only when it actually opens a dialog, so the wait below
			// ends at once when none was opened.
			this.OpenErrorDailog();

			// クリック直後はまだ飛んで欲しくないので、少しだけ待機
			yield return new WaitForSeconds(0.5f);

			// クリック待ち
			while (enableDialog == true) {
				yield return null;
			}
		}

		//----- リトライしない場合は継続 -----
		bool retry = this.finished == false && this.retryFlg == true;
		if (retry) {
			yield return new WaitForSeconds(0.5f);
			this.retryCount++;
			this.retryFlg = false;
			// Lowered here so the next TryRequest passes the overlap guard instead of failing with
			// "501".
			aliveApiRequest = false;
		}

		// The last yield is a bool that SendRequest reads through agent.Current: false starts
		// another attempt, true ends the loop.
		yield return !retry;
	}

	////////////////////////////////////////
	// リクエストを送信します
	////////////////////////////////////////
	public IEnumerator SendRequest()
	{
		//戻り時に自分を破棄
		using (new ObjectDisposer(this.gameObject)) {
			var agent = null as IEnumerator;
			do {
				agent = null;
				agent = TryRequest();
				// Runs TryRequest by hand instead of through StartCoroutine, so its final yielded
				// value can be read afterwards. Every inner yield is passed on to Unity.
				while (agent.MoveNext()) {
					yield return agent.Current;
				}
			} while (!(bool)agent.Current);
			agent = null;

			//終了したのでリクエスト送信中のステータスを解除
			aliveApiRequest = false;

			// Set after the loop, so callers polling finished see error and result already filled
			// in.
			finished = true;
		}
	}

	////////////////////////////////////////
	// エラー時にダイアログを出す必要があるか？
	////////////////////////////////////////
	private bool NeedErrorDialog() {
		if(errorType == RequestError.Type.ApiFailed) {
			// errorCode holds the server's failed value as text here, so it parses to an int. The
			// listed codes always show a dialog; other codes follow openErrorDialogApi.
			switch((Api.FailedCode)int.Parse(errorCode)) {
			case Api.FailedCode.AppVersionUp:
			case Api.FailedCode.MasterVersionUp:
			case Api.FailedCode.ServerMaintenacne:
			case Api.FailedCode.ApiDataMigrationError:
			case Api.FailedCode.AccountBanned:
				return true;
			default:
				return openErrorDialogApi;
			}
		}
		// Timeouts, bad replies and overlapping requests all follow the HTTP switch.
		return openErrorDialogHttp;
	}

	////////////////////////////////////////
	// リクエストを送信します
	////////////////////////////////////////
	private IEnumerator Request()
	{
		WebConnector connector = WebConnector.CreateInstance();
		SetRequestParameter();
		// Fresh connector per attempt; the loop below polls its finished flag once per frame.
		connector.POST(sendUrl, sendParams);

		// リクエストが終了するまで待つ
		while (connector.finished == false) {
			yield return null;
		}

		// Transport failure or the 60-second timeout inside WebConnector; the error text is kept
		// in result.
		if (connector.error == true) {
			//
			// 【HTTPエラー】
			//
			result = connector.result;
			error = true;
			errorType = RequestError.Type.TimeOut;
			errorCode = "500";
			yield break;
		}

		//
		// 【API　正常通信】
		// （※APIエラーあり）
		//

		result = connector.result;
		// Any failure while decoding becomes null: bad JSON, missing data keys, bad base64,
		// decryption, gunzip, or a reply that is not a JSON object.
		try {
			apiResult = ResultParam(connector.result);
		} catch (System.Exception) {
			apiResult = null;
		}
		// A body that does not decode is handled as an HTTP error.
		if (apiResult == null) {
			error = true;
			errorType = RequestError.Type.TimeOut;
			errorCode = "500";
			yield break;
		}

		//
		// APIエラーチェック
		//
		var code = (Api.FailedCode)((int)long.Parse(apiResult["failed"].ToString()));
		// "failed" is parsed as a long and then cast to int, and 0 means success. Example: "0"
		// gives error false, while "10" sets ApiFailed with errorCode "10".
		if (code != 0) {
			// APIエラー
		} else {
			error = false;		// 正常通信完了です
			yield break;
		}


		error = true;		// エラー状態
		errorType = RequestError.Type.ApiFailed;
		apiFailedCode = code;
		errorCode = apiResult["failed"].ToString();
		yield break;
	}

	////////////////////////////////////////
	// 通信パラメータ作成
	// サーバー送信用のパラメータを作ります。
	////////////////////////////////////////
	private static Dictionary<string, string> MakeSendParam(object postData)
	{
		// Key and IV come from config. The IV also travels in clear text as data1 so the server
		// can decrypt.
		string aesKey = Config.Get("AES","Key");
		string iv = Config.Get("AES","Iv");

		Dictionary<string, string> json = new Dictionary<string, string>();

		string postJson = Json.Encode(postData);
		byte[] jsonBytes = Encoding.UTF8.GetBytes(postJson);

		// 一定サイズを超えた場合は圧縮処理
		if(jsonBytes.Length >= CompressionBaseSize) {
			// Example: a 600-byte JSON body gets data0 "2" and is gzipped before encryption; a
			// 100-byte body gets "1".
			json["data0"] = "2";			// 圧縮
			json["data1"] = iv;
			json["data2"] = Encode(aesKey,iv,jsonBytes,true);
		}
		else {
			json["data0"] = "1";			// 内容
			json["data1"] = iv;
			json["data2"] = Encode(aesKey,iv,jsonBytes,false);
		}

		return json;
	}

	////////////////////////////////////////
	// 通信結果（JSON）をパースして
	// キーと値を使えるようにします。
	////////////////////////////////////////
	private static Dictionary<string, object> ResultParam(string resultText)
	{
		// JSON結果をデコード
		Dictionary<string, object> result = (Dictionary<string, object>)Json.Decode(resultText);

		//コンフィグから
		string aesKey = Config.Get("AES","Key");

		// 条件作成
		bool compressed = result["data0"].ToString() == "2";
		// The reply carries its own IV in data1; only the key comes from config.
		string iv = result["data1"].ToString();
		string encyptionData = result["data2"].ToString();	// 暗号化データ

		// 暗号化データと条件からresultを作成
		return Decode(aesKey,iv,encyptionData,compressed);
	}

	////////////////////////////////////////
	// プライベート 暗号化・圧縮
	////////////////////////////////////////
	private static string Encode(string key, string iv, byte[] jsonBytes, bool compressed)
	{
		// Gzip圧縮を適用
		byte[] buffer = compressed ? CompressionGZ.Encode(jsonBytes) : jsonBytes; 
		// Compression comes before encryption, because ciphertext does not compress.
		byte[] encBuffer = CryptAES.EncryptRJ256(key,iv,buffer);
		return System.Convert.ToBase64String(encBuffer);
	}

	////////////////////////////////////////
	// プライベート 復号化・解凍
	////////////////////////////////////////
	private static Dictionary<string, object> Decode(string key, string iv, string data, bool compressed)
	{
		
		if (compressed) {
		}
		
		// Decoding runs the steps of Encode in reverse: base64, decryption, optional gunzip,
		// UTF-8, then JSON.
		byte[] baseBuffer = System.Convert.FromBase64String(data);
		byte[] rsBuffer = CryptAES.DecryptRJ256(key , iv ,baseBuffer);
		
		// Gzipを解凍
		byte[] buffer = compressed ? CompressionGZ.Decode(rsBuffer) : rsBuffer;
		
		// A reply that is not a JSON object makes the cast throw, and Request turns that into a
		// "500" error.
		string text = Encoding.UTF8.GetString(buffer);
		return (Dictionary<string, object>)Json.Decode(text);
	}

	////////////////////////////////////////
	// エラーダイアログを表示
	////////////////////////////////////////
	public void OpenErrorDailog()
	{
		//------------------
		// ダイアログが表示できない
		//------------------
		if(this.error == false || this.errorDialogParent == null) {		// エラー表示したくない
			// With no dialog, API code 10 still sends the player to the title screen. Any other
			// error ends the loop with error still set.
			if (errorType == RequestError.Type.ApiFailed && int.Parse(errorCode) == 10) {
				StartCoroutine(DataErrorLoadTitle());	//ここで最終処理を呼び出す
			} else {
				enableDialog = false;
				finished = true;	//ここで最終処理を呼び出す
			}
			return;
		}

		// エラーダイアログを開く
		GameObject ob = RequestError.CreateInstance();			// エラーハンドラーの子供
		RequestError re = ob.GetComponent<RequestError>();		// 有効化処理
		re.errorType = this.errorType;							// エラータイプ
		re.errorCode = errorCode;
		re.apiResult = this.apiResult;							// API通信結果を引き渡す
		re.sendUrl = this.sendUrl;				
		re.sendParams = this.sendParams;

		// コールバックを引き渡す
		if (int.Parse(errorCode) == 10) {
			// For code 10, both buttons lead to DataErrorLoadTitle, so a retry is never offered.
			re.clickRetry = new ClickRetry(OnClickDataError);
			re.clickFinish = new ClickFinish(OnClickDataError);
		} else {
			re.clickRetry = new ClickRetry(OnClickRetry);
			re.clickFinish = new ClickFinish(OnClickFinish);
		}

		re.Open(errorDialogParent);					//エラーハンドラーから子要素のエラーダイアログを開く
		// Only the temporary RequestError holder is destroyed; Open has already copied its fields
		// onto the dialog's ErrorBase.
		Object.Destroy(ob);
		// Holds TryRequest in its wait loop until a button handler clears this flag.
		enableDialog = true;
	}

	public void OnClickRetry()
	{
		// Only this handler leads to a retry; TryRequest clears the flag again before the next
		// attempt.
		this.retryFlg = true;
		enableDialog = false;		// ダイアログボックスは終了する
	}

	public void OnClickFinish()
	{
		// enableDialog is left set, so TryRequest keeps waiting while the title scene loads.
		this.retryFlg = false;
		aliveApiRequest = false;
		SceneLoader.LoadLevel("Title",false);
	}

	public void OnClickDataError()
	{
		StartCoroutine(DataErrorLoadTitle());
	}

	////////////////////////////////////////
	// データエラー時にタイトルへ戻る
	////////////////////////////////////////
	private static bool aliveApiRequest = false;
	private IEnumerator DataErrorLoadTitle()
	{
		//フェードアウト中に実行した場合はフェードアウト終了を待つ
		if (SceneLoader.isLoading) {
			// Waits one frame if a scene load is in progress.
			yield return null;
		}

		this.retryFlg = false;
		aliveApiRequest = false;

		// PlayerPrefsを残したまま再インストール挙動をタイトルでさせてみる
		GamePlayerPrefs.Delete(GamePlayerPrefs.CheckAuthCode);
		// Only these two stored values are deleted; other saved preferences stay.
		GamePlayerPrefs.Delete(GamePlayerPrefs.PlayerId);

		SceneLoader.LoadLevel("Title", false);
	}

	////////////////////////////////////////
	// リクエストをAPI送信中アイコンで表示する
	////////////////////////////////////////
	private static void StartIndicator()
	{
		// フェードアウト中に実行した場合は表示しない
		if (SceneLoader.isLoading) {
			// Skipped during scene loading. StopIndicator is still called afterwards whether or
			// not the indicator was shown.
			return;
		}

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
	}

	////////////////////////////////////////
	// リクエスト送信中アイコンを非表示にする
	////////////////////////////////////////
	private static void StopIndicator()
	{
		Handheld.StopActivityIndicator();
	}
}
