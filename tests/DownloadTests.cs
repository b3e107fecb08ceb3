using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GalmeNo;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Asset bundle download rules: which master rows the Title downloads, when the download is
    /// skipped (prefs record + cache files), and the checksum that guards the cache files.
    /// </summary>
    [TestFixture]
    public class DownloadTests
    {
        class Probe : DownloadBase
        {
            public bool NeedsDownload() { return IsDownload(); }
            public int Queue(Predicate<string> ignore)
            {
                MakeLoader(ignore);
                int n = Loader.Count();
                Loader.Clear();
                return n;
            }
        }

        const string Bundles = @"{""asset_bundle_version"":[
            {""type_id"":10,""no"":1,""download_type"":1,""bundle_name"":""bg_01"",""version"":2,""priority"":1,""checksum_android"":0},
            {""type_id"":20,""no"":1,""download_type"":1,""bundle_name"":""Player105"",""version"":1,""priority"":1,""checksum_android"":0},
            {""type_id"":20,""no"":2,""download_type"":1,""bundle_name"":""Player200"",""version"":1,""priority"":1,""checksum_android"":0},
            {""type_id"":30,""no"":1,""download_type"":1,""bundle_name"":""Supporter7"",""version"":1,""priority"":1,""checksum_android"":0},
            {""type_id"":30,""no"":2,""download_type"":1,""bundle_name"":""Supporter8"",""version"":1,""priority"":1,""checksum_android"":0}]}";

        static readonly string[] Kept = { "bg_01", "Player105", "Supporter7" };
        GameObject host;

        static string CacheFile(string bundle)
        {
            return Path.Combine(Application.temporaryCachePath, bundle.ToLower() + ".ab");
        }

        static void Wait(Func<bool> running)
        {
            var limit = DateTime.Now.AddSeconds(5);
            while (running() && DateTime.Now < limit) Thread.Sleep(5);
            Assert.IsFalse(running(), "worker did not finish");
        }

        // Fletcher-style sum over all bytes: a += byte, b += a, both mod 256, checksum (a << 8) | b.
        static int Checksum(byte[] bytes)
        {
            int a = 0, b = 0;
            foreach (var x in bytes) { a = (a + x) & 255; b = (b + a) & 255; }
            return (a << 8) | b;
        }

        [TearDown]
        public void CleanUp()
        {
            if (host != null) UnityEngine.Object.DestroyImmediate(host);
            GamePlayerPrefs.Delete(GamePlayerPrefs.AssetBundleDownloadType1);
            foreach (var name in Kept) File.Delete(CacheFile(name));
            TestData.Reset();
        }

        // Cosplay/supporter animations are fetched only for the equipped card (or mutate card) and
        // supporter; nothing is fetched when the prefs record has every bundle at its version and
        // its cache file exists; one stale or missing bundle re-queues the whole list.
        [Test]
        public void DownloadList_SkipsOtherAnimationsAndUpToDateBundles()
        {
            TestData.Install(TestData.Master(Bundles));
            GameData.userData = TestData.User("equip_card_id", "105", "mutate_card_id", "0", "equip_character_id", "7");
            host = new GameObject("DownloadController");
            var probe = host.AddComponent<Probe>();

            Assert.IsTrue(probe.NeedsDownload());
            Assert.AreEqual(3, probe.Queue(null));
            Assert.AreEqual(2, probe.Queue(name => name == "bg_01"));

            var record = new Dictionary<string, object> { { "bg_01", 2 }, { "Player105", 1 }, { "Supporter7", 1 } };
            GamePlayerPrefs.SaveDict(GamePlayerPrefs.AssetBundleDownloadType1, record);
            foreach (var name in Kept) File.WriteAllBytes(CacheFile(name), new byte[] { 1 });
            Assert.IsFalse(probe.NeedsDownload());
            Assert.AreEqual(0, probe.Queue(null));

            GamePlayerPrefs.SaveDictValue(GamePlayerPrefs.AssetBundleDownloadType1, "bg_01", "1");
            Assert.IsTrue(probe.NeedsDownload());
            Assert.AreEqual(3, probe.Queue(null));

            GamePlayerPrefs.SaveDictValue(GamePlayerPrefs.AssetBundleDownloadType1, "bg_01", "2");
            Assert.IsFalse(probe.NeedsDownload());
            File.Delete(CacheFile("Supporter7"));
            Assert.IsTrue(probe.NeedsDownload());

            GamePlayerPrefs.DeleteDictValue(GamePlayerPrefs.AssetBundleDownloadType1, "bg_01");
            Assert.AreEqual(string.Empty, GamePlayerPrefs.GetDictValue(GamePlayerPrefs.AssetBundleDownloadType1, "bg_01"));
            Assert.AreEqual("1", GamePlayerPrefs.GetDictValue(GamePlayerPrefs.AssetBundleDownloadType1, "Player105"));
        }

        // A downloaded bundle is written only when its bytes match checksum_android (an old file is
        // removed either way); login validation deletes cached files that no longer match.
        [Test]
        public void Checksum_GuardsWriteAndValidation()
        {
            Assert.AreEqual(772, Checksum(new byte[] { 1, 2 }));
            var bytes = new byte[10000];
            new System.Random(1234).NextBytes(bytes);
            int sum = Checksum(bytes);
            string good = CacheFile("bg_01"), bad = CacheFile("Player105");

            var writer = new AssetBundleWriter(good, bytes, sum);
            Wait(() => writer.isRunning);
            Assert.IsFalse(writer.isChecksumError);
            CollectionAssert.AreEqual(bytes, File.ReadAllBytes(good));

            File.WriteAllBytes(bad, new byte[] { 9 });
            writer = new AssetBundleWriter(bad, bytes, sum ^ 1);
            Wait(() => writer.isRunning);
            Assert.IsTrue(writer.isChecksumError);
            Assert.IsFalse(File.Exists(bad));

            File.WriteAllBytes(bad, bytes);
            var validator = new AssetBundleValidator(new Dictionary<string, int> {
                { good, sum }, { bad, sum + 1 }, { CacheFile("Supporter7"), 0 } });
            Wait(() => validator.isRunning);
            Assert.IsTrue(File.Exists(good));
            Assert.IsFalse(File.Exists(bad));
        }
    }
}
