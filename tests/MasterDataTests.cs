using System;
using System.Collections.Generic;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Master data as the login builds it: three master/apart parts merged with MakeDictionary,
    /// rows read back as string dictionaries and cast to the record classes.
    /// </summary>
    [TestFixture]
    public class MasterDataTests
    {
        const string Part1 = @"{""cosplay_base"":[
            {""card_id"":105,""rare"":3,""name1"":""Kazama"",""name2"":"""",""text"":""t"",""sort"":1,""new_flg"":0,""dead_duration"":2,""sweets_threshold"":10,""enemy_threshold"":5},
            {""card_id"":106,""rare"":4,""name1"":""Nene"",""name2"":""Bunny"",""text"":""t"",""sort"":2,""new_flg"":1,""dead_duration"":2,""sweets_threshold"":10,""enemy_threshold"":5,""index_atlas"":2,""index_image"":3}],
            ""payment_coin_android"":[{""product_id"":""coin_10"",""price"":120,""coin_num"":""10"",""name"":""10 coins""}]}";
        const string Part2 = @"{""supporter_base"":[
            {""character_id"":7,""name"":""Shiro"",""rare"":1,""medal_price"":0,""coin_price"":0,""summary"":"""",""text"":"""",""sort"":1,""new_flg"":0,""supporter_1"":0,""supporter_2"":0,""supporter_3"":0,""supporter_lv_1"":0,""supporter_lv_2"":0,""supporter_lv_3"":0},
            {""character_id"":8,""name"":""Trio"",""firstname"":""Kasukabe"",""rare"":2,""medal_price"":300,""coin_price"":30,""summary"":"""",""text"":"""",""sort"":2,""new_flg"":0,""supporter_1"":5,""supporter_2"":6,""supporter_3"":0,""supporter_lv_1"":1,""supporter_lv_2"":1,""supporter_lv_3"":0},
            {""character_id"":9,""name"":""Gap"",""rare"":2,""medal_price"":300,""coin_price"":30,""summary"":"""",""text"":"""",""sort"":3,""new_flg"":0,""supporter_1"":5,""supporter_2"":0,""supporter_3"":7,""supporter_lv_1"":1,""supporter_lv_2"":0,""supporter_lv_3"":1}]}";
        const string Part3 = @"{""version"":[{""run_setting_version"":7}],
            ""asset_bundle_version"":[{""type_id"":20,""no"":1,""download_type"":1,""bundle_name"":""player105"",""version"":3,""priority"":1,""checksum_android"":772}]}";

        // The three parts are merged; numbers come back as strings, payment_coin reads the android
        // table, rows cast to records (optional columns default), absent tables give null.
        [Test]
        public void LoginParts_MergeAndCastToRecords()
        {
            var master = TestData.Master(Part1, Part2, Part3);

            Assert.AreSame(master.GetList("payment_coin_android"), master.GetList("payment_coin"));
            Assert.AreEqual("120", master.GetList("payment_coin")[0]["price"]);
            Assert.AreEqual(7, master.GetInt("version", "run_setting_version"));
            Assert.IsNull(master.GetList("league_base"));

            var cards = master.GetList("cosplay_base").ConvertAll(r => (CosplayBase)r);
            Assert.AreEqual("Kazama", cards[0].name);
            Assert.AreEqual("Nene Bunny", cards[1].name);
            Assert.AreEqual("cosplay_1_0", cards[0].SpriteName());
            Assert.AreEqual("cosplay_2_2", cards[1].SpriteName());
            Assert.IsTrue(cards[1].isNew);

            var supporters = master.GetList("supporter_base").ConvertAll(r => (SupporterBase)r);
            // Supporter ids are taken in order up to the first empty slot; none → the character itself.
            CollectionAssert.AreEqual(new[] { 7 }, supporters[0].SupporterIdList());
            CollectionAssert.AreEqual(new[] { 5, 6 }, supporters[1].SupporterIdList());
            CollectionAssert.AreEqual(new[] { 5 }, supporters[2].SupporterIdList());
            Assert.AreEqual("Kasukabe Trio", supporters[1].imgCharaNameAll);
            Assert.AreEqual("Shiro", supporters[0].imgCharaNameAll);
        }

        // A table may come in one part only (a repeat throws); UpdateMasterData replaces a table
        // and its cached rows; ResetMasterData starts over.
        [Test]
        public void TableInTwoParts_Throws_UpdateReplacesCachedRows()
        {
            var master = TestData.Master(Part1);
            Assert.Throws<ArgumentException>(() => master.MakeDictionary(TestData.Json(Part1)));

            Assert.AreEqual("120", master.GetList("payment_coin")[0]["price"]);
            master.UpdateMasterData("payment_coin", new List<object> {
                new Dictionary<string, object> { { "product_id", "coin_10" }, { "price", 99L } } });
            Assert.AreEqual("99", master.GetList("payment_coin_android")[0]["price"]);

            master.ResetMasterData();
            master.MakeDictionary(TestData.Json(Part1));
            Assert.AreEqual(2, master.GetList("cosplay_base").Count);
        }

        // Bundle lookups are lower-cased, so "Player105" finds the row stored as "player105".
        [Test]
        public void AssetBundleVersion_LookupIsCaseInsensitiveToStoredLowerCase()
        {
            var master = TestData.Master(Part3);

            var row = master.GetAssetBundleVersion("Player105");
            Assert.IsNotNull(row);
            Assert.AreEqual(AssetBundleVersion.TYPE.CosplayAnimation, row.type_id);
            Assert.AreEqual(3, row.version);
            Assert.AreEqual(772, row.checksum);
            Assert.IsNull(master.GetAssetBundleVersion("Player999"));
        }
    }

    /// <summary>Builds game state the way the login does, for the tests.</summary>
    internal static class TestData
    {
        public static Dictionary<string, object> Json(string json)
        {
            return (Dictionary<string, object>)Conversion.Json.Decode(json);
        }

        public static MasterData Master(params string[] parts)
        {
            var master = new MasterData();
            foreach (var part in parts) master.MakeDictionary(Json(part));
            return master;
        }

        /// <summary>Puts master into GameData.masterData (set privately by the login).</summary>
        public static void Install(MasterData master)
        {
            typeof(GameData).GetProperty("masterData").SetValue(null, master);
        }

        /// <summary>Drops the login state the tests put into GameData and the stored user hash.</summary>
        public static void Reset()
        {
            Install(null);
            GameData.userData = null;
            UnityEngine.PlayerPrefs.DeleteKey("Store");
        }

        /// <summary>A user/info_get reply; extra fields override or add scalars.</summary>
        public static UserData User(params string[] extra)
        {
            var reply = Json(@"{""user_id"":""1"",""player_id"":""1"",""nickname"":""p"",""hp"":""5"",""last_heal_time"":""0"",
                ""level"":""1"",""exp"":""0"",""medal"":""0"",""coin_purchase"":""0"",""coin_give"":""0"",""coin_sum"":""0"",
                ""equip_card_id"":""105"",""equip_card_lv"":""1"",""equip_character_id"":""7"",""equip_character_lv"":""1"",
                ""mutate_card_id"":""0"",""mutate_card_lv"":""0"",""mutated"":""0"",
                ""card"":[{""id"":""105"",""lv"":""1"",""num"":""1""}],
                ""item"":[{""id"":""4001"",""lv"":""1"",""num"":""2""}],
                ""character"":[{""id"":""7"",""lv"":""1"",""num"":""1""}]}");
            for (int i = 0; i + 1 < extra.Length; i += 2) reply[extra[i]] = extra[i + 1];
            return new UserData(reply);
        }
    }
}
