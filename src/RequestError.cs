/*
 * Builds the error dialog for a failed request. RequestController fills in the public fields, then
 * calls Open. Open uses the error type and code to choose a dialog prefab, adds an extra handler
 * for some codes, and passes the data and button callbacks to the dialog's ErrorBase component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


////////////////////////////////////////
// リクエストエラー
// 通信エラーが起きた時に
// RequestControllerから生成される依存クラスです。
////////////////////////////////////////
public class RequestError : MonoBehaviour
{
	////////////////////////////////////////
	// 定数
	////////////////////////////////////////
	public enum Type
	{
		/// <summary>
		/// Numbering starts at 1, so a field left at the default of 0 matches no named type.
		/// </summary>
		TimeOut = 1,		// タイムアウト
		Exit,				// APIリクエスト中にリクエスト
		ApiFailed,			// APIの失敗コード
	}

	public ClickRetry clickRetry;
	public ClickFinish clickFinish;

	public Type errorType;						// リクエストエラータイプ
	public int layerNo = 13;

	public string errorCode;					// サーバーから来たエラーコード
	
	public string sendUrl;						// 送信リクエストした先のURL
	public Dictionary<string, string> sendParams;	// 送信リクエストしたパラメータ

	public Dictionary<string, object> apiResult;	// API通信結果

	////////////////////////////////////////
	// HTTPエラー文言 生成
	////////////////////////////////////////
	public static GameObject CreateInstance()
	{
		// GameObject を生成して
		GameObject ob = new GameObject("RequestError");
		// RequestError コンポーネントに接続
		ob.AddComponent<RequestError>();
		return ob;
	}

	////////////////////////////////////////
	// ダイアログ生成
	////////////////////////////////////////
	public GameObject Open(GameObject parentObject)
	{
		// ダイアログを開く
		GameObject dialog = GetDialog(parentObject);

		// The dialog receives the callbacks and the request data, so its buttons can call back
		// into RequestController after this object is destroyed.
		ErrorBase error = dialog.GetComponent<ErrorBase>();
		error.apiResult = apiResult;
		error.sendUrl = sendUrl;
		error.sendParams = sendParams;
		error.clickRetry = clickRetry;
		error.clickFinish = clickFinish;
		error.errorCode = errorCode;
		error.View();

		// The whole dialog hierarchy is moved to the NGUIPanel layer so it renders with that UI.
		Util.ChangeLayersRecursively(dialog.transform,"NGUIPanel");
		
		return dialog;
	}

	// テキストキーと対応したダイアログのパスを返します
	private string dialogPath()
	{
		// Maps the error to a prefab path. Exit errors and any type not listed fall through to
		// "Error/Exit". Known API codes get their own prefabs, and unknown codes use
		// "Error/ApiFailed".
		switch (errorType)
		{
		case Type.TimeOut:
			return "Error/TimeOut";			// タイムアウト

		case Type.ApiFailed:
			// 2015/03/22 ダイアログのサイズや色・ボタンを変更するため、
			// ダイアログを種類ごとに作成

			switch((Api.FailedCode)(int.Parse(errorCode)))
			{
			case global::Api.FailedCode.ServerMaintenacne: return "Error/Api/Maintenance";	// メンテナンスが始まった場合
			case global::Api.FailedCode.AppVersionUp: return "Error/Api/VersionUp";			// アプリバージョンが古い
			case global::Api.FailedCode.MasterVersionUp: return "Error/Api/MasterVersionUp";		// マスターデータが更新更新から
			case global::Api.FailedCode.AccountBanned: return "Error/Api/AccountBanned";		// アカウントバン
			case global::Api.FailedCode.ApiDataMigrationError: return "Error/Exit";				// API データマイグレーションエラー 2015/8/6
			case Api.FailedCode.AppOverDate: return "Common/DialogNormal";
			case global::Api.FailedCode.InvalidOnetimeKey: return "Common/DialogNormal";
			// 上記以外はすべて
			default:
				return "Error/ApiFailed";
			}
			break;

		}
		return "Error/Exit";
	}

	////////////////////////////////////////
	// エラーコードで厳密に違うダイアログに差し替え
	////////////////////////////////////////
	private GameObject GetDialog(GameObject parentObject)
	{
		//----- ダイアログ作成 -----
		GameObject dialog = DialogController.Open(parentObject, dialogPath(), false);
		// Handlers are added to the child found under DialogBase.childName, not to the dialog
		// root.
		GameObject child = dialog.transform.FindChild(DialogBase.childName).gameObject;

		//----- 詳細ハンドラをAdd ※継承関係が大変なので -----
		switch((Api.FailedCode)(int.Parse(errorCode)))
		{
		// errorCode is parsed for every error type; HTTP errors carry "500" or "501", and these
		// two cases match only the API codes named here.
		case Api.FailedCode.AppOverDate:
			child.AddComponent<AppOverDate>();
			break;
		case Api.FailedCode.InvalidOnetimeKey:
			child.AddComponent<UnrecoverableError>();
			break;
		}

		return child;
	}
}
