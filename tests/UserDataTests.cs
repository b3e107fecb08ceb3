using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// UserData as the login and menu fill it: stamina recovery, the local tamper hash, merging
    /// list entries from replies, friend lists and the ranking comparison.
    /// </summary>
    [TestFixture]
    public class UserDataTests
    {
        [TearDown]
        public void Reset()
        {
            TestData.Reset();
        }

        // Stamina refills 1 per 900 s up to 5 from last_heal_time: partial refills move the stored
        // time by whole intervals, a full refill stamps "now", a heal time in the future (clock set
        // back) changes nothing.
        [TestCase(2, 2000, 4, 1800)]
        [TestCase(4, 5000, 5, null)]
        [TestCase(1, -100, 1, 0)]
        public void GetHP_RefillsPerInterval(int hp, int elapsed, int expectedHp, int? lastHealMovesBy)
        {
            int now = Util.CurrentTime();
            int lastHeal = now - elapsed;
            var user = TestData.User("hp", hp.ToString(), "last_heal_time", lastHeal.ToString());

            Assert.AreEqual(expectedHp, user.GetHP());

            Assert.AreEqual(expectedHp, user.GetInt(Api.Key.HP));
            int storedHeal = user.GetInt(Api.Key.LastHealTime);
            if (lastHealMovesBy.HasValue) {
                Assert.AreEqual(lastHeal + lastHealMovesBy.Value, storedHeal);
            } else {
                Assert.That(storedHeal, Is.InRange(now, now + 2));
                Assert.AreEqual(0, user.nextHealTimeRemain);
            }
            if (expectedHp == 4) Assert.That(user.nextHealTimeRemain, Is.InRange(698, 700));
        }

        // A run takes one point from the refilled value and is refused at 0; a full refill is
        // refused when already full.
        [Test]
        public void SubHP_And_SetFullHP()
        {
            int now = Util.CurrentTime();
            var user = TestData.User("hp", "1", "last_heal_time", (now - 950).ToString());

            Assert.IsTrue(user.SubHP());
            Assert.AreEqual(1, user.GetInt(Api.Key.HP), "1 + 1 refilled - 1");
            Assert.IsTrue(user.SubHP());
            Assert.IsFalse(user.SubHP());
            Assert.AreEqual(0, user.GetInt(Api.Key.HP));

            Assert.IsTrue(user.SetFullHP());
            Assert.AreEqual(5, user.GetHP());
            Assert.IsFalse(user.SetFullHP());
        }

        // The store's MD5 is kept in PlayerPrefs "Store"; once it does not match, Set writes
        // nothing and ValidationStore (checked on every scene load) fails.
        [Test]
        public void TamperedStoreHash_BlocksWrites()
        {
            var user = TestData.User("medal", "10");
            Assert.IsTrue(user.ValidationStore());
            user.Set(Api.Key.Medal, 20);
            Assert.AreEqual("20", user.GetString(Api.Key.Medal));
            Assert.IsTrue(user.ValidationStore());

            PlayerPrefs.SetString("Store", "0123");
            Assert.IsFalse(user.ValidationStore());
            user.Set(Api.Key.Medal, 99999);
            Assert.AreEqual(20, user.GetMedal());
        }

        // Reply entries replace the user's entry with the same key (compared as text, so 4001 and
        // "4001" match) or are appended; adult entries match on adult_id and item_id together.
        [Test]
        public void SetListValue_ReplacesByKeyOrAppends()
        {
            var user = TestData.User();

            user.SetListValue(Api.Key.Item, new Dictionary<string, object> { { "id", 4001L }, { "lv", "1" }, { "num", "7" } }, "id");
            user.SetListValue(Api.Key.Item, new Dictionary<string, object> { { "id", "4002" }, { "lv", "1" }, { "num", "1" } }, "id");

            Assert.AreEqual(2, user.GetList(Api.Key.Item).Count);
            Assert.AreEqual("7", user.GetListValue(Api.Key.Item, "id", "4001")["num"]);
            Assert.AreEqual("1", user.GetListValue(Api.Key.Item, "id", "4002")["num"]);
            Assert.IsNull(user.GetList(Api.Key.EquipCardID), "only card/item/character/adult are lists");

            var adults = new UserData(TestData.Json(@"{""card"":[],""item"":[],""character"":[],
                ""adult_character"":[{""adult_id"":1000,""item_id"":1,""lv"":1,""num"":1},{""adult_id"":1000,""item_id"":2,""lv"":1,""num"":1}]}"));
            adults.SetListValue(Api.Key.AdultCharacter, new Dictionary<string, object> { { "adult_id", "1000" }, { "item_id", "2" }, { "lv", 3 }, { "num", 2 } }, "adult_id", "item_id");
            adults.SetListValue(Api.Key.AdultCharacter, new Dictionary<string, object> { { "adult_id", "2000" }, { "item_id", "2" }, { "lv", 1 }, { "num", 1 } }, "adult_id", "item_id");
            var list = adults.GetList(Api.Key.AdultCharacter);
            Assert.AreEqual(3, list.Count);
            Assert.AreEqual(1, list[0]["lv"].ToInt());
            Assert.AreEqual(3, list[1]["lv"].ToInt());
            Assert.AreEqual("2000", list[2]["adult_id"]);
        }

        // friend/Inquiry: rows without a player_id are dropped, the cap defaults to 15; accepting or
        // rejecting moves rows between the lists by id.
        [Test]
        public void FriendInfo_FiltersRowsAndKeepsCap()
        {
            var user = TestData.User();
            user.SetFriendInfo(TestData.Json(@"{""friend"":[{""id"":1,""player_id"":11},{""id"":2,""player_id"":null},{""id"":3}],
                ""send"":[],""receive"":[{""id"":4,""player_id"":14},{""id"":5,""player_id"":15}]}"));

            Assert.AreEqual(1, user.GetFriendList(Api.Key.Friend).Count);
            Assert.AreEqual(15, user.GetFriendMax());

            var accepted = user.GetFriend(Api.Key.Receive, new Dictionary<string, object> { { "id", "4" } }, "id");
            Assert.AreEqual(14L, accepted["player_id"]);
            user.RemoveFriendListValue(Api.Key.Receive, accepted, "id");
            user.SetFriendListValue(Api.Key.Friend, accepted, "id");
            Assert.AreEqual(1, user.GetFriendList(Api.Key.Receive).Count);
            Assert.AreEqual(2, user.GetFriendList(Api.Key.Friend).Count);

            user.SetFriendInfo(TestData.Json(@"{""friend"":[],""send"":[],""receive"":[],""friend_max"":30}"));
            Assert.AreEqual(30, user.GetFriendMax());
            Assert.AreEqual(0, user.GetFriendList(Api.Key.Friend).Count);
        }

        // Ranking rows count only with a positive user id, a real last login and an equipped card
        // known to cosplay_base; after a promotion the player and the one overtaken are compared.
        [Test]
        public void Ranking_FiltersRowsAndFindsOvertakenPlayer()
        {
            TestData.Install(TestData.Master(@"{""cosplay_base"":[{""card_id"":105},{""card_id"":106}]}"));
            var user = TestData.User();
            user.SetRankingInfo(TestData.Json(@"{""ranking"":{
                ""2"":{""rank"":1,""equip_card_id"":105,""last_login_date"":""2016-01-01 00:00:00""},
                ""1"":{""rank"":2,""equip_card_id"":106,""last_login_date"":""2016-01-01 00:00:00""},
                ""3"":{""rank"":3,""equip_card_id"":105,""last_login_date"":""0000-00-00 00:00:00""},
                ""4"":{""rank"":4,""equip_card_id"":999,""last_login_date"":""2016-01-01 00:00:00""},
                ""0"":{""rank"":5,""equip_card_id"":105,""last_login_date"":""2016-01-01 00:00:00""}}}"));

            var before = user.GetRankingList(Api.Key.Ranking);
            CollectionAssert.AreEqual(new[] { "2", "1" }, before.ConvertAll(r => r["user_id"]));

            var promoted = user.RankingBeforeAfter(TestData.Json(@"{""ranking"":{
                ""1"":{""rank"":1,""equip_card_id"":106,""last_login_date"":""2016-01-02 00:00:00""},
                ""2"":{""rank"":2,""equip_card_id"":105,""last_login_date"":""2016-01-02 00:00:00""}}}"));
            Assert.AreEqual(2L, promoted["rankingBefore"]["rank"]);
            Assert.AreEqual(1L, promoted["rankingAfter"]["rank"]);
            Assert.AreEqual("2", promoted["rankingAfterNext"]["user_id"]);
            Assert.AreEqual(1L, promoted["rankingOtherBefore"]["rank"]);

            var same = user.RankingBeforeAfter(TestData.Json(@"{""ranking"":{
                ""2"":{""rank"":1,""equip_card_id"":105,""last_login_date"":""2016-01-02 00:00:00""},
                ""1"":{""rank"":2,""equip_card_id"":106,""last_login_date"":""2016-01-02 00:00:00""},
                ""5"":{""rank"":3,""equip_card_id"":106,""last_login_date"":""2016-01-02 00:00:00""}}}"));
            Assert.AreEqual(0, same["rankingAfter"].Count, "no promotion, nothing to show");
        }
    }
}
