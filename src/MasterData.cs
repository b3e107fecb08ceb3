/*
 * Holds master tables decoded from JSON, keyed by table name, and serves them as lists of
 * string-valued rows. GetList converts a table's object rows to string dictionaries the first time
 * the table is requested and caches the result. UpdateMasterData replaces a table and drops its
 * cached rows, so the next GetList rebuilds them. The typed getters read a column from the first
 * row of a table. storeMasterData saves an incoming payload's data1 value as a preference and
 * writes data2 to a temporary file, and GetAssetBundleVersion builds a lower-cased lookup from the
 * asset_bundle_version table on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using UnityEngine;


// マスターデータ管理
public class MasterData {
	
	/// <summary>
	/// Raw tables as decoded; GetList expects each value to be a List&lt;object&gt; of row
	/// dictionaries and returns null for anything else.
	/// </summary>
	private Dictionary<string, object> masterData = new Dictionary<string, object>();
	
	/// <summary>
	/// Per-table string rows built by GetList; an entry must be removed whenever the matching
	/// masterData entry is replaced, as UpdateMasterData does.
	/// </summary>
	private Dictionary<string, List<Dictionary<string, string>>> masterDataCache
		= new Dictionary<string, List<Dictionary<string, string>>>();
	
	private int masterVersion;

	/// <summary>
	/// Filled on the first GetAssetBundleVersion call that finds it empty.
	/// </summary>
	private Dictionary<string, AssetBundleVersion> dictAssetBundleVersion = new Dictionary<string, AssetBundleVersion>();
	
	//コンストラクタ
	public MasterData() {

	}

	public void init() {
	}
	

	/// <summary>
	/// Reads the column from row 0 only, so it suits single-row settings tables; the table must
	/// exist and hold at least one row, and that row must contain the column.
	/// </summary>
	public string GetString(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		return masters[0][columnName];
	}
	
	public bool GetBool(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		return bool.Parse(masters[0][columnName]);
	}

	public int GetInt(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		return int.Parse(masters[0][columnName]);
	}
	
	public long GetLong(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		return long.Parse(masters[0][columnName]);
	}
	
	public float GetFloat(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		// The invariant culture makes "0.5" parse as one half whatever the device's decimal
		// separator is.
		return float.Parse(masters[0][columnName], CultureInfo.InvariantCulture);
	}

	public double GetDouble(string tableName, string columnName) {
		List<Dictionary<string, string>> masters = GetList(tableName);
		return double.Parse(masters[0][columnName], CultureInfo.InvariantCulture);
	}

	// テーブル名だけでリストを返却する
	public List<Dictionary<string, string>> GetList(string tableName__) {
		// Aliases are resolved first, so "payment_coin" and "payment_coin_android" share one cache
		// entry.
		string tableName = ConvertTableNameFromOs(tableName__);

		//      キャッシュがあったらキャッシュを返す
		if (!(masterDataCache.ContainsKey(tableName))) {
			//      データチェック
			if (!(masterData.ContainsKey(tableName))) {
				return null;
			}
			
			List<object> list = masterData[tableName] as List<object>;
			if (list == null) {
				return null;
			}
			
			// Conversion happens once per table, and later calls return this same list instance,
			// so a caller that modifies it also changes the cached rows.
			masterDataCache[tableName] = list.ConvertAll(delegate(object o) {
				return Util.ConvertDictionaryObjectToString((Dictionary<string, object>)o);
			});
		}
		return masterDataCache[tableName];
	}

	public void storeMasterData(int index, string newMasterData) {
		Dictionary<string, object> json = (Dictionary<string, object>)Conversion.Json.Decode(newMasterData);
		switch (index) {
			// Index 1 and any unlisted index save data1 under MasterDataIv1, but the file name
			// still uses the raw index: index 5 saves to MasterDataIv1 and writes
			// master_data5.json.
			case 1:
			default:
				GamePlayerPrefs.Save(GamePlayerPrefs.MasterDataIv1, json["data1"].ToString() );
				break;
			case 2:
				GamePlayerPrefs.Save(GamePlayerPrefs.MasterDataIv2, json["data1"].ToString() );
				break;
			case 3:
				GamePlayerPrefs.Save(GamePlayerPrefs.MasterDataIv3, json["data1"].ToString() );
				break;
		}
		FileController.WriteTmp(string.Format("master_data{0}.json", index), json["data2"].ToString());
	}

	public void ResetMasterData() {
		masterData = new Dictionary<string, object>();
	}

	// マスタ復号化
	private Dictionary<string, object> DecriptMasterData(string iv, string encryptedString) {
		if (iv == null || encryptedString == null) {
			return null;
		}
		
		// The payload is Base64 text; the decoded bytes are decrypted with the configured AES key
		// and this IV, then read as UTF-8 JSON.
		byte[] baseEncryptedString = Convert.FromBase64String(encryptedString);
		byte[] decryptedString = CryptAES.DecryptRJ256(Config.Get("AES", "Key"), iv, baseEncryptedString);
		string jsonString = Encoding.UTF8.GetString(decryptedString);
		
		return (Dictionary<string, object>)Conversion.Json.Decode(jsonString);
	}

	public void MakeDictionary(Dictionary<string, object> newMasterData) {
		// ToDictionary throws ArgumentException if newMasterData repeats a table name that is
		// already loaded, so each table can be merged only once; UpdateMasterData replaces a
		// single table.
		masterData = masterData	.Concat(newMasterData)
		.ToDictionary(d => d.Key, d => d.Value);
	}

	public void SetMasterVersion(int version) {
		masterVersion = version;
	}

	public int GetMasterVersion() {
		return masterVersion;
	}

	public void UpdateMasterData(string tableName__, object newMaster) {
		string tableName = ConvertTableNameFromOs(tableName__);

		//      cacheにあったら捨てる
		if (masterDataCache.ContainsKey(tableName)) {
			masterDataCache.Remove(tableName);
		}

		masterData[tableName] = newMaster;
	}


	public AssetBundleVersion GetAssetBundleVersion(string bundleName) {
		// Lookups are lower-cased, and so are the keys of the table's bundle_name values.
		bundleName = bundleName.ToLower();
		// 初めて呼ばれたときマスタデータからスキャン
		if (this.dictAssetBundleVersion.Count == 0) {
			List<Dictionary<string, string>> list = this.GetList("asset_bundle_version");
			foreach (AssetBundleVersion record in list) {
				this.dictAssetBundleVersion[record.bundle_name.ToLower()] = record;
			}
		}

		if (this.dictAssetBundleVersion.ContainsKey(bundleName)) {
			return this.dictAssetBundleVersion[bundleName];
		} else {
			return (null);
		}
	}

	/// <summary>
	/// Maps a requested name to the table that is stored: both payment coin names resolve to the
	/// android table, and any other name passes through unchanged.
	/// </summary>
	private string ConvertTableNameFromOs(string tableName) {
		switch (tableName) {
			case "payment_coin":
			case "payment_coin_android":
				return "payment_coin_android";

			default:
				return tableName;
		}
	}
}
