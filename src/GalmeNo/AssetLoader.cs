/*
 * Loads asset bundles by lowercase name from an in-memory cache, else from a .ab file under
 * Application.temporaryCachePath, else by downloading them, writing the bytes to that file on a
 * worker thread after a checksum check. Each in-flight request is a LoadAgent (LoadAsync) or a
 * CacheAgent (DiskCacheOnly, which only fills the file), held in a static dictionary by bundle
 * name, so repeat requests join the running agent. Results reach callbacks or Publisher topics. An
 * agent leaves its dictionary before its events fire and drops its listeners a frame later;
 * Cancel, Unload and UnloadAll stop agents and free cached bundles.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Kuchen;

/*  AssetBundle読み込みのヘルパー
*/

namespace GalmeNo {
    public class AssetLoader {

        /// <summary>
        /// Holds the one validation pass that may run at a time; IsExecutingValidation sets it back
        /// to null once the pass ends.
        /// </summary>
        private static AssetBundleValidator validator = null;
        /// <summary>
        /// Keys are lowercased bundle names; an entry lives from agent creation until its coroutine
        /// finishes, fails or is cancelled, and isRunning counts these entries.
        /// </summary>
        private static Dictionary<string, LoadAgent> loadAgents = new Dictionary<string, LoadAgent>();
        /// <summary>
        /// Follows the same lifetime rules for DiskCacheOnly requests, which fill the disk cache
        /// without loading a bundle into memory.
        /// </summary>
        private static Dictionary<string, CacheAgent> cacheAgents = new Dictionary<string, CacheAgent>();

        public static void InitializeThreadPool()
        {   
            // Pins the pool at one thread per processor, which bounds all thread-pool work,
            // including the writer and validator jobs.
            ThreadPool.SetMinThreads (SystemInfo.processorCount, SystemInfo.processorCount);
            ThreadPool.SetMaxThreads (SystemInfo.processorCount, SystemInfo.processorCount);
        }

        public static bool ExistsDiskCache(string bundleName)
        {
            // Example: bundle UI_Main is looked up as temporaryCachePath/ui_main.ab, the file name
            // the download path writes.
            string path = string.Format("{0}/{1}.ab", Application.temporaryCachePath, bundleName.ToLower());
            return File.Exists(path);
        }

        public static void StartValidation(Dictionary<string, int> checksumPairList)
        {
            // A request made while a pass is still running is ignored, and its dictionary is not
            // checked.
            bool alreadyStarted = IsExecutingValidation();
            if(alreadyStarted){
				return;
			}
            validator = new AssetBundleValidator(checksumPairList);
        }

        public static bool IsExecutingValidation()
        {
            if(validator != null && validator.isRunning){
				return true;
			}
			// Clearing the field here lets a finished validator be collected and a new pass start.
			validator = null;
			return false;
        }

		public static void CleanTemporaryFile()
		{
			// Clears Unity's own bundle cache as well as the *.temporary files in
			// temporaryCachePath.
			Caching.CleanCache();
			ClearDiscCacheImpl("*.temporary");
		}

		public static void ClearDiskCache()
		{
			ClearDiscCacheImpl("*.ab");
		}

        public static void DiskCacheOnly(string baseURL, string bundleName, int version, int checksum, UnityAction<bool> succeed, UnityAction<string> failed)
        {
            DiskCacheOnly(baseURL, bundleName, version, checksum, succeed, failed, DefaultTimeoutSeconds);
        }

        public static void DiskCacheOnly(string baseURL, string bundleName, int version, int checksum, UnityAction<bool> succeed, UnityAction<string> failed, float timeout)
        {
            // Lowercasing keeps dictionary keys and file names consistent however the caller
            // spells the name.
            bundleName = bundleName.ToLower();
            
            // A download already running for this name gains the new callbacks, so one download
            // answers every caller.
            if(cacheAgents.ContainsKey(bundleName)){
                cacheAgents[bundleName].succeed.AddListener(succeed);
                cacheAgents[bundleName].failed.AddListener(failed);
                return;
            }

            StartDiskCache(baseURL, bundleName, version, checksum, succeed, failed, timeout);
        }

		public static void DiskCacheOnly(string baseURL, string bundleName, int version, int checksum)
        {
            DiskCacheOnly(baseURL, bundleName, version, checksum, DefaultTimeoutSeconds);
        }

        private static void ClearDiscCacheImpl(string path)
        {
            // The argument is a search pattern, matched only in the top level of
            // temporaryCachePath and not in subfolders.
            string[] files = Directory.GetFiles(Application.temporaryCachePath, path);
            for(int i = 0; i < files.Length; i++){
                File.Delete(files[i]);
            }
        }

		public static void DiskCacheOnly(string baseURL, string bundleName, int version, int checksum, float timeout)
        {
            bundleName = bundleName.ToLower();
            
            // A repeat request makes the running download publish its topics, once per download.
            if(cacheAgents.ContainsKey(bundleName)){
                CacheAgent running = cacheAgents[bundleName];
                if(!running.publishesTopics){
                    string succeedTopic = Topic.AssetLoader.DiskCacheOnly.Succeed(bundleName);
                    string failedTopic = Topic.AssetLoader.DiskCacheOnly.Failed(bundleName);
                    running.succeed.AddListener((bool fromCache) => { Publisher.Publish<bool>(succeedTopic, fromCache); });
                    running.failed.AddListener((string errorMessage) => { Publisher.Publish<string>(failedTopic, errorMessage); });
                    running.publishesTopics = true;
                }
                return;
            }

            StartDiskCache(baseURL, bundleName, version, checksum, timeout);
        }

        private static void StartDiskCache(string baseURL, string bundleName, int version, int checksum, UnityAction<bool> succeed, UnityAction<string> failed, float timeout)
        {
            // Example: base X, bundle ui and version 3 give X/ui.android.unity3d?v=3, and the
            // request then appends &p=l.
            string url = string.Format(stringFormatBase, baseURL, bundleName, version);
            
            // DiskCacheImpl is an iterator method, so it never returns null and the agent is
            // always registered here.
            CacheAgent cacheAgent = CacheAgent.Create(DiskCacheImpl(string.Format("{0}&p=l", url), bundleName, checksum, timeout), succeed, failed);
            if(cacheAgent != null){
                cacheAgents.Add(bundleName, cacheAgent);
            }
        }
        
        private static string stringFormatBase{
            get{
                // Format arguments are the base URL, the lowercased bundle name and the version.
                return "{0}/{1}.android.unity3d?v={2}";
            }
        }

        private static IEnumerator DiskCacheImpl(string url, string bundleName, int checksum, float timeout)
        {
            // The using block disposes the WWW once the download and the disk write have finished.
            using(WWW www = new WWW(url))
            {
                IEnumerator downloader = DownloadAndDiskCaching(www, bundleName, checksum, timeout);
                while(downloader.MoveNext()){
                    yield return downloader.Current;
                }

                // DownloadAndDiskCaching ends by yielding its result: an error message, or an
                // empty string on success.
                string errorMessage = (string)downloader.Current;
                downloader = null;
                
                // The agent is removed before its events fire, so a listener that asks for the
                // same bundle again starts a new download instead of joining this finished one.
                CacheAgent agent = cacheAgents[bundleName] as CacheAgent;
                cacheAgents.Remove(bundleName);
                if(!string.IsNullOrEmpty(errorMessage)){
                    agent.failed.Invoke(errorMessage);
                }
                else{
                    // false because the bytes came from the network, not from memory.
                    agent.succeed.Invoke(false);
                }

                yield return null;

                agent.Release();
                agent = null;
            }
        }

        private static void StartDiskCache(string baseURL, string bundleName, int version, int checksum, float timeout)
        {
            string url = string.Format(stringFormatBase, baseURL, bundleName, version);
            string succeedTopic = Topic.AssetLoader.DiskCacheOnly.Succeed(bundleName);
            string failedTopic = Topic.AssetLoader.DiskCacheOnly.Failed(bundleName);
            
            CacheAgent cacheAgent = CacheAgent.Create(DiskCacheImpl(string.Format("{0}&p=l", url), bundleName, checksum, timeout), 
                (bool fromCache) => { Publisher.Publish<bool>(succeedTopic, fromCache); }, 
                (string errorMessage) => { Publisher.Publish<string>(failedTopic, errorMessage); } 
            );
            if(cacheAgent != null){
                // Marked so that a later topic-style DiskCacheOnly call for this name does not
                // attach a second pair of publishers.
                cacheAgent.publishesTopics = true;
                cacheAgents.Add(bundleName, cacheAgent);
            }
        }

        public static void LoadAsync(string baseURL, string bundleName, int version, int checksum, UnityAction<AssetBundle, bool> succeed, UnityAction<string> failed)
        {
            LoadAsync(baseURL, bundleName, version, checksum, succeed, failed, DefaultTimeoutSeconds);
        }

        public static void LoadAsync(string baseURL, string bundleName, int version, int checksum, UnityAction<AssetBundle, bool> succeed, UnityAction<string> failed, float timeout)
        {
            bundleName = bundleName.ToLower();
            
            // A bundle already in memory answers synchronously with fromCache true, and no agent
            // is created.
            if(AssetBundleCache.Contains(bundleName))
            {
                succeed.Invoke(AssetBundleCache.Get(bundleName), true);
                return;
            }

            // Joins a running load, so the extra callbacks receive the same bundle or error as the
            // first caller's.
            if(loadAgents.ContainsKey(bundleName)){
                loadAgents[bundleName].succeed.AddListener(succeed);
                loadAgents[bundleName].failed.AddListener(failed);
                return;
            }

            StartDownload(baseURL, bundleName, version, checksum, succeed, failed, timeout);
        }

        public static void LoadAsync(string baseURL, string bundleName, int version, int checksum)
        {
            LoadAsync(baseURL, bundleName, version, checksum, DefaultTimeoutSeconds);
        }

        public static void LoadAsync(string baseURL, string bundleName, int version, int checksum, float timeout)
        {
            bundleName = bundleName.ToLower();

            if(AssetBundleCache.Contains(bundleName))
            {
                string succeedTopic = Topic.AssetLoader.LoadAsync.Succeed(bundleName);
                // Published synchronously, so subscribers must already be registered on this topic
                // to receive it.
                Publisher.Publish<AssetBundle, bool>(succeedTopic, AssetBundleCache.Get(bundleName), true);
                return;
            }

            if(loadAgents.ContainsKey(bundleName)){
                LoadAgent running = loadAgents[bundleName];
                // publishesTopics stops the publishing listeners from being added twice, which
                // would publish each result twice.
                if(!running.publishesTopics){
                    string succeedTopic = Topic.AssetLoader.LoadAsync.Succeed(bundleName);
                    string failedTopic = Topic.AssetLoader.LoadAsync.Failed(bundleName);
                    running.succeed.AddListener((AssetBundle bundle, bool fromCache) => { Publisher.Publish<AssetBundle, bool>(succeedTopic, bundle, fromCache); });
                    running.failed.AddListener((string errorMessage) => { Publisher.Publish<string>(failedTopic, errorMessage); });
                    running.publishesTopics = true;
                }
                return;
            }

            StartDownload(baseURL, bundleName, version, checksum, timeout);
        }

        public static void Cancel(string bundleName)
        {
            bundleName = bundleName.ToLower();

            if(loadAgents.ContainsKey(bundleName))
            {
                // Cancel stops the coroutine and clears its listeners, so waiting callers get
                // neither success nor failure.
                loadAgents[bundleName].Cancel();
                loadAgents.Remove(bundleName);
            }
            // A name can have both a load request and a disk-cache request, so both dictionaries
            // are checked.
            if(cacheAgents.ContainsKey(bundleName)){
                cacheAgents[bundleName].Cancel();
                cacheAgents.Remove(bundleName);
            }
        }

        public static void Unload(string bundleName)
        {
            bundleName = bundleName.ToLower();

            Cancel(bundleName);
            // Removing from the cache calls Unload(false), so objects already loaded from the
            // bundle stay in memory, whereas UnloadAll uses Unload(true).
            AssetBundleCache.Remove(bundleName);
        }

        public static void UnloadAll()
        {
            foreach(var loader in loadAgents){
                loader.Value.Cancel();
            }
            foreach(var loader in cacheAgents){
                loader.Value.Cancel();
            }
            loadAgents.Clear();
            cacheAgents.Clear();
            // Clear unloads every cached bundle with Unload(true), which also destroys assets
            // loaded from them.
            AssetBundleCache.Clear();
        }

        public static bool isRunning { 
            get { 
                // AssetSweeper polls this and waits until both dictionaries are empty before it
                // unloads unused assets.
                return loadAgents.Count > 0 || cacheAgents.Count > 0; 
            } 
        }
        
        private static void StartDownload(string baseURL, string bundleName, int version, int checksum, UnityAction<AssetBundle, bool> succeed, UnityAction<string> failed, float timeout)
        {
            string url = string.Format(stringFormatBase, baseURL, bundleName, version);

            LoadAgent loadAgent = LoadAgent.Create(DownloadImpl(url, bundleName, checksum, timeout), succeed, failed);
            if(loadAgent != null){
                loadAgents.Add(bundleName, loadAgent);
            }
        }

        private static IEnumerator DownloadImpl(string url, string bundleName, int checksum, float timeout)
        {
            // Delays the lookup below until StartDownload has added this agent to loadAgents,
            // since the coroutine starts inside the LoadAgent constructor.
            yield return null;

            LoadAgent agent = loadAgents[bundleName] as LoadAgent;
            
            //ディスクキャッシュからAssetBundle生成
            Logout("読み込み開始: " + bundleName);
            // Loads a .ab file left by an earlier download asynchronously, without using the
            // network.
            AssetBundleCreateRequest abcRequest = GetAssetBundleCreateRequest(bundleName);
            if(abcRequest != null)
            {
                Logout("ディスクキャッシュを使用: " + bundleName);
                // Stored so that Cancel can unload the bundle if the request is cancelled while
                // this load is pending.
                agent.pendingRequest = abcRequest;
                yield return abcRequest;
                agent.pendingRequest = null;
                AssetBundle assetBundle = abcRequest.assetBundle;
                abcRequest = null;
                // A null bundle falls through to a fresh download, whose writer deletes and
                // replaces the file.
                if(assetBundle != null)
                {
                    //AssetBundle生成完了
                    AssetBundleCache.Set(bundleName, assetBundle);
                    loadAgents.Remove(bundleName);
                    
                    //Event呼び出し
                    agent.succeed.Invoke(assetBundle, false);

                    yield return null;

                    agent.Release();
                    agent = null;

                    Logout("ディスクキャッシュ読み込み完了: " + bundleName);
                    yield break;
                }
            }
            
            //サーバからダウンロード
            Logout("サーバからダウンロード: " + bundleName);
            using(WWW www = new WWW(url))
            {
                IEnumerator downloader = DownloadAndDiskCaching(www, bundleName, checksum, timeout);
                while(downloader.MoveNext()){
                    yield return downloader.Current;
                }
                string errorMessage = (string)downloader.Current;
                downloader = null;
                // Covers WWW errors, timeouts and checksum mismatches; in each case the bundle is
                // neither cached in memory nor left on disk.
                if(!string.IsNullOrEmpty(errorMessage)){
                    loadAgents.Remove(bundleName);
                    agent.failed.Invoke(errorMessage);
                
                    yield return null;

                    agent.Release();
                    agent = null;

                    Logout("サーバからダウンロード 失敗:" + bundleName + " " + errorMessage);
                    yield break;
                }

                // Built from the downloaded bytes in memory, not from the file just written.
                AssetBundle assetBundle = www.assetBundle;
                if(assetBundle == null){
                    // The download succeeded and the file is on disk, but no bundle could be built
                    // from the bytes.
                    errorMessage = "Create AssetBundle Failed.";
                    loadAgents.Remove(bundleName);
                    agent.failed.Invoke(errorMessage);
                    
                    yield return null;

                    agent.Release();
                    agent = null;

                    Logout("サーバからダウンロード 失敗:" + bundleName + " " + errorMessage);
                    yield break;
                }
                
                //AssetBundle生成完了
                AssetBundleCache.Set(bundleName, assetBundle);
                // Removed before succeed fires, so listeners that call LoadAsync again hit the
                // memory cache at once.
                loadAgents.Remove(bundleName);

                Logout("サーバからダウンロード 成功:" + bundleName);
                
                //Event呼び出し
                agent.succeed.Invoke(assetBundle, false);

                yield return null;

                agent.Release();
                agent = null;
            }
        }

        private static void StartDownload(string baseURL, string bundleName, int version, int checksum, float timeout)
        {
            string url = string.Format(stringFormatBase, baseURL, bundleName, version);
            string succeedTopic = Topic.AssetLoader.LoadAsync.Succeed(bundleName);
            string failedTopic = Topic.AssetLoader.LoadAsync.Failed(bundleName);

            LoadAgent loadAgent = LoadAgent.Create(DownloadImpl(url, bundleName, checksum, timeout), 
                (AssetBundle bundle, bool fromCache) => { Publisher.Publish<AssetBundle, bool>(succeedTopic, bundle, fromCache); }, 
                (string errorMessage) => { Publisher.Publish<string>(failedTopic, errorMessage);});
            if(loadAgent != null){
                // Marked so that a later topic-style LoadAsync for this name skips adding a second
                // pair of publishers.
                loadAgent.publishesTopics = true;
                loadAgents.Add(bundleName, loadAgent);
            }
        }



        private static IEnumerator DownloadAndDiskCaching(WWW www, string bundleName, int checksum, float timeout)
        {
            // Yields null each frame until the download ends or times out.
            IEnumerator connector = DownloadCheckForTimeOutWWW(www, timeout);
            while(connector.MoveNext()){
                yield return connector.Current;
            }
            connector = null;

            // A timeout produces no WWW error but leaves isDone false, which
            // GetDownloadErrorMessage turns into Connection TimeOut.
            string errorMessage = GetDownloadErrorMessage(www);
            if(!string.IsNullOrEmpty(errorMessage)){
                yield return errorMessage;
                yield break;
            }

            // The bytes are checked and written on a worker thread, and this loop waits one frame
            // per poll.
            using(IEnumerator<bool> writer = WriteCacheAssetBundleCoroutine(bundleName, www.bytes, checksum)){
                while(writer.MoveNext()){
                    yield return null;
                }
                // The writer's last value is true on a checksum mismatch.
                if(writer.Current == true){
                    yield return "CheckSum Error.";
                    yield break;
                }
            }
            
            Logout("キャッシュ書込 成功:" + bundleName);
            // The empty string is the success result that callers test with string.IsNullOrEmpty.
            yield return string.Empty;
        }

        private static IEnumerator DownloadCheckForTimeOutWWW(WWW www, float timeout)
        {
            // Uses real time, which Time.timeScale does not affect: with a timeout of 60 started
            // at 10 s, polling stops at 70 s. The caller's using block disposes the WWW
            // afterwards.
            float timelimit = Time.realtimeSinceStartup + timeout;
            while(!www.isDone && timelimit > Time.realtimeSinceStartup) {
				yield return null;
			}
        }

        private static AssetBundleCreateRequest GetAssetBundleCreateRequest(string bundleName)
        {
            // Matches the file name WriteCacheAssetBundleCoroutine writes; the callers have
            // already lowercased bundleName.
            string path = string.Format("{0}/{1}.ab", Application.temporaryCachePath, bundleName).Replace('\\', '/');

            if(File.Exists(path)){
                return AssetBundle.LoadFromFileAsync(path);
            }
            return null;
        }

        private static IEnumerator<bool> WriteCacheAssetBundleCoroutine(string bundleName, byte[] assetBundleBytes, int checksum)
        {
            string path = string.Format("{0}/{1}.ab", Application.temporaryCachePath, bundleName).Replace('\\', '/');

            // The writer starts its worker in the constructor; if the worker cannot start,
            // isRunning is false at once and the flag read below is false.
            AssetBundleWriter writer = new AssetBundleWriter(path, assetBundleBytes, checksum);
            
            while(writer.isRunning)
            {
                // false while writing; the last value yielded is the real result, true for a
                // checksum mismatch.
                yield return false;
            }

            bool isChecksumError = writer.isChecksumError;
            writer = null;

            yield return isChecksumError;
        }

        private static string GetDownloadErrorMessage(WWW www)
        {
            // Order matters: a transport error takes precedence over the timeout message, and null
            // means success.
            if(www.error != null){
                return www.error;
            }
            if(!www.isDone){
                return "Connection TimeOut.";
            }
            return null;
        }

        /// <summary>
        /// Tracks one LoadAsync request: its listener events, the running coroutine and any pending
        /// disk load, for Cancel.
        /// </summary>
        private class LoadAgent {
            public  SucceedEvent   succeed { get; private set; }
            public  FailedEvent     failed { get; private set; }
            
            private Coroutine       coroutine;
            /// <summary>
            /// True once topic-publishing listeners are attached.
            /// </summary>
            public  bool            publishesTopics;
            public  AssetBundleCreateRequest pendingRequest;

            private LoadAgent(IEnumerator enumerator, UnityAction<AssetBundle, bool> succeed, UnityAction<string> failed){
                this.succeed = new SucceedEvent();
                this.failed = new FailedEvent();
                this.succeed.AddListener(succeed);
                this.failed.AddListener(failed);
                // The coroutine starts here, before the caller stores the agent in loadAgents.
                coroutine = CoroutineProxy.Execution(enumerator);
            }
            
            public static LoadAgent Create(IEnumerator enumerator, UnityAction<AssetBundle, bool> succeed, UnityAction<string> failed)
            {
                if(enumerator == null){
                    return null;
                }
                return new LoadAgent(enumerator, succeed, failed);
            }

            public void Cancel()
            {
                // If a disk load is pending, its bundle is unloaded with Unload(false), so a
                // cancelled load does not keep it loaded.
                if(pendingRequest != null){
                    AssetBundle bundle = pendingRequest.assetBundle;
                    if(bundle != null){
                        bundle.Unload(false);
                    }
                    pendingRequest = null;
                }
                if(coroutine != null){
                    CoroutineProxy.Cancel(coroutine);
                    coroutine = null;
                }
                // Clearing the listeners means no callback fires for a cancelled request.
                Release();
            }
            
            public void Release()
            {
                // The null checks let Release run a second time without error, for example from
                // Cancel after a normal finish.
                if(succeed != null){
                    succeed.RemoveAllListeners();
                    succeed = null;
                }
                if(failed != null){
                    failed.RemoveAllListeners();
                    failed = null;
                }
            }
        }
        /// <summary>
        /// Does the same work as LoadAgent for DiskCacheOnly requests, which have no pending disk
        /// load to unload.
        /// </summary>
        private class CacheAgent {
            public  DownloadSucceedEvent succeed { get; private set; }
            public  FailedEvent          failed { get; private set; }

            private Coroutine   coroutine;
            public  bool        publishesTopics;

            private CacheAgent(IEnumerator enumerator, UnityAction<bool> succeed, UnityAction<string> failed){
                this.succeed = new DownloadSucceedEvent();
                this.failed = new FailedEvent();
                this.succeed.AddListener(succeed);
                this.failed.AddListener(failed);
                coroutine = CoroutineProxy.Execution(enumerator);
            }

            public static CacheAgent Create(IEnumerator enumerator, UnityAction<bool> succeed, UnityAction<string> failed)
            {
                if(enumerator == null){
                    return null;
                }
                return new CacheAgent(enumerator, succeed, failed);
            }

            public void Cancel()
            {
                if(coroutine != null){
                    CoroutineProxy.Cancel(coroutine);
                    coroutine = null;
                }
                Release();
            }

            public void Release()
            {
                if(succeed != null){
                    succeed.RemoveAllListeners();
                    succeed = null;
                }
                if(failed != null){
                    failed.RemoveAllListeners();
                    failed = null;
                }
            }
        }

        private class DownloadSucceedEvent : UnityEvent<bool> {}
        private class SucceedEvent : UnityEvent<AssetBundle, bool> {}
        private class FailedEvent : UnityEvent<string> {}

        

        enum URIType { StreamingAssets, Download }



        /// <summary>
        /// 処理データ
        /// </summary>
        private class AssetBundleCache
        {
            /// <summary>
            /// Double-checked locking: the volatile field lets the unlocked read see a fully built
            /// instance, and the lock ensures only one is created.
            /// </summary>
            private static volatile AssetBundleCache instance__;
            private static object syncRoot__ = new object();
            
            private AssetBundleCache() {
                store = new Dictionary<string, AssetBundle>();
            }

            public static AssetBundleCache instance {
                get {
                    if(instance__ != null){
                        return instance__;
                    }
                    lock(syncRoot__){
                        return instance__ ?? (instance__ = new AssetBundleCache());
                    }
                }
            }

            /// <summary>
            /// Static, yet assigned by the instance constructor; every public member goes through
            /// instance, so the dictionary exists before first use.
            /// </summary>
            private static Dictionary<string, AssetBundle> store{ get; set; }

            public static void Set(string key, AssetBundle bundle)
            {
                instance.SetImpl(key, bundle);
            }

            public static AssetBundle Get(string key)
            {
                return instance.GetImpl(key);
            }

            public static bool Contains(string key)
            {
                return instance.ContainsImpl(key);
            }

            public static bool Remove(string key)
            {
                return instance.RemoveImpl(key);
            }

            public static void Clear()
            {
                instance.ClearImpl();
            }

            private void SetImpl(string key, AssetBundle bundle)
            {
                store[key] = bundle;
            }

            private AssetBundle GetImpl(string key)
            {
                // Throws KeyNotFoundException for an unknown key, so callers check Contains first.
                return store[key] as AssetBundle;
            }

            private bool ContainsImpl(string key)
            {
                // A null entry, including a destroyed bundle that Unity's == treats as null,
                // counts as absent, so LoadAsync loads the bundle again.
                return store.ContainsKey(key) && store[key] != null;
            }

            private bool RemoveImpl(string key)
            {
                if(Contains(key)){
                    // Unload(false) frees the bundle but keeps objects already loaded from it.
                    store[key].Unload(false);
                }
                return store.Remove(key);
            }

            private void ClearImpl()
            {
                // Null entries are skipped; the rest are unloaded with Unload(true), which also
                // destroys objects loaded from them.
                foreach(var bundle in store){
                    if(bundle.Value == null){
                        continue;
                    }
                    bundle.Value.Unload(true);
                }
                store.Clear();
            }
        }

        /// <summary>
        /// Seconds of real time allowed for a download before it fails with Connection TimeOut.
        /// </summary>
        private const float DefaultTimeoutSeconds = 60.0f;

        [System.Diagnostics.Conditional("ASSET_LOADER_LOGOUT")]
        public static void LogoutCacheAgents()
        {
            foreach(var agent in cacheAgents){
                
            }
        }

        [System.Diagnostics.Conditional("ASSET_LOADER_LOGOUT")]
        public static void LogoutLoadAgents()
        {
            foreach(var agent in loadAgents){
                
            }
        }

        /// <summary>
        /// Calls to these, including the progress messages in DownloadImpl, are dropped from builds
        /// unless ASSET_LOADER_LOGOUT is defined.
        /// </summary>
        [System.Diagnostics.Conditional("ASSET_LOADER_LOGOUT")]
        private static void Logout(object message){}
        [System.Diagnostics.Conditional("ASSET_LOADER_LOGOUT")]
        private static void Logout(object message, UnityEngine.Object context){}

    }
}
