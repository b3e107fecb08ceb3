/*
 * Builds a shared download queue of asset bundles and audio files that are unrecorded, at a
 * different version, or missing from the disk cache, and works through it with a small pool of
 * Loader workers. MakeLoader reads the saved name-to-version dictionaries, enqueues entries,
 * records the total and creates the workers. Each worker's Execution call takes one entry and
 * reports back through LoaderSucceed or LoaderFailed, which update those dictionaries in memory.
 * Subclasses poll the workers, watch the error count and save the dictionaries when no work
 * remains. The queue, URL and error count are static, so every Loader shares them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GalmeNo;

public class DownloadBase : MonoBehaviour
{
	protected Dictionary<string, object> dictDownloaded = new Dictionary<string, object>();
	protected Dictionary<string, object> dictDownloadedAudio = new Dictionary<string, object>();
	protected Loader[] loaders; 
	protected int totalDwnloadCount;
	/// <summary>
	/// Subclasses switch to their error path once Loader.errorCount exceeds this value, which by
	/// default is on the 11th failure.
	/// </summary>
	protected int downloadErrorLimit = 10;

	public enum DlType
	{
		RunParts,
		Audio
	}

	/// <summary>
	/// Returns true when either list needs a download. Bundles are checked first, so the audio list
	/// is only built when every bundle is current.
	/// </summary>
	protected bool IsDownload()
	{
		{
			var downloads = GamePlayerPrefs.GetDict (GamePlayerPrefs.AssetBundleDownloadType1);
			var list = GetDownLoadList ();
			if (CheckDonwloaded (downloads, list)) {
				return true;
			}
			downloads = GamePlayerPrefs.GetDict (GamePlayerPrefs.AssetBundleDownloadTypeAudio);
			var list2 = GetDownLoadAudioList ();
			if (CheckDonwloaded (downloads, list2)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first entry whose name is not recorded, whose recorded version differs,
	/// or whose file is not in the disk cache. An empty list returns false.
	/// </summary>
	bool CheckDonwloaded(Dictionary<string, object> dictDownloaded, Dictionary<string, AssetBundleVersion> downloadList)
	{
		foreach (var item in downloadList) {
			if (!dictDownloaded.ContainsKey(item.Value.bundle_name)) {
				return true;
			}
			if (dictDownloaded[item.Value.bundle_name].ToInt() != item.Value.version) {
				return true;
			}
			if(!AssetLoader.ExistsDiskCache(item.Value.bundle_name)){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the same three checks as the overload above, keyed by audio path.
	/// </summary>
	bool CheckDonwloaded(Dictionary<string, object> dictDownloaded, Dictionary<string, AudioList.Param> downloadList)
	{
		foreach (var item in downloadList) {
			if (!dictDownloaded.ContainsKey(item.Value.path)) {
				return true;
			}
			if (dictDownloaded [item.Value.path].ToInt() != item.Value.version) {
				return true;
			}
			if (!AssetLoader.ExistsDiskCache (item.Value.path)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// If any single entry is stale, the whole list is enqueued, not just the stale entries.
	/// IgnoreLoader can drop bundle names, but audio entries are not filtered.
	/// </summary>
	protected void MakeLoader(Predicate<string> IgnoreLoader = null)
	{
		dictDownloaded = GamePlayerPrefs.GetDict (GamePlayerPrefs.AssetBundleDownloadType1);
		dictDownloadedAudio = GamePlayerPrefs.GetDict (GamePlayerPrefs.AssetBundleDownloadTypeAudio);
		Loader.url = Config.Get ("Url", "AssetBundle");

		var list = GetDownLoadList();
		if (CheckDonwloaded(dictDownloaded, list)) {
			foreach (var item in list) {
				if (IgnoreLoader != null) {
					if(IgnoreLoader(item.Value.bundle_name)){
                        continue;
                    }
				}
				Loader.Add (DlType.RunParts, item.Value.bundle_name, item.Value.version, item.Value.checksum);
			}
		}

		var audio = GetDownLoadAudioList ();
		if (CheckDonwloaded (dictDownloadedAudio, audio)) {
			foreach (var item in audio) {
				Loader.Add (DlType.Audio, item.Value.path, item.Value.version, item.Value.checksum_android);
			}
		}
		
		// Takes a snapshot of the queue length before any worker runs. Progress is computed by
		// subtracting the remaining queue count from this total.
		totalDwnloadCount = Loader.Count();

		
        var parallelDownloadCount = ParallelDownloadCount();
		loaders = new Loader[parallelDownloadCount];
		for (var i = 0; i < parallelDownloadCount; ++i) {
			loaders [i] = new Loader (LoaderSucceed, LoaderFailed);
		}
	}
	int ParallelDownloadCount()
	{
		if(IsDownloadCountFixedOne())
		{
			return 1;
		}
		// Clamps the worker count to 2 through 4. For example, 1 core gives 2 workers and 8 cores
		// give 4.
		return Mathf.Max(2, Mathf.Min(SystemInfo.processorCount, 4));
	}
	bool IsDownloadCountFixedOne()
	{
		// A device model containing this fixed substring, matched case-insensitively, gets a
		// single worker.
		if(SystemInfo.deviceModel.IndexOf("motorola", StringComparison.CurrentCultureIgnoreCase) >= 0)
		{
			return true;
		}
		return false;
	}

	Dictionary<string, AssetBundleVersion> GetDownLoadList()
	{
		var list = new Dictionary<string, AssetBundleVersion>();

		var equipCardId = GameData.userData.GetInt(Api.Key.EquipCardID);
		var equipCharacterId = GameData.userData.GetInt(Api.Key.EquipCharacterID);
		var mutateCardId = GameData.userData.GetInt(Api.Key.MutateCardID);

		// Cosplay animations are kept only for the equipped or mutate card, and supporter
		// animations only for the equipped character; every other type is kept. A repeated bundle
		// name makes Dictionary.Add throw.
		foreach (AssetBundleVersion o in GameData.masterData.GetList("asset_bundle_version")) {
			switch(o.type_id) {
			case AssetBundleVersion.TYPE.CosplayAnimation:
				if(!o.IsCosplayAnimationFromCardId(equipCardId) && !o.IsCosplayAnimationFromCardId(mutateCardId)) {
					continue;
				}
				break;
			case AssetBundleVersion.TYPE.SupporterAnimation:
				if(!o.IsSupporterAnimationFromCharacterId(equipCharacterId)) {
					continue;
				}
				break;
			}
			list.Add (o.bundle_name, o);
		}

		return list;
	}
	Dictionary<string, AudioList.Param> GetDownLoadAudioList()
	{
		var downloadList = new Dictionary<string, AudioList.Param>();

		AudioList audioList = Resources.Load<AudioList> ("AudioXLS/AudioList");
		foreach (var v in audioList.sheets) {
			foreach (var w in v.list) {
				// Entries with version 0 are skipped. When a path repeats, the entry seen last
				// wins.
				if (w.version == 0) {
					continue;
				}
				downloadList [w.path] = w;
			}
		}
		return downloadList;
	}

	/// <summary>
	/// Records the completed version in memory only. Nothing is persisted until a subclass saves
	/// the dictionaries.
	/// </summary>
	public void LoaderSucceed(DlType type, string name, int version)
	{
		switch (type) {
		case DlType.RunParts:
			dictDownloaded [name] = version;
			break;
		case DlType.Audio:
			dictDownloadedAudio [name] = version;
			break;
		}
	}
	/// <summary>
	/// Removing the record makes the item count as stale on the next check, so a later run queues
	/// it again.
	/// </summary>
	public void LoaderFailed(DlType type, string name)
	{
		switch (type) {
		case DlType.RunParts:
			if (dictDownloaded.ContainsKey (name)) {
				dictDownloaded.Remove (name);
			}
			break;
		case DlType.Audio:
			if (dictDownloadedAudio.ContainsKey (name)) {
				dictDownloadedAudio.Remove (name);
			}
			break;
		}
	}

	protected void CleanUp()
	{
		GalmeNo.AssetLoader.UnloadAll ();
		AudioPlayer.ClearCache ();
		// Collects, waits for finalizers, then collects again, so objects released by finalizers
		// are reclaimed as well.
		GC.Collect ();
		GC.WaitForPendingFinalizers ();
		GC.Collect ();
		
	}

	protected class Loader
	{
		public delegate void LoadSucceed(DlType type, string name, int version);
		public delegate void LoadFailed(DlType type, string name);

		private class BundleInfo
		{
			public DlType type;
			public string name;
			public int version;
			public int checksum;

		}

		private LoadSucceed loadSucceed;
		private LoadFailed loadFailed;
		/// <summary>
		/// This queue is static, so every Loader instance takes items from this one queue.
		/// </summary>
		private static Queue<BundleInfo> queue = new Queue<BundleInfo>();
		private BundleInfo target = null;
		private bool isWorking = false;

		public Loader(LoadSucceed loadSucceed_, LoadFailed loadFailed_)
		{
			target = null;
			isWorking = false;
			loadSucceed = loadSucceed_;
			loadFailed = loadFailed_;
		}

		public static string url{ get; set; }
		public static int errorCount{ get; private set; }

		public static void Add(DlType type__, string bundleName, int bundleVersion, int checksum__)
		{
			queue.Enqueue (new BundleInfo() { type = type__, name = bundleName, version = bundleVersion, checksum = checksum__ });
		}
		public static void Clear()
		{
			queue.Clear();
			url = string.Empty;
			errorCount = 0;
		}
		
		public static int Count()
		{
			return queue.Count;
		}

		/// <summary>
		/// Returns true while this worker is busy or has just started an item, and false only when
		/// it is idle and the queue is empty. Callers OR the results over all workers to detect
		/// that everything is done.
		/// </summary>
		public bool Execution()
		{
			if (isWorking) {
				return true;
			}
			if (queue.Count == 0) {
				return false;
			}

			target = queue.Dequeue();
			isWorking = true;
			var abv = new AssetBundleVersion(target.name, target.version, target.checksum);
			// The callbacks read the target field, which stays fixed until isWorking is cleared.
			// Clearing isWorking lets the next Execution call dequeue, and each failure also
			// increments the shared errorCount.
			Util.AssetBundleDiskCacheOnly (abv, (fromCache) => {
				loadSucceed(target.type, target.name, target.version);
				isWorking = false;
			}, (errorMessage) => {
				loadFailed(target.type, target.name);
				isWorking = false;
				errorCount++;
			});
			return true;
		}
	}
}
