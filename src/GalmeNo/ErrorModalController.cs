/*
 * Turns error topics into modal popups. The first controller to wake registers itself in the
 * static self and subscribes to the API, message, support and download error topics; later copies
 * remove their own component. Each handler sets isRunning, loads a prefab from Resources,
 * instantiates it and writes text or a code into child Text objects. API errors are routed by
 * code: 100 to 999 go to a retry modal, a few known codes get dedicated modals, and the rest show
 * the server message or fall back to a return-to-title modal. isRunning goes back to false on
 * Error.Close or when the registered object is destroyed.
 */
using Kuchen;
using UnityEngine;
using UnityEngine.UI;
using GalmeNo.Topic;

namespace GalmeNo
{
	/// <summary>
	/// Error modal controller.
	/// </summary>
	public class ErrorModalController : MonoBehaviour
	{
		/// <summary>
		/// 実行中フラグ.
		/// </summary>
		public static bool isRunning { get; private set; }

		/// <summary>
		/// 自身のインスタンス.
		/// </summary>
		static GameObject self;

		/// <summary>
		/// True while a controller GameObject is registered in self; OnDestroy of that object
		/// clears it.
		/// </summary>
		public static bool isAlive { get { return self != null; } }

		/// <summary>
		/// Ons the destroy.
		/// </summary>
		void OnDestroy()
		{
			// Only the registered GameObject clears the shared state, so a duplicate component
			// removed in Awake on another object leaves self and isRunning untouched.
			if (self == this.gameObject)
			{
				isRunning = false;
				self = null;
			}
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// The first instance wins; subscribing only here keeps each error topic handled once,
			// so one error opens one modal.
			if (self == null)
			{
				this.Subscribe<long, string>(  "Error.API.*",                 OpenAPIErrorModal);
				this.Subscribe<string>(        Error.WithMessage,             OpenErrorModalDefault);
				this.Subscribe<string>(        Error.WithMessageAndSupport,   OpenErrorModalSupport);
				this.Subscribe<long>(          Error.Download,                OpenErrorModalDownload);

				// Error.Close only resets the flag here; the modal objects are not destroyed by
				// this handler.
				this.Subscribe(Error.Close, () =>
				{
					isRunning = false;
				});

				isRunning = false;
				self = this.gameObject;
			}
			else
			{
				// Destroy(this) removes only the duplicate component, not its GameObject.
				Destroy(this);
			}
		}

		void OpenErrorModalDefault(string errorMessage)
		{
			isRunning = true;
			
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalDefault");
			var modal = Instantiate (modalPrefab);
			
			// Each prefab must contain a Text at Modal/Inner/Text; otherwise Find returns null and
			// the GetComponent call throws.
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = errorMessage;
			
			// The error sound plays after the modal has been built.
			this.Publish("Audio.Play.Single.SE", "Error");
		}
		
		void OpenErrorModalSupport(string errorMessage)
		{
			isRunning = true;
			
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalSupport");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = errorMessage;
			
			this.Publish("Audio.Play.Single.SE", "Error");
		}

		void OpenErrorModalDownload(long errorCode)
		{
			isRunning = true;

			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalDownload");
			var modal       = Instantiate(modalPrefab);

			var titleText = modal.transform.Find ("Modal/Inner/Title").GetComponent<Text>();
			var labelText = modal.transform.Find ("Modal/Inner/ErrorCodeLabel").GetComponent<Text>();
			var codeText  = modal.transform.Find ("Modal/Inner/ErrorCode").GetComponent<Text>();
			// The title and label are passed through L10n.Get using Japanese source text as the
			// key; the code is written as a plain number.
			titleText.text = L10n.Get("通信に失敗しました\nタイトル画面に戻ります");
			labelText.text = L10n.Get("エラーコード：");
			codeText.text  = errorCode.ToString();

			this.Publish("Audio.Play.Single.SE", "Error");
		}

		void OpenAPIErrorModal(long errorCode, string errorMessage)
		{
			// The flag is raised for every API error, whichever branch follows.
			isRunning = true;
			
			// リトライ可能
			if (API.ErrorCode.AccountBanned < errorCode && errorCode < 1000)
			{
				// Codes above AccountBanned (99) and below 1000 get the retry modal; for example
				// 500 lands here, while 99 and 30102 fall through to the switch.
				OpenRetry(errorCode);
				return;
			}

			// The switch sees only codes up to 99 and from 1000 up; 32212 (AuthCodeSamePlayer)
			// matches a case, while 9 (InternalServerError) goes to default.
			switch (errorCode)
			{
			case API.ErrorCode.AppVersionUp:
				OpenAppVersionUp();
				return;
				
			case API.ErrorCode.MasterVersionUp:
				OpenMasterVersionUp();
				return;
				
			case API.ErrorCode.ServerMaintenacne:
				OpenMaintenance(errorMessage);
				return;
				
			case API.ErrorCode.DataMigrationError:
				OpenDataMigrationError();
				return;
				
			case API.ErrorCode.AppOverDate:
				OpenAppOverDate();
				return;
			case API.ErrorCode.AccountBanned:
				OpenAccountBanned();
				return;
			case API.ErrorCode.AuthCodeSamePlayer:
				OpenAuthCodeSamePlayerError();
				return;
				
			default:
				// In the default branch, code 30104 with a message shows that message in the
				// default modal; a null or empty message opens the unrecoverable modal instead.
				if (!string.IsNullOrEmpty(errorMessage))
				{
					OpenErrorModalDefault(errorMessage);
					return;
				}
				else
				{
					OpenUnrecoverable();
					return;
				}
			}
		}

		/// <summary>
		/// The version-up, master, maintenance, same-player, over-date and banned modals publish no
		/// Error sound, unlike the default, support, download, retry, unrecoverable and to-title
		/// ones.
		/// </summary>
		void OpenAppVersionUp()
		{
			// 強制的にタイトルへ戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalNeedToAppVersionUp");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = L10n.Get ("新しいバージョンのアプリがあります");
		}
		
		void OpenMasterVersionUp()
		{
			// 強制的にタイトルへ戻す
			// titleにあるマスターもコンフィグの更新処理があるのでタイトルに戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalNeedToMasterVersionUp");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = L10n.Get ("データが更新されました。\nタイトル画面に戻ります。");
		}
		
		void OpenMaintenance(string errorMessage)
		{
			// 強制的にタイトルへ戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalBecauseMaintenance");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			// The maintenance text is the server's message as received, with no localization step.
			text.text = errorMessage;
		}
		
		void OpenDataMigrationError()
		{
			// ひきつぎは失敗した前提で再ひきつぎ可能とする
			GamePlayerPrefs.Delete (GamePlayerPrefs.CheckAuthCode);
			
			// 強制的にタイトルへ戻す
			GamePlayerPrefs.Delete (GamePlayerPrefs.PlayerId);
			
			// Both saved keys are deleted before the modal appears, and the to-title modal then
			// shows code 10.
			OpenToTitle (API.ErrorCode.DataMigrationError);
		}

		void OpenAuthCodeSamePlayerError()
		{
			// 強制的にタイトルへ戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalDataMigration");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = L10n.Get ("ひきつぎ元とひきつぎ先の\nユーザーが同じです。");
		}
		
		void OpenAppOverDate()
		{
			// 強制的にタイトルへ戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalToTitle");
			var modal = Instantiate (modalPrefab);
			
			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = L10n.Get ("日付が変わりました\nタイトル画面に戻ります");
		}

		/// <summary>
		/// No text is set; the banned modal shows only what its prefab contains.
		/// </summary>
		void OpenAccountBanned()
		{
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalAccountBanned");
			Instantiate (modalPrefab);
		}

		void OpenUnrecoverable()
		{
			// 強制的にタイトルへ戻す
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalToTitle");
			var modal = Instantiate (modalPrefab);

			var text = modal.transform.Find ("Modal/Inner/Text").GetComponent<Text>();
			text.text = L10n.Get ("エラーが発生しました\nタイトル画面に戻ります");

			this.Publish("Audio.Play.Single.SE", "Error");
		}

		void OpenRetry(long errorCode)
		{
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalAPI");
			var modal       = Instantiate (modalPrefab);

			var codeText = modal.transform.Find ("Modal/Inner/ErrorCode").GetComponent<Text>();
			// The retry modal shows only the numeric code, without the server message.
			codeText.text = errorCode.ToString();

			this.Publish("Audio.Play.Single.SE", "Error");
		}

		/// <summary>
		/// Reached only from the data migration path, which passes its own error code.
		/// </summary>
		void OpenToTitle(long errorCode)
		{
			var modalPrefab = Resources.Load<GameObject> ("Prefab/ErrorModalAPIToTitle");
			var modal       = Instantiate(modalPrefab);
			
			var codeText = modal.transform.Find ("Modal/Inner/ErrorCode").GetComponent<Text>();
			codeText.text = errorCode.ToString();
			
			this.Publish("Audio.Play.Single.SE", "Error");
		}
	}
}
