using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The request/reply envelope of both request stacks (RequestController for RC calls, APIProxy
    /// for Request.* topics): form fields data0/data1/data2, Rijndael-256 CBC with zero padding,
    /// gzip from 512 bytes of JSON up, and replies decrypted with their own data1 as IV.
    /// Here the test plays the server with plain .NET gzip.
    /// </summary>
    [TestFixture]
    public class EnvelopeTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

        static Dictionary<string, string> ToForm(string stack, IDictionary payload)
        {
            if (stack == "RC")
                return (Dictionary<string, string>)typeof(RequestController).GetMethod("MakeSendParam", Private).Invoke(null, new object[] { payload });
            var data = payload.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
            return (Dictionary<string, string>)typeof(GalmeNo.APIProxy).GetMethod("ToForm", Private).Invoke(null, new object[] { data });
        }

        static Dictionary<string, object> FromReply(string stack, string body)
        {
            var method = stack == "RC"
                ? typeof(RequestController).GetMethod("ResultParam", Private)
                : typeof(GalmeNo.APIProxy).GetMethod("ToResultData", Private);
            return (Dictionary<string, object>)method.Invoke(null, new object[] { body });
        }

        // What a server does with a posted form: decrypt with the form's IV, drop the zero padding,
        // gunzip when data0 is "2".
        static string ServerRead(Dictionary<string, string> form)
        {
            var plain = CryptAES.DecryptRJ256(Config.Get("AES", "Key"), form["data1"], Convert.FromBase64String(form["data2"]));
            int n = plain.Length;
            while (n > 0 && plain[n - 1] == 0) n--;
            var bytes = plain.Take(n).ToArray();
            if (form["data0"] == "2") {
                using (var gz = new System.IO.Compression.GZipStream(new MemoryStream(bytes), System.IO.Compression.CompressionMode.Decompress))
                using (var outMs = new MemoryStream()) {
                    gz.CopyTo(outMs);
                    bytes = outMs.ToArray();
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }

        static string ServerReply(string json, string iv, bool gzip)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            if (gzip) {
                using (var outMs = new MemoryStream()) {
                    using (var gz = new System.IO.Compression.GZipStream(outMs, System.IO.Compression.CompressionMode.Compress))
                        gz.Write(bytes, 0, bytes.Length);
                    bytes = outMs.ToArray();
                }
            }
            var data2 = Convert.ToBase64String(CryptAES.EncryptRJ256(Config.Get("AES", "Key"), iv, bytes));
            return Conversion.Json.Encode(new Dictionary<string, object> { { "data0", gzip ? "2" : "1" }, { "data1", iv }, { "data2", data2 } });
        }

        // Bodies below 512 bytes of JSON go out plain (data0 "1"), from 512 on gzipped (data0 "2");
        // data1 is the configured IV in clear and the server gets the same JSON back.
        [TestCase("RC", 511, "1")]
        [TestCase("RC", 512, "2")]
        [TestCase("GN", 511, "1")]
        [TestCase("GN", 512, "2")]
        public void Request_CompressesFrom512BytesAndDecryptsWithSentIv(string stack, int jsonBytes, string data0)
        {
            int overhead = Conversion.Json.Encode(new Hashtable { { "word", "" } }).Length;
            var payload = new Hashtable { { "word", new string('w', jsonBytes - overhead) } };
            var json = Conversion.Json.Encode(payload);
            Assert.AreEqual(jsonBytes, Encoding.UTF8.GetByteCount(json));

            var form = ToForm(stack, payload);

            CollectionAssert.AreEquivalent(new[] { "data0", "data1", "data2" }, form.Keys);
            Assert.AreEqual(data0, form["data0"]);
            Assert.AreEqual(Config.Get("AES", "Iv"), form["data1"]);
            Assert.AreEqual(json, ServerRead(form));
        }

        // A reply is decrypted with its own data1 (not the configured IV); the zero padding left by
        // the decryption (plain) or after the gzip member (data0 "2") must not break decoding.
        [TestCase("RC", false)]
        [TestCase("RC", true)]
        [TestCase("GN", false)]
        [TestCase("GN", true)]
        public void Reply_UsesItsOwnIvAndSurvivesZeroPadding(string stack, bool gzip)
        {
            const string replyIv = "ReplyIv_abcdefghijklmnopqrstuvwx";
            Assert.AreNotEqual(Config.Get("AES", "Iv"), replyIv);
            // 45 bytes of UTF-8: not a multiple of the 32-byte block, so zero padding follows it.
            var json = "{\"failed\":0,\"hp\":\"5\",\"nickname\":\"Ñoño\",\"a\":1}";
            Assert.AreNotEqual(0, Encoding.UTF8.GetByteCount(json) % 32);

            var result = FromReply(stack, ServerReply(json, replyIv, gzip));

            Assert.AreEqual(0L, result["failed"]);
            Assert.AreEqual("5", result["hp"]);
            Assert.AreEqual("Ñoño", result["nickname"]);
            Assert.AreEqual(4, result.Count);
        }

        // An RC call posts the endpoint's fields plus the common ones (uuid, device_type 1,
        // app_language from the "language" pref or "2" = English ...), and SendParams can be built
        // again for a retry.
        [Test]
        public void NgWordRequest_CarriesWordAndCommonFields()
        {
            GamePlayerPrefs.Delete(GamePlayerPrefs.Language);
            var api = Api.Factory(Api.RequestApi.NgWord);
            api.SetHash(new Dictionary<string, string> { { "word", "しんのすけ" } });

            var sent = (Dictionary<string, object>)Conversion.Json.Decode(ServerRead(ToForm("RC", api.SendParams())));

            Assert.AreEqual("しんのすけ", sent["word"]);
            Assert.AreEqual(1L, sent["device_type"]);
            Assert.AreEqual("2", sent["app_language"]);
            Assert.AreEqual(GameData.appPlayerId.ToString(), sent["app_player_id"]);
            Assert.AreEqual(Uuid.Get(), sent["uuid"]);
            Assert.That(sent.Keys, Is.SupersetOf(new[] { "ralbenor_id", "app_version", "check_auth_code", "app_start_date" }));

            try {
                GamePlayerPrefs.Save(GamePlayerPrefs.Language, "3");
                Assert.AreEqual("3", api.SendParams()["app_language"]);
            } finally {
                GamePlayerPrefs.Delete(GamePlayerPrefs.Language);
            }
        }
    }
}
