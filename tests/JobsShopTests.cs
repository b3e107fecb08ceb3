using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Shop jobs run as a player would (server stand-in and Player, see JobsTests): a stamina bag
    /// and medals bought with coins, coins bought with real money (the store stand-in answers
    /// unpaid, so nothing is granted), gacha draws with medals and with coins, then a medal draw
    /// the player can no longer pay for; in the gacha dialog's uGUI shop (opened by the shortage's OK)
    /// 100 medals for a coin and a coin pack the store refuses, then the dialog closed. One
    /// registration, then one run from the Menu.
    /// </summary>
    [TestFixture]
    public class ShopJobTests
    {
        JobRun run;
        string output;
        int exit;

        // The animation clips and tweens of the draw are not run: their events (card fly-out, finish)
        // are tapped in as the clips would call them.
        const string Draw = @"
wait object ModalGachaAni/ImageBackground
tap ModalGachaAni/touchButton
tap ModalGachaAni/ImageBackground/ToyBox_jump Modal.ModalGachaAni.CardFlyOut
wait 1
tap ModalGachaAni/ImageBackground Modal.ModalGachaAni.ShowCard
wait object ModalGachaResult/buttonOk
show ModalGachaResult
tap ModalGachaResult/buttonOk
wait 1
";

        // The prize list (the coin gacha's, the dialog's current one) and its rates, closed; the
        // gacha's video bonus watched twice (its badge on once a video is ready), then refused at the day's limit.
        const string Video = @"
wait object DialogChild/ButtonAdVideo/badge
tap DialogChild/ButtonAdVideo
wait object ModalBonusAdVideo/main
show ModalBonusAdVideo
tap ModalBonusAdVideo/buttonShowAd
wait object ModalBonusAdVideoResult
show ModalBonusAdVideoResult
tap ModalBonusAdVideoResult/buttonOk
";

        const string PrizesAndVideo = @"
tap DialogChild/ButtonDetail
wait log scene/gacha/prize
wait 1
show ModalGachaDetail
tree ModalGachaDetail/resultList
tap ModalGachaDetail/buttonRate
wait log LoadURL
tap ModalGachaRate/buttonClose
wait log scene/gacha/prize
wait 1
tap ModalGachaDetail/buttonClose
wait 1
show DialogChild
" + Video + Video + @"
tap DialogChild/ButtonAdVideo
wait object ModalBonusAdVideoError
tree ModalBonusAdVideoError
tap ModalBonusAdVideoError/buttonOk
wait 1
show DialogChild
";

        // In the uGUI shop, after an item's button: the purchase confirmed and completed, then the shop closed.
        public const string Buy = @"
wait object ModalItemBuyConfirm
wait 1
show ModalItemBuyConfirm
tap ModalItemBuyConfirm/buttonOk
wait object ModalItemBuyComplete
wait 1
show ModalItemBuyComplete
tap ModalItemBuyComplete/buttonClose
wait 1
tap ModalItemShop(Clone)/buttonClose
wait 1
";

        const string Script = MenuScripts.FirstMenu + @"
tap PanelTop/StatusBag/ButtonPay
wait object DialogChild/button1
tap DialogChild/button1 BagShop.OnClickButton1
wait 1
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button2 BagBuyConfirm.OnClickButton2
wait log history/consume_coin
wait 1
show
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button1
tap DialogChild/medalButton BagShop.OnClickMedalButton
wait object DialogChild/button1
tap DialogChild/button1 MedalShop.OnClickButton1
wait 1
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button2 MedalBuyConfirm.OnClickButton2
wait log history/consume_coin
wait 1
show
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button1
tap DialogChild/goldButton MedalShop.OnClickGoldButton
wait object DialogChild/button1
tap DialogChild/button1
wait log maintenance/status
wait 1
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button2 GoldBuyConfirm.OnClickButton2
wait log receipt/item_buy_failed
wait 1
show
tap DialogChild/ButtonClose
tap DialogChild/BG/Button
wait 1
tap PanelLeft/GridMenu/Button1Gacha MenuController.OnClickGacha
wait log video/start
wait 1
" + PrizesAndVideo + @"
tap DialogChild/ButtonMedalOnce
wait object ModalGachaConfirmMedal/ImageBackground/ButtonOk
show ModalGachaConfirmMedal
tap ModalGachaConfirmMedal/ImageBackground/ButtonOk
" + Draw + @"
tap DialogChild/ButtonCoinOnce
wait object ModalGachaConfirmCoin/ImageBackground/ButtonOk
tap ModalGachaConfirmCoin/ImageBackground/ButtonClose
wait 1
show DialogChild
tap DialogChild/ButtonCoinOnce
wait object ModalGachaConfirmCoin/ImageBackground/ButtonOk
show ModalGachaConfirmCoin
tap ModalGachaConfirmCoin/ImageBackground/ButtonOk
" + Draw + @"
tap DialogChild/ButtonMedalOnce
wait object ModalItemShortage
wait 0.5
show ModalItemShortage
tap ModalItemShortage/buttonClose
wait 1
show DialogChild
tap DialogChild/ButtonMedalOnce
wait object ModalItemShortage
wait 0.5
tap ModalItemShortage/buttonOk
wait object ModalItemShopMedal
wait 1
show ModalItemShopMedal
tap shopMedal/Button1
" + Buy + @"
show DialogChild
tap DialogChild/ButtonCoinOnce
wait object ModalItemShortage
wait 0.5
tap ModalItemShortage/buttonOk
wait object ModalItemShopCoin
wait 1
tap shopCoin/Button1
wait object ModalItemBuyConfirm
wait 1
tap ModalItemBuyConfirm/buttonOk
wait object ErrorModalDefault(Clone)
wait 1
show ErrorModalDefault(Clone)
tap ErrorModalDefault(Clone)/Modal/Inner/ButtonClose
wait 1
tap ModalItemShop(Clone)/buttonClose
wait 1
tap DialogChild/ButtonClose
wait 1
show
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            exit = run.Play(Script, out output);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        string Between(string from, string to)
        {
            return Regex.Match(output, "(?s)" + Regex.Escape(from) + ".*?" + Regex.Escape(to)).Value;
        }

        // A bag for one coin; the top bar shows the bag above the full five.
        [Test]
        public void BagShop_BuysStaminaBag()
        {
            Assert.That(run.ServerLog, Does.Contain("player 1 bought coin item 2001: 1 bags for 1 coins"));
            string after = Between("BagBuyConfirm.OnClickButton2", "> tap");
            Assert.That(after, Does.Contain("StatusBag/LabelBag: \"(+1)\""));
            Assert.That(after, Does.Contain("LabelGold: \"9\""));
            Assert.That(after, Does.Contain("バッグ [ffd800]1[-]こを購入しました！"));
        }

        // 100 medals for one coin.
        [Test]
        public void MedalShop_ExchangesCoinsForMedals()
        {
            Assert.That(run.ServerLog, Does.Contain("player 1 bought coin item 1001: 100 medals for 1 coins"));
            string after = Between("MedalBuyConfirm.OnClickButton2", "> tap");
            Assert.That(after, Does.Contain("LabelGold: \"8\""));
            Assert.That(after, Does.Contain("LabelMedal: \"1100\""));
            Assert.That(after, Does.Contain("メダル [ffd800]100[-]枚を購入しました！"));
        }

        // The store does not take the payment: the failure is reported, shown as cancelled, and
        // no coins are granted.
        [Test]
        public void GoldShop_UnpaidPurchaseGrantsNothing()
        {
            string after = Between("GoldBuyConfirm.OnClickButton2", "> tap");
            Assert.That(after, Does.Contain("PurchaseController: purchase of coin_pack_1 not paid"));
            Assert.That(after, Does.Contain("購入手続きがキャンセルされました"));
            Assert.That(after, Does.Contain("LabelGold: \"8\""));
            StringAssert.IsMatch(@"(?s)master/server.*receipt/item_buy_failed player=1 failed=0", run.ServerLog);
            Assert.That(run.ServerLog, Does.Not.Contain("POST receipt/item_buy "));
        }

        // The prize list shows the coin gacha's cards with their rarity marks, its rate button
        // loads the rate page; both close.
        [Test]
        public void Gacha_PrizeListAndRates()
        {
            StringAssert.IsMatch(@"(?s)> show ModalGachaDetail.*resultList/0/prizeName: ""Runner"".*resultList/1/prizeName: ""Runner Sport"".*resultList/2/prizeName: ""Ninja""", output);
            StringAssert.IsMatch(@"(?s)> tree ModalGachaDetail/resultList\s+resultList.*ImageIconRareN\(Clone\).*ImageIconRareR\(Clone\).*ImageIconRareSR\(Clone\)", output);
            StringAssert.IsMatch(@"WebViewObject: LoadURL http://127.0.0.1:\d+/webview/gacha/rate\?gacha_id=1&lang=2", output);
            Assert.That(Regex.Matches(run.ServerLog, "POST scene/gacha/prize player=1 failed=0").Count, Is.EqualTo(2));
            StringAssert.Contains("POST scene/gacha/rate player=1 failed=0", run.ServerLog);
            Assert.That(Between("> show DialogChild", "> "), Does.Not.Contain("modal "));
        }

        // The gacha's video plays to its end and its 50 medals arrive, twice; the third is refused
        // with the day's-limit text.
        [Test]
        public void Gacha_VideoBonusUpToDayLimit()
        {
            StringAssert.IsMatch(@"(?s)(ModalBonusAdVideo/rewardParent/\S+/textAmount: ""50"".*?played to its end.*?ModalBonusAdVideoResult/rewardParent/\S+/textAmount: ""50"".*?){2}> tap DialogChild/ButtonAdVideo", output);
            StringAssert.IsMatch(@"(?s)player 1 watched menu video 1 \(ad type 4\): 3001 x50 to the present box.*player 1 watched menu video 2 ", run.ServerLog);
            Assert.That(Regex.Matches(run.ServerLog, "POST video/result ").Count, Is.EqualTo(2));
            StringAssert.IsMatch(@"ModalBonusAdVideoError \[ModalBonusAdVideoError\]\s+text1\s+text3\s+buttonFreeItemGet", output);
        }

        // A medal draw and a coin draw each show the drawn card and charge the price on the
        // server; a second medal draw is refused on the client as a medal shortage.
        [Test]
        public void Gacha_DrawsWithMedalsAndCoinsThenShortage()
        {
            var medal = Regex.Match(run.ServerLog, @"player 1 drew card (\d) \(lv (\d) -> \d\) from gacha 2; 100 medals, 8 coins left");
            var coin = Regex.Match(run.ServerLog, @"player 1 drew card (\d) \(lv (\d) -> \d\) from gacha 1; 100 medals, 3 coins left");
            Assert.That(medal.Success && coin.Success, run.ServerLog);
            Assert.That(Regex.Matches(output, @"ModalGachaResult/resultOnce/textGetCosplay: "".+(をゲットしたゾ！|にレベルアップ！)""").Count, Is.EqualTo(2));
            Assert.That(Between("show ModalGachaConfirmMedal", "> tap"), Does.Contain("ModalGachaConfirmMedal/amount: \"1100\""));
            Assert.That(Between("show ModalGachaConfirmCoin", "> tap"), Does.Contain("ModalGachaConfirmCoin/amount: \"8\""));
            Assert.That(Between("show ModalItemShortage", "end:"), Does.Contain("ModalItemShortage/textShortage: \"メダルが足りません。\""));
            Assert.That(Regex.Matches(run.ServerLog, "POST scene/gacha/type_exec").Count, Is.EqualTo(2));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        // The draw's confirm and the shortage close by their close buttons, no draw made.
        [Test]
        public void Gacha_ConfirmAndShortageCloseWithoutDrawing()
        {
            foreach (string closed in new[] { "ModalGachaConfirmCoin/ImageBackground/ButtonClose", "ModalItemShortage/buttonClose" })
            {
                string after = Between("> tap " + closed, "> tap");
                Assert.That(after, Does.Contain("DialogChild/Header/textAmountCoin: \"8\"").And.Contain("DialogChild [GachaApiController"));
                Assert.That(after, Does.Not.Contain("modal "));
            }
            Assert.That(Regex.Matches(run.ServerLog, "POST scene/gacha/type_exec").Count, Is.EqualTo(2));
        }

        // The shortage's OK opens the uGUI medal shop; 100 medals for a coin, the
        // completion shown, and back in the gacha its header shows the new amounts.
        [Test]
        public void Gacha_ShortageOpensMedalShop()
        {
            Assert.That(Regex.Matches(run.ServerLog, "player 1 bought coin item 1001: 100 medals for 1 coins").Count, Is.EqualTo(2));
            Assert.That(Between("show ModalItemShopMedal", "> tap"), Does.Contain("TextBuyCount: \"100枚\""));
            Assert.That(Between("show ModalItemBuyConfirm", "> tap"), Does.Contain("メダル <color=#ffd800>100</color>枚を購入しますか？"));
            Assert.That(Between("show ModalItemBuyComplete", "> tap"), Does.Contain("メダル <color=#ffd800>100</color>枚を購入しました！").And.Contain("textAmount: \"2\""));
            string back = Between("> tap ModalItemShop(Clone)/buttonClose", "> tap");
            Assert.That(back, Does.Contain("textAmountMedal: \"200\"").And.Contain("textAmountCoin: \"2\"").And.Not.Contain("modal "));
        }

        // The uGUI coin shop's pack is not paid: the error modal shows the message and closes.
        [Test]
        public void Gacha_CoinShopPackRefusedShowsError()
        {
            Assert.That(Between("show ErrorModalDefault(Clone)", "> tap"), Does.Contain("ErrorModalDefault(Clone)/Modal/Inner/Text: \"購入手続きがキャンセルされました\""));
            Assert.That(Regex.Matches(run.ServerLog, "POST receipt/item_buy_failed player=1 failed=0").Count, Is.EqualTo(2));
            Assert.That(output.Substring(output.LastIndexOf("> tap DialogChild/ButtonClose")), Does.Not.Contain("ErrorModalDefault"));
        }

        // The gacha dialog (a DialogBase) closes by its button, back to the Menu.
        [Test]
        public void GachaDialog_ClosesByItsButton()
        {
            string after = output.Substring(output.LastIndexOf("> tap DialogChild/ButtonClose"));
            Assert.That(after, Does.Contain("PanelTop/StatusGold/LabelGold").And.Not.Contain("L10nGachaController").And.Not.Contain("modal "));
        }
    }
}
