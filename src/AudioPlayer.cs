/*
 * Plays background music, sound effects and voice clips through one lazily created object that
 * survives scene loads and holds nine 2D audio sources, one per playback kind. Each public static
 * play call first checks its group's mute flag. It then goes to a private instance method that
 * picks the source and sheet and hands off to a Safety* helper. That helper makes sure the clip is
 * in the per-sheet cache, loading it from Resources or an asset bundle, and plays it once it
 * arrives. Mute and volume live on the sources themselves and are set per group. Preloading fills
 * the same cache in a coroutine, and clearing the cache cancels any preload first.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GalmeNo;



public class AudioPlayer
{

    //static instance
    private static volatile AudioPlayer instance__;
    private static object syncRoot__ = new object();
    public static AudioPlayer instance
    {
        get
        {
            // The fast path reads the volatile field without locking. The check is repeated inside
            // the lock so two threads arriving together still build only one player, and so only
            // one GameObject with its sources.
            if (instance__ != null) return instance__;
            lock (syncRoot__)
            {
                return instance__ ?? (instance__ = new AudioPlayer());
            }
        }
    }

    /// <summary>
    /// One AudioSource per kind. ONESHOT kinds layer clips on their own source, while BGM, SINGLE,
    /// DELAY and LOOP assign the clip and so replace whatever that source held.
    /// </summary>
    private enum SourceType
    {
        BGM, BGM_ONESHOT,
        SE_ONESHOT, SE_SINGLE, SE_DELAY, SE_LOOP,
        VOICE_ONESHOT, VOICE_SINGLE, VOICE_DELAY
    }

    //self
    private static GameObject self;
    /// <summary>
    /// Filled once in the constructor with every SourceType, so indexing by any member never
    /// misses.
    /// </summary>
    private static Dictionary<SourceType, AudioSource> sources;
    private static AudioList audioList;
    private static AudioList preloadList;
    /// <summary>
    /// Clip cache keyed first by sheet name (bgm, se, voice) and then by audio name. Both on-demand
    /// loads and preloading write here, and a stored null still counts as cached.
    /// </summary>
    private static Dictionary<string, Dictionary<string, AudioClip>> audioCache;
    /// <summary>
    /// Handle of the running preload coroutine, or null when none is running.
    /// </summary>
    private Coroutine coroutine;

    //constructor
    private AudioPlayer()
    {

        // self is assigned before the sources are built because AddAudioSource2D and the volume
        // setter both use it.
        self = new GameObject("AudioPlayer__");
        GameObject.DontDestroyOnLoad(self);

        sources = new Dictionary<SourceType, AudioSource>()
        {
            { SourceType.BGM,           AddAudioSource2D(true) },
            { SourceType.BGM_ONESHOT,   AddAudioSource2D() },
            { SourceType.SE_ONESHOT,    AddAudioSource2D() },
            { SourceType.SE_SINGLE,     AddAudioSource2D() },
            { SourceType.SE_DELAY,      AddAudioSource2D() },
            { SourceType.SE_LOOP,       AddAudioSource2D(true) },
            { SourceType.VOICE_ONESHOT, AddAudioSource2D() },
            { SourceType.VOICE_SINGLE,  AddAudioSource2D() },
            { SourceType.VOICE_DELAY,   AddAudioSource2D() }
        };

        audioCache = new Dictionary<string, Dictionary<string, AudioClip>>()
        {
            { "bgm", new Dictionary<string, AudioClip>() },
            { "se", new Dictionary<string, AudioClip>() },
            { "voice", new Dictionary<string, AudioClip>() }
        };

        // Master list used for on-demand lookups of path, version and checksum by sheet and audio
        // name.
        audioList = Resources.Load<AudioList>("AudioXLS/AudioList");

        // Runs after the sources exist, setting BGM and its one-shot source to 0.6 while the other
        // groups keep the AudioSource default volume.
        SetVolumeBGM(0.6f);

        // Adds the component that maps message topics to the static calls below.
        self.AddComponent<GalmeNo.Audio.AudioSubscriber>();
    }

    /// <summary>
    /// loop is true only for the BGM and SE_LOOP sources. A spatialBlend of 0 keeps every source
    /// fully 2D, so listener position does not matter.
    /// </summary>
    private static AudioSource AddAudioSource2D(bool loop = false)
    {
        var source = self.AddComponent<AudioSource>();
        source.bypassEffects = false;
        source.bypassListenerEffects = false;
        source.playOnAwake = false;
        source.spatialize = false;
        source.reverbZoneMix = 0f;
        source.spatialBlend = 0f;
        source.loop = loop;
        return source;
    }



    //static properties
    public static bool isPlayingBGM    { get { return instance.IsPlaying(SourceType.BGM); } }
    public static bool isPlayingSingleSE    { get { return instance.IsPlaying(SourceType.SE_SINGLE); } }
    public static bool isPlayingLoopSE    { get { return instance.IsPlaying(SourceType.SE_LOOP); } }
    public static bool isPlayingSingleVOICE { get { return instance.IsPlaying(SourceType.VOICE_SINGLE); } }
    public static bool isPlayingByAny   { get { return instance.IsPlayingByAny(); } }

    public static bool isPreloaded { get; private set; }

    public static bool muteBGM   { get { return instance.GetMuteBGM(); }   set { instance.SetMuteBGM(value); } }
    public static bool muteSE    { get { return instance.GetMuteSE(); }    set { instance.SetMuteSE(value); } }
    public static bool muteVOICE { get { return instance.GetMuteVOICE(); } set { instance.SetMuteVOICE(value); } }

    public static float volumeBGM   { get { return instance.GetVolumeBGM(); }   set { instance.SetVolumeBGM(value); } }
    public static float volumeSE    { get { return instance.GetVolumeSE(); }    set { instance.SetVolumeSE(value); } }
    public static float volumeVOICE { get { return instance.GetVolumeVOICE(); } set { instance.SetVolumeVOICE(value); } }



    //static functions
    public static void PlayBGM(string name)
    {
        // Checking mute here means a muted group never loads clips either, rather than loading and
        // staying silent.
        if (!muteBGM)
            instance.PlayBGM_Implements(name);
    }

    public static void PlayDelayedBGM(string name, float delayed)
    {
        if (!muteBGM)
            instance.PlayDelayedBGM_Implements(name, delayed);
    }

    public static void PlayOneShotBGM(string name)
    {
        if (!muteBGM)
            instance.PlayOneShotBGM_Implements(name);
    }

    public static void PlaySE(string name)
    {
        if (!muteSE)
            instance.PlaySE_Implements(name);
    }

    public static void PlaySingleSE(string name)
    {
        if (!muteSE)
            instance.PlaySingleSE_Implements(name);
    }

    public static void PlayDelayedSE(string name, float delayed)
    {
        if (!muteSE)
            instance.PlayDelayedSE_Implements(name, delayed);
    }

    public static void PlayLoopSE(string name)
    {
        if (!muteSE)
            instance.PlayLoopSE_Implements(name);
    }

    public static void PlayVOICE(string name)
    {
        if (!muteVOICE)
            instance.PlayVOICE_Implements(name);
    }

    public static void PlayDelayedVOICE(string name, float delayed)
    {
        if (!muteVOICE)
            instance.PlayDelayedVOICE_Implements(name, delayed);
    }

    public static void PlaySingleVOICE(string name)
    {
        if (!muteVOICE)
            instance.PlaySingleVOICE_Implements(name);
    }



    /// <summary>
    /// Stops are not gated by mute, so a muted loop can still be stopped.
    /// </summary>
    public static void StopBGM()
    {
        instance.StopBGM_Implements();
    }

    public static void StopLoopSE()
    {
        instance.StopLoopSE_Implements();
    }

    public static void ClearCache()
    {
        instance.ClearCache_Implements();
    }



    public static void PreLoad(string xlsName)
    {
        instance.PreLoad_Implements(xlsName);
    }

    public static void CancelPreLoad()
    {
        instance.CancelPreLoad_Implements();
    }



    //member functions
    private bool IsPlaying(SourceType type)
    {
        // Unity's == reports a destroyed GameObject as null, so each member method returns a
        // neutral default once the player object is gone.
        if (self == null) return false;
        return sources[type].isPlaying;
    }

    private bool IsPlayingByAny()
    {
        if (self == null) return false;
        return sources.Any((kv) => kv.Value.isPlaying);
    }

    // Properties of BGM
    private bool GetMuteBGM()
    {
        if (self == null) return false;
        // Mute is read from one representative source per group. This stays accurate because the
        // setter is the only writer and always writes the whole group together.
        return sources[SourceType.BGM].mute;
    }

    private void SetMuteBGM(bool mute)
    {
        if (self == null) return;
        sources[SourceType.BGM].mute =
        sources[SourceType.BGM_ONESHOT].mute = mute;
    }

    // Properties of SE
    private bool GetMuteSE()
    {
        if (self == null) return false;
        return sources[SourceType.SE_ONESHOT].mute;
    }

    private void SetMuteSE(bool mute)
    {
        if (self == null) return;
        // SE_LOOP belongs to the SE group, so muting SE silences a running loop without stopping
        // it.
        sources[SourceType.SE_ONESHOT].mute =
        sources[SourceType.SE_SINGLE].mute =
        sources[SourceType.SE_DELAY].mute =
        sources[SourceType.SE_LOOP].mute = mute;
    }

    // Properties of VOICE
    private bool GetMuteVOICE()
    {
        if (self == null) return false;
        return sources[SourceType.VOICE_ONESHOT].mute;
    }

    private void SetMuteVOICE(bool mute)
    {
        if (self == null) return;
        sources[SourceType.VOICE_ONESHOT].mute =
        sources[SourceType.VOICE_SINGLE].mute =
        sources[SourceType.VOICE_DELAY].mute = mute;
    }



    // Properties of BGM
    private float GetVolumeBGM()
    {
        if (self == null) return 0f;
        return sources[SourceType.BGM].volume;
    }

    private void SetVolumeBGM(float volume)
    {
        if (self == null) return;
        sources[SourceType.BGM].volume =
        sources[SourceType.BGM_ONESHOT].volume = volume;
    }

    // Properties of SE
    private float GetVolumeSE()
    {
        if (self == null) return 0f;
        return sources[SourceType.SE_ONESHOT].volume;
    }

    private void SetVolumeSE(float volume)
    {
        if (self == null) return;
        sources[SourceType.SE_ONESHOT].volume =
        sources[SourceType.SE_SINGLE].volume =
        sources[SourceType.SE_DELAY].volume =
        sources[SourceType.SE_LOOP].volume = volume;
    }

    // Properties of VOICE
    private float GetVolumeVOICE()
    {
        if (self == null) return 0f;
        return sources[SourceType.VOICE_ONESHOT].volume;
    }

    private void SetVolumeVOICE(float volume)
    {
        if (self == null) return;
        sources[SourceType.VOICE_ONESHOT].volume =
        sources[SourceType.VOICE_SINGLE].volume =
        sources[SourceType.VOICE_DELAY].volume = volume;
    }

    private void PlayBGM_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlay(sources[SourceType.BGM], "bgm", audioName);
    }

    private void PlayDelayedBGM_Implements(string audioName, float delayed)
    {
        if (self == null) return;
        // Shares the looping BGM source with PlayBGM, so the delayed track takes that source's
        // place.
        SafetyPlayDelayed(sources[SourceType.BGM], "bgm", audioName, delayed);
    }

    private void PlayOneShotBGM_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlayOneShot(sources[SourceType.BGM_ONESHOT], "bgm", audioName);
    }

    private void PlaySE_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlayOneShot(sources[SourceType.SE_ONESHOT], "se", audioName);
    }

    private void PlaySingleSE_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlay(sources[SourceType.SE_SINGLE], "se", audioName);
    }

    private void PlayDelayedSE_Implements(string audioName, float delayed)
    {
        if (self == null) return;
        SafetyPlayDelayed(sources[SourceType.SE_DELAY], "se", audioName, delayed);
    }

    private void PlayLoopSE_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlay(sources[SourceType.SE_LOOP], "se", audioName);
    }



    private void PlayVOICE_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlayOneShot(sources[SourceType.VOICE_ONESHOT], "voice", audioName);
    }

    private void PlayDelayedVOICE_Implements(string audioName, float delayed)
    {
        if (self == null) return;
        SafetyPlayDelayed(sources[SourceType.VOICE_DELAY], "voice", audioName, delayed);
    }

    private void PlaySingleVOICE_Implements(string audioName)
    {
        if (self == null) return;
        SafetyPlay(sources[SourceType.VOICE_SINGLE], "voice", audioName);
    }



    private void StopBGM_Implements()
    {
        // Goes through the static property so a destroyed player reports not playing and the
        // source is never touched.
        if (isPlayingBGM)
            sources[SourceType.BGM].Stop();
    }

    private void StopLoopSE_Implements()
    {
        if (isPlayingLoopSE)
            sources[SourceType.SE_LOOP].Stop();
    }

    private void ClearCache_Implements()
    {
        if (self == null) return;

        // Captured before CancelPreLoad, which resets isPreloaded to false.
        var wasPreloaded = isPreloaded;
        CancelPreLoad();

        var isPlaying = false;
        // Sources still playing keep their clip, and any playing source also blocks the unloading
        // below.
        foreach (var kv in sources) {
            if (kv.Value.isPlaying) { isPlaying = true; continue; }
            kv.Value.clip = null;
        }

        // Bundles are unloaded only when nothing is playing, so a playing clip's bundle is kept.
        // The preload list's bundles are released only if its preload had completed.
        if (!isPlaying) {
            foreach (var sheet in audioList.sheets) {
                foreach (var param in sheet.list) {
                    AssetLoader.Unload(param.path);
                }
            }
            if (wasPreloaded && preloadList != null) {
                foreach (var sheet in preloadList.sheets) {
                    foreach (var param in sheet.list) {
                        AssetLoader.Unload(param.path);
                    }
                }
                preloadList = null;
            }
        }
        // The cache is emptied whatever happened above, so the next play reloads through
        // CachingAudio.
        foreach (var kv in audioCache) kv.Value.Clear();
    }

    private void PreLoad_Implements(string xlsName)
    {
        // With every group muted nothing would be loaded, so preload is reported finished at once.
        if (muteBGM && muteSE && muteVOICE) {
            isPreloaded = true;
            return;
        }
        preloadList = Resources.Load<AudioList>(string.Format("AudioXLS/{0}", xlsName));
        // Runs after the new list is assigned but before the new coroutine starts, so only an
        // earlier run is stopped. It also resets isPreloaded until the new run completes.
        CancelPreLoad();
        coroutine = CoroutineProxy.Execution(PreLoadCoroutine(preloadList));
    }

    private void CancelPreLoad_Implements()
    {
        if (coroutine != null) {
            CoroutineProxy.Cancel(coroutine);
            coroutine = null;
        }
        isPreloaded = false;
    }

    /// <summary>
    /// Loads one asset bundle at a time into a shared sheet cache. finished is true while idle and
    /// false while a load is in flight. Either callback returns it to idle, and a failure leaves
    /// the cache untouched.
    /// </summary>
    private class Preloader
    {
        private string audioName;
        private Dictionary<string, AudioClip> cache;
        public Preloader()
        {
            finished = true;
        }

        public bool finished { get; private set; }

        public void Execution(string bundleName, int version, int checksum, string audioName,
                              Dictionary<string, AudioClip> cache)
        {
            this.audioName = audioName;
            this.cache = cache;
            finished = false;
            var asset = new AssetBundleVersion(bundleName, version, checksum);
            Util.AssetBundleLoadAsync(asset, OnSucceed, OnFailed);
        }

        private void OnSucceed(AssetBundle bundle, bool fromCache)
        {
            cache[audioName] = bundle.GetMainAsset<AudioClip>();
            finished = true;
        }

        private void OnFailed(string errorMessage)
        {
            finished = true;
        }
    }

    private IEnumerator PreLoadCoroutine(AudioList preloadList)
    {
        // Worker count is two when system memory, in megabytes, exceeds 512, otherwise one.
        var loaders = new Preloader[SystemInfo.systemMemorySize > 512 ? 2 : 1];

        var queue = new Queue<Pair<string, AudioList.Param>>();
        // Yielding here and after each queued entry spreads the reading of the list over frames.
        yield return null;

        foreach (var sheet in preloadList.sheets) {
            // Mute is checked as each sheet is reached, so a group muted while queuing is still
            // under way is skipped.
            if (muteBGM   && sheet.name.Equals("bgm"))   continue;
            if (muteSE    && sheet.name.Equals("se"))    continue;
            if (muteVOICE && sheet.name.Equals("voice")) continue;
            foreach (var param in sheet.list) {
                queue.Enqueue(Util.MakePair(sheet.name, param));
                yield return null;
            }
        }

        for (int i = 0; i < loaders.Length; ++i) {
            loaders[i] = new Preloader();
        }

        // At most one entry is dispatched per frame, and only when a worker is idle. For example,
        // five entries with two workers take at least five frames to dispatch.
        while (queue.Count > 0) {
            yield return null;
            var loader = loaders.Find(l => l.finished);
            if (loader == null) continue;
            var data = queue.Dequeue();
            var sheetName = data.first;
            var param = data.second;
            // Entries land in the on-demand cache under their name, so a later play of that name
            // is a cache hit and skips the audioList lookup.
            loader.Execution(param.path, param.version, param.checksum_android, param.name, audioCache[sheetName]);
        }

        while (loaders.Any(l => !l.finished)) yield return null;

        // Set only after every worker is idle again, including workers whose load failed.
        isPreloaded = true;
    }

    /// <summary>
    /// Reverse lookup from path to name in the master list, returning an empty string when the
    /// sheet or entry is absent.
    /// </summary>
    private string GetAudioName(string sheetName, string filePath)
    {
        var sheet = audioList.sheets.Find(s => s.name.Equals(sheetName));
        if (sheet == null) return string.Empty;
        var param = sheet.list.Find(p => p.path.Equals(filePath));
        if (param == null) return string.Empty;
        return param.name;
    }

    /// <summary>
    /// An empty string means unknown, and CachingAudio treats it as a reason to do nothing.
    /// </summary>
    private string GetAudioFilePath(string sheetName, string audioName)
    {
        if (audioList == null) return string.Empty;
        if (audioList.sheets == null) return string.Empty;
        var sheet = audioList.sheets.Find(s => s.name.Equals(sheetName));
        if (sheet == null) return string.Empty;
        var param = sheet.list.Find(p => p.name.Equals(audioName));
        if (param == null) return string.Empty;
        return param.path;
    }

    /// <summary>
    /// No null checks here. Callers reach this only after GetAudioFilePath found the same sheet and
    /// entry with the same first-match search.
    /// </summary>
    private int GetAudioVersion(string sheetName, string audioName)
    {
        var sheet = audioList.sheets.Find(s => s.name.Equals(sheetName));
        var param = sheet.list.Find(p => p.name.Equals(audioName));
        return param.version;
    }

    private int GetAudioCheckSum(string sheetName, string audioName)
    {
        var sheet = audioList.sheets.Find(s => s.name.Equals(sheetName));
        var param = sheet.list.Find(p => p.name.Equals(audioName));
        return param.checksum_android;
    }

    /// <summary>
    /// Calls completed once the clip is cached: at once on a hit or a version 0 entry, otherwise
    /// later from the bundle callback. An unknown name or a failed bundle load never calls it, so
    /// the play request is dropped.
    /// </summary>
    private void CachingAudio(string sheetName, string audioName, Action completed)
    {
        if (audioCache[sheetName].ContainsKey(audioName)) { completed(); return; }
        var path = GetAudioFilePath(sheetName, audioName);
        if (String.IsNullOrEmpty(path)) return;
        var version = GetAudioVersion(sheetName, audioName);
        var checksum = GetAudioCheckSum(sheetName, audioName);

        if (version == 0) {
            var audio = Resources.Load<AudioClip>(path);
            // Stored even if Resources.Load returned null, so a missing resource is not retried
            // until the cache is cleared. Play then skips the null clip.
            audioCache[sheetName][audioName] = audio;
            completed();
        } else {
            var asset = new AssetBundleVersion(path, version, checksum);
            // A failed load caches nothing, so the next request for this name tries again.
            Util.AssetBundleLoadAsync(asset, (bundle, fromCache) => {
                audioCache[sheetName][audioName] = bundle.GetMainAsset<AudioClip>();
                completed();
            }, (errorMessage) => {
            });
        }
    }

    private void SafetyPlay(AudioSource source, string sheetName, string audioName)
    {
        CachingAudio(sheetName, audioName, () => {
            Play(source, audioCache[sheetName][audioName]);
        });
    }

    private void SafetyPlayDelayed(AudioSource source, string sheetName, string audioName, float delayed)
    {
        // Real time is used, so the wait is unaffected by Time.timeScale.
        var beginTime = Time.realtimeSinceStartup;
        CachingAudio(sheetName, audioName, () => {
            // The load time is subtracted so the sound starts near the requested moment. A 2
            // second delay with a 0.5 second load plays 1.5 seconds later, and with a 3 second
            // load the remainder is clamped to 0 and it plays at once.
            delayed -= Time.realtimeSinceStartup - beginTime;
            PlayDelayed(source, audioCache[sheetName][audioName], Mathf.Max(0f, delayed));
        });
    }

    private void SafetyPlayOneShot(AudioSource source, string sheetName, string audioName)
    {
        CachingAudio(sheetName, audioName, () => {
            PlayOneShot(source, audioCache[sheetName][audioName]);
        });
    }

    /// <summary>
    /// Assigning the clip and calling Play restarts this source, replacing whatever it held.
    /// </summary>
    private void Play(AudioSource source, AudioClip audio)
    {
        if (audio == null) return;
        source.clip = audio;
        source.Play();
    }

    private void PlayDelayed(AudioSource source, AudioClip audio, float delayed)
    {
        if (audio == null) return;
        source.clip = audio;
        source.PlayDelayed(delayed);
    }

    /// <summary>
    /// PlayOneShot leaves source.clip unset and layers over earlier one-shots, with the source's
    /// own volume passed as the scale argument.
    /// </summary>
    private void PlayOneShot(AudioSource source, AudioClip audio)
    {
        if (audio == null) return;
        source.PlayOneShot(audio, source.volume);
    }

    //when AUDIO_PLAYER_IMPLEMENTS_LOGOUT defined
    [System.Diagnostics.Conditional("AUDIO_PLAYER_IMPLEMENTS_LOGOUT")]
    private static void Logout(object message)
    {
    }

    //when AUDIO_PLAYER_IMPLEMENTS_LOGOUT defined
    [System.Diagnostics.Conditional("AUDIO_PLAYER_IMPLEMENTS_LOGOUT")]
    private static void Logout(object message, UnityEngine.Object context)
    {
    }
}
