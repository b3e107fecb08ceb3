using System.Collections.Generic;

/// <summary>
/// 多言語対応用インゲーム翻訳クラス
/// </summary>
public class L10n
{
	/// <summary>
	/// インスタンス取得
	/// </summary>
	/// <value>The instance.</value>
	public static L10n instance {
		get {
			if ( instance__ != null ) return instance__;
			// Double-checked locking on a volatile field, so concurrent first calls still create
			// only one instance.
			lock ( syncRoot__ ) { return instance__ ?? ( instance__ = new L10n() ); }
		}
	}
	private static volatile L10n instance__;

	/// <summary>
	/// 翻訳管理コンテナ
	/// </summary>
	/// <value>The store.</value>
	private static Dictionary<string, string> store{ get; set;	}

	/// <summary>
	/// 翻訳用データで翻訳クラスを初期化する.
	/// </summary>
	/// <param name="dictionary">翻訳データ</param>
	public static void Initialize( Dictionary<string, object> dictionary ) {
		instance.InitializeImpl ( dictionary );
	}

	/// <summary>
	/// 指定されたkeyから翻訳情報を取得する
	/// </summary>
	/// <param name="key">指定キー</param>
	public static string Get( string key ) {
		return instance.GetImpl ( key );
	}

	/// <summary>
	/// Format the specified format and args.
	/// </summary>
	/// <param name="format">Format.</param>
	/// <param name="args">Arguments.</param>
	public static string Format( string format, params object[] args ) {
		return instance.FormatImpl ( format, args );
	}

	// privateコンストラクタ
	private L10n() {
		store = new Dictionary<string, string> ();
	}
	private static object syncRoot__ = new object ();

	/// <summary>
	/// 翻訳状況を初期化する.
	/// </summary>
	/// <param name="dictionary">翻訳データ</param>
	void InitializeImpl( Dictionary<string, object> dictionary ) {
		// 初期化
		store.Clear ();

		// 初期化
		foreach ( KeyValuePair<string, object> kvp in dictionary )
		{
			// Every value is stored through ToString, so non-string JSON values such as numbers
			// become their text form; a null value throws here.
			store[kvp.Key] = kvp.Value.ToString();
		}
	}

	/// <summary>
	/// 指定されたkeyから翻訳情報を取得する
	/// </summary>
	/// <param name="key">指定キー</param>
	string GetImpl( string key ) {
		// 未初期化チェック
		if ( store.Count == 0 ) { return key; }

		// 存在チェック
		return store.ContainsKey ( key ) ? store[key] : key;
	}

	/// <summary>
	/// 指定されたkeyから翻訳情報を取得して書式設定する
	/// </summary>
	string FormatImpl( string format, object[] args ) {
		// The format string is translated first and then filled, so the translated text must keep
		// the same placeholder indices as the key.
		return System.String.Format ( instance.GetImpl ( format ), args );
	}
}
