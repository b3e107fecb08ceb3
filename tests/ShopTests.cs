using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Store prices from PurchaseController.RequestProductList written into payment_coin
    /// (GameData.SetProductId, called by the menu).
    /// </summary>
    [TestFixture]
    public class ShopTests
    {
        [TearDown]
        public void Reset()
        {
            GameData.isProductList = false;
            TestData.Reset();
        }

        const string Coins = @"{""payment_coin_android"":[
            {""product_id"":""coin_10"",""price"":120,""coin_num"":""10"",""name"":""10 coins""},
            {""product_id"":""coin_50"",""price"":480,""coin_num"":""50"",""name"":""50 coins""}]}";

        // Every product found in the store answer takes the store's price; a store name sets
        // coin_num from its digits and puts them into the row's name; not-JSON or an empty answer
        // leaves the table alone.
        [Test]
        public void StorePrices_ReplacePriceAndCoinCount()
        {
            TestData.Install(TestData.Master(Coins));
            GameData.isProductList = false;

            GameData.SetProductId("not json");
            GameData.SetProductId("{}");
            Assert.IsFalse(GameData.isProductList);
            Assert.AreEqual("120", GameData.masterData.GetList("payment_coin")[0]["price"]);

            GameData.SetProductId(@"{""coin_10"":{""price"":""$0.99"",""name"":""12 Gold balls (DalreZo)""},""coin_50"":{""price"":""$3.99""}}");

            Assert.IsTrue(GameData.isProductList);
            var rows = GameData.masterData.GetList("payment_coin");
            Assert.AreEqual("$0.99", rows[0]["price"]);
            Assert.AreEqual("12", rows[0]["coin_num"]);
            Assert.AreEqual("12 coins", rows[0]["name"]);
            Assert.AreEqual("$3.99", rows[1]["price"]);
            Assert.AreEqual("50", rows[1]["coin_num"]);
            Assert.AreEqual("50 coins", rows[1]["name"]);
        }
    }
}
