/*
 * Holds one row of the version table and looks up versions by VersionType, mapping each enum value
 * to its type string, for example AssetBundleBg to "bg". When no row matches, GetVersion returns 1
 * and GetMaster builds a default record with version and counter both 1.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Version : RecordBase<Version> {
	public enum VersionType {
		Master		= 1,
		AssetBundleBg = 2,
		AssetBundleCosplay = 3,
		AssetBundleSupporter = 4,
		AssetBundleAtlasCosplay = 5,
		AssetBundleAtlasSupporter = 6,
		AssetBundleAtlasAdult = 7
	}

	private static readonly Dictionary<VersionType, string> VersionTypeStr = new Dictionary<VersionType, string>() {
		{ VersionType.Master,       "master" },
		{ VersionType.AssetBundleBg,       "bg" },
		{ VersionType.AssetBundleCosplay,  "cosplay" },
		{ VersionType.AssetBundleSupporter,  "supporter" },
		{ VersionType.AssetBundleAtlasCosplay, "atlas_cosplay" },
		{ VersionType.AssetBundleAtlasSupporter, "atlas_supporter" },
		{ VersionType.AssetBundleAtlasAdult, "atlas_adult" }
	};

	//タイプ
	public string type {
		get;
		private set;
	}
	
	//バージョン
	public int version {
		get;
		private set;
	}

	//加算
	public int counter {
		get;
		private set;
	}

	public Version(Dictionary<string, string> record) {
		type		= record["type"];
		version		= int.Parse(record["version"]);
		counter		= int.Parse(record["counter"]);
	}

	public Version(VersionType vt) {
		type		= VersionTypeStr[vt];
		version		= 1;
		counter		= 1;
	}

	public static implicit operator Version(Dictionary<string, string> record) {
		return new Version(record);
	}

	public static int GetVersion(VersionType vt) {
		string typeString = VersionTypeStr[vt];
		// Find returns the first row whose type equals the mapped string, or null if none does.
		Dictionary<string, string> val = GameData.masterData.GetList("version").Find(delegate(Dictionary<string, string> d) {
			return d["type"].Equals(typeString);
		});
		if (val != null) return int.Parse(val["version"]);
		return 1;
	}
	public static Version GetMaster(VersionType vt) {
		string typeString = VersionTypeStr[vt];
		Dictionary<string, string> val = GameData.masterData.GetList("version").Find(delegate(Dictionary<string, string> d) {
			return d["type"].Equals(typeString);
		});
		// The matching row becomes a Version through the implicit conversion operator.
		if (val != null) return val;
		return new Version(vt);
	}
}
