/*
 * Names the PlayerPrefs keys the game stores, and wraps PlayerPrefs with string access plus small
 * JSON dictionaries kept under a single key. The dictionary helpers read the whole stored value
 * and decode it. Those that change it write the whole dictionary back encoded through Save, which
 * flushes to disk at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlayerPrefs {

	/*
	 * Define PlayerPrefData
	 */
	public static string Uuid = "uuid";
	public static string RalbenorId = "ralbenorId";
	public static string PlayerId = "playerId";
	public static string CheckAuthCode = "check_auth_code";
	public static string LastNoticeId = "lastNoticeId";
	public static string LastNoticeExtraId = "lastNoticeExtraId";
	public static string MasterDataIv1 = "masterData1_1";
	public static string MasterDataIv2 = "masterData1_2";
	public static string MasterDataIv3 = "masterData1_3";
	public static string DebugApiUrl = "debug_api_url";
	public static string AgeVerifyCulc = "AgeVerifyCulc";				// 年齢確認計算値

	public static string CosplaySortRare = "cosplay_sort_rare";
	public static string CosplaySortSkill = "cosplay_sort_skill";
	public static string SupporterSortRare = "supporter_sort_rare";
	public static string SupporterSortSkill = "supporter_sort_skill";

	public static string SortCosplaySkill = "sort_cosplay_skill";			// [ソート]コスプレ一覧.[ソートタブ]スキル
	public static string SortCosplayTab = "sort_cosplay_tab";			// [ソート]コスプレ一覧.[ソートタブ]ノーマル
	public static string SortCosplayOnlyHas = "sort_cosplay_only_has";
	public static string SortSupporterSkill = "sort_supporter_skill";		// [ソート]サポーター一覧.[ソートタブ]スキル
	public static string SortSupporterTab = "sort_supporter_tab";			// [ソート]サポーター一覧.[ソートタブ]ノーマル
	public static string SortSupporterOnlyHas = "sort_supporter_only_has";

	public static string BattleCosplaySortRare = "battle_cosplay_sort_rare";		// コスプレ使用前選択 / レア度
	public static string BattleSupporterSortRare = "battle_supporter_sort_rare";	// サポーター使用前選択 / レア度

	public static string SortBattleCosplaySkill = "sort_battle_cosplay_skill";	// [ソート]使用前選択.コスプレ一覧   [ソートタブ]スキル
	public static string SortBattleCosplayTab = "sort_battle_cosplay_tab";		// [ソート]使用前選択.コスプレ一覧   [ソートタブ]ノーマル
	public static string SortBattleCosplayOnlyHas = "sort_battle_cosplay_only_has";
	public static string SortBattleSupporterSkill = "sort_battle_supporter_skill";	// [ソート]使用前選択.サポーター一覧 [ソートタブ]スキル
	public static string SortBattleSupporterTab = "sort_battle_supporter_tab";	// [ソート]使用前選択.サポーター一覧 [ソートタブ]ノーマル
	public static string SortBattleSupporterOnlyHas = "sort_battle_supporter_only_has";
	/// <summary>
	/// The numeric suffixes 1000, 2000 and 3000 equal the AdultChara values, giving one sort
	/// setting per adult character.
	/// </summary>
	public static string SortAdultRare1000 = "sort_adult_rare_1000";				// hiroshi
	public static string SortAdultRare2000 = "sort_adult_rare_2000";				// misae
	public static string SortAdultRare3000 = "sort_adult_rare_3000";				// kamen
	public static string SortAdultOnlyHas1000 = "sort_adult_only_has_1000";			// only has
	public static string SortAdultOnlyHas2000 = "sort_adult_only_has_2000";			// only has
	public static string SortAdultOnlyHas3000 = "sort_adult_only_has_3000";			// only has

	public static string AssetBundleDownloadType1 = "asset_bundle_download_type_1";
	public static string AssetBundleDownloadType2 = "asset_bundle_download_type_2";
	public static string AssetBundleDownloadTypeAudio = "asset_bundle_download_type_audio";

	public static string LastAppVersion = "last_app_version"; // 起動時のアプリバージョンを取っておく

	public static string Language = "language";					// 言語設定

	public static string InquiryPermit = "inquiry_permit";

	public static string GalaxyTutorial = "galaxy_tutorial";			// ギャラクシーログチュートリアル判定
	public static string GalaxyExtraRelease = "galaxy_extra_release";		// ギャラクシーログシリーズスペシャル開放フラグ
	public static string GalaxyExtraClear = "galaxy_extra_clear";			// ギャラクシーログシリーズスペシャルクリアフラグ

	// マラソンのチュートリアル再生判定
	public static string MarathonTutorial = "marathon_tutorial";

	/*
	 * Public method
	 */
	public static string Get(string key) {
		// A missing key yields an empty string, so callers cannot tell it apart from a stored
		// empty value without KeyExists.
		return PlayerPrefs.GetString (key);
	}

	public static bool KeyExists(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static void Save(string key, string value) {
		// PlayerPrefs.Save writes all pending changes to disk right away, so each call here costs
		// a disk write.
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}

	public static void Delete(string key) {
		if (KeyExists (key)) {
			// Unlike Save, this does not call PlayerPrefs.Save, so the removal reaches disk with a
			// later save.
			PlayerPrefs.DeleteKey (key);
		}
	}

	// "Dictionary"で取得
	public static Dictionary<string, object> GetDict( string key ) {
		string text = Get(key);
		// A missing or empty entry gives a fresh empty dictionary. Otherwise the decoded JSON must
		// be a Dictionary<string, object>, or the cast throws.
		if (text != string.Empty) {
			return (Dictionary<string, object>)Conversion.Json.Decode ( text );
		}
		return new Dictionary<string, object>();
	}

	// "string"で取得
	public static string GetDictValue( string key, string keyName ) {
		Dictionary<string, object> dict = GetDict ( key );

		if (dict.ContainsKey (keyName)) {
			// Values are returned through ToString, so a stored number comes back in its text
			// form.
			return dict [keyName].ToString ();
		}

		return string.Empty;
	}

	// "Dictionary"で保存
	public static void SaveDict( string key, Dictionary<string, object> dict ) {
		Save ( key, Conversion.Json.Encode ( dict ) );
	}

	// "string"で保存
	public static void SaveDictValue( string key, string keyName, string value ) {
		// Reads the whole dictionary, adds or overwrites the one entry, and saves it all back. The
		// value is stored as a string even if the entry held another type before.
		Dictionary<string, object> dict = GetDict ( key );
		dict [keyName] = value;
		SaveDict ( key, dict );
	}

	// "string"で削除
	public static void DeleteDictValue ( string key, string keyName ) {
		Dictionary<string, object> dict = GetDict ( key );

		// Nothing is written when the entry is absent, so deleting a missing entry costs no disk
		// write.
		if (dict.ContainsKey (keyName)) {
			dict.Remove (keyName);
			SaveDict ( key, dict );
		}
	}
}
