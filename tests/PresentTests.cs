/*
 * Checks that present records built from decoded JSON get their name and icon from an installed
 * master table, chosen by item id range, and that dropping a present by id removes only the
 * matching record. The master data is installed before the records are built, and it is reset
 * after each test.
 */
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The present box (present/inquiry records): item id ranges (adult above 300000, cosplay card
    /// above 100000, else an item_type id) decide name, icon and kind; a received or vanished
    /// present is dropped by its id.
    /// </summary>
    [TestFixture]
    public class PresentTests
    {
        [TearDown]
        public void Reset()
        {
            // Clears the installed master data so that the next test's lookups use only what that
            // test installs.
            TestData.Reset();
        }

        [Test]
        public void Records_ResolveByIdRange_AndDropById()
        {
            TestData.Install(TestData.Master(@"{
                ""adult_effect"":[{""adult_id"":2000,""item_id"":5,""item_name"":""Glasses""},{""adult_id"":2000,""item_id"":6,""item_name"":""Apron""}],
                ""cosplay_base"":[{""card_id"":105,""rare"":3,""name1"":""Kazama"",""name2"":"""",""text"":"""",""sort"":1,""new_flg"":0,""dead_duration"":2,""sweets_threshold"":1,""enemy_threshold"":1}],
                ""item_type"":[{""item_id"":1001,""kind"":1,""name"":""Bag"",""buy_medal"":0,""medal_price"":0}]}"));
            // Record 12 gives every number as a string, and the asserts expect it to resolve the
            // same way as the numeric records.
            var presents = new PresentData((System.Collections.Generic.List<object>)Conversion.Json.Decode(@"[
                {""id"":11,""item_id"":302005,""item_num"":1,""mes"":""a""},
                {""id"":""12"",""item_id"":""100105"",""item_num"":""2"",""mes"":""b""},
                {""id"":13,""item_id"":1001,""item_num"":3,""mes"":""c""},
                {""id"":14,""item_id"":4001,""item_num"":1,""mes"":""d""}]"));

            Assert.AreEqual(4, presents.Length);
            Assert.AreEqual("Glasses", presents.GetItemName(0));
            Assert.AreEqual("Kazama", presents.GetItemName(1));
            Assert.AreEqual("Bag", presents.GetItemName(2));
            // Item 4001 has no item_type row, so its name comes back empty.
            Assert.AreEqual(string.Empty, presents.GetItemName(3));
            Assert.AreEqual("adult_2005_ico", presents.GetSpriteName(0));
            Assert.AreEqual("cosplay_105_ico", presents.GetSpriteName(1));
            Assert.AreEqual("itemico_bag", presents.GetSpriteName(2));
            // Index 9 is past the four records and yields a record whose item_id is 0.
            Assert.AreEqual(0, presents.GetData(9).item_id);

            Assert.AreEqual(ItemType.Kind.Adult, ItemType.GetKindFromItemId(302005));
            // Item 302005 splits into adult id 2000 and sub id 5, which matches the Glasses row.
            Assert.AreEqual(2000, ItemType.convertItemIdFromKind(302005, (int)ItemType.Kind.Adult));
            Assert.AreEqual(5, ItemType.convertAdultSubIdFromItemId(302005));
            Assert.AreEqual(ItemType.Kind.Cosplay, ItemType.GetKindFromItemId(100105));
            Assert.AreEqual(105, ItemType.convertItemIdFromKind(100105, (int)ItemType.Kind.Cosplay));
            Assert.AreEqual(ItemType.Kind.Medal, ItemType.GetKindFromItemId(3001));
            Assert.AreEqual(ItemType.Kind.Tension, ItemType.GetKindFromItemId(8001));

            presents.DropPresent(12);
            // Id 99 has no record and leaves the list unchanged, so only present 12 is removed.
            presents.DropPresent(99);
            Assert.AreEqual(3, presents.Length);
            // Removing index 1 shifts record 13, with its count of 3, down into that slot.
            Assert.AreEqual(13, presents.GetData(1).id);
            Assert.AreEqual(3, presents.GetData(1).item_num);
        }
    }
}
