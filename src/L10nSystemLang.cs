/*
 * Translates a fixed set of Japanese permission-prompt texts into English or Spanish based on the
 * device language, without going through L10n's loaded data. The static constructor fills the
 * shared table before the type is first used. The first instance access fixes which language all
 * later lookups use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity端末の言語設定を参照して文字列入れ替えを行うためのクラス。
/// JSONから取ってくるでもなく、固定文字列もL10nクラスで保持するものではない特殊なパターン。
/// </summary>
public class L10nSystemLang {
	private SystemLanguage systemLang;
	/// <summary>
	/// Maps each Japanese source text to its translation per language. Entries are keyed by the
	/// exact text, newlines included.
	/// </summary>
	private static Dictionary<string, Dictionary<SystemLanguage, string>> store;
	private static L10nSystemLang instance__;
	
	private L10nSystemLang () {
		SystemLanguage systemLang = Application.systemLanguage;
		// Only Spanish devices get Spanish; every other language, Japanese included, falls back to
		// English.
		this.systemLang = systemLang == SystemLanguage.Spanish ? SystemLanguage.Spanish : SystemLanguage.English;
	}

	public static L10nSystemLang instance {
		// The instance is created on first access and kept for the life of the process, so a
		// change to the device language after that is not picked up.
		get { if ( instance__ == null ) instance__ = new L10nSystemLang(); return instance__; }
	}

	public static string Get( string key ) {
		return instance.GetImpl ( key );
	}

	/// <summary>
	/// Any lookup that fails returns the key itself, the original Japanese text. All nine entries
	/// carry both English and Spanish, and the chosen language is always one of the two, so a key
	/// found in the table always translates.
	/// </summary>
	string GetImpl( string key ) {
		if ( store.Count == 0 )					return key;
		if ( !store.ContainsKey ( key ) )		return key;
		return store[key].ContainsKey ( systemLang ) ? store[key][systemLang] : key;
	}

	/// <summary>
	/// Runs once, before the first access to any static member or instance of the type, so store is
	/// filled before GetImpl reads it.
	/// </summary>
	static L10nSystemLang () {
		store = new Dictionary<string, Dictionary<SystemLanguage, string>> ();
		store.Add ( "連絡先へのアクセス許可が必要です", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "Access permission to contact information is required." },
			{ SystemLanguage.Spanish, "Necesitas permitir el acceso a tus contactos." }
		});

		store.Add ( "※PUSH通知を受信するために使用します", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "*This is used for receiving Push notifications." },
			{ SystemLanguage.Spanish, "*Se utiliza para recibir notificaciones automatizadas." }
		});

		store.Add ( "ストレージへのアクセス許可が必要です", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "Access permissions to storage is required." },
			{ SystemLanguage.Spanish, "Necesitar permitir el acceso a los datos almacenas." }
		});

		store.Add ( "※データひきつぎを行う場合にSDカードなどの外部ストレージを使用します", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "*This is used for accessing external storage such as SD cards when carrying out data migration." },
			{ SystemLanguage.Spanish, "*En caso de haber realizado una migración de datos, se utilizan los datos almacenados externos, como los de la tarjeta SD." }
		});

		store.Add ( "電話へのアクセス許可が必要です", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "Access permissions to phone is required." },
			{ SystemLanguage.Spanish, "Necesitas permitir el acceso al teléfono." }
		});

		store.Add ( "※ユーザー識別を行うために使用します", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "*This is used for identifying user identity." },
			{ SystemLanguage.Spanish, "*Se utiliza para identificar al jugador." }
		});

		store.Add ( "位置情報へのアクセス許可が必要です", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "Permission required to access location information." },
			{ SystemLanguage.Spanish, "Necesitamos tu permiso para acceder a tus datos de ubicación." }
		});

		store.Add ( "※ユーザー同士のマッチングを行うために使用します", new Dictionary<SystemLanguage, string> () {
			{ SystemLanguage.English, "*This will be used for matchmaking between users." },
			{ SystemLanguage.Spanish, "*Se utilizará para partidas entre usuarios." }
		});

		// This key is concatenated from several lines, so a caller must pass the same text with
		// the same newline layout to match it.
		store.Add ( "ゲームプレイに必要な情報への\n" +
					"アクセス許可が確認できませんでした\n" +
					"アクセス許可をお願いします\n\n" +
					"なお、下記の方法でユーザー様ご自身でも\n" +
					"設定を変更することが可能です\n\n" +
					"設定方法 : 設定 > アプリ > クレしんラン > 許可\n\n" +
					"OKボタンを押すとアプリを終了します",
			new Dictionary<SystemLanguage, string> () {
				{ SystemLanguage.English, "Access permissions to info required for playing this game could not be confirmed." +
										  "\nPlease confirm access permissions." +
										  "\n\nIt is also possible to follow the following steps to change these settings yourself." +
						 				  "\n\nHow to Set up: Settings > Apps > Shin-chan > Permissions" +
										  "\n\nPress OK to close application."
				},
				{ SystemLanguage.Spanish, "No se ha podido confirmar el permiso de acceso a la información requerida para poder jugar." +
										  "\nPermite el acceso." +
										  "\n\nTambién puedes cambiar la configuración por ti mismo como sigue." +
										  "\n\nConfiguración → Aplicaciones → Shin-chan → Permiso" +
										  "\n\nToca OK para cerrar la aplicación."
				}
			}
		);
	}
}
