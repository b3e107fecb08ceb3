using System;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    // With two devices against one server: after the friends fixture's request and accept, Shin
    // sends Masao a bag from the friend list row (then that row waits for its next send and send-all
    // has no one left); Masao finds the bag in the present box and sends bags to all friends. Shin then
    // uses the five bags in five runs and, with none left, meets the bag shortage.
    [TestFixture]
    public class BagJobTests
    {
        JobRun run;
        string sending, receiving;
        int sendingExit, receivingExit;

        const string Send = FriendsJobTests.Accept + @"
tap BG/ButtonClose
wait 1
show ViewFriend/Friend
tap ViewFriend/Friend/FriendList/Grid/100_Friend/BagButton FriendList.OnClickSendBag
wait log present/send
wait 1
show ViewFriend/Friend
tap ViewFriend/Friend/ButtonSendAll MenuController.OnClickPresentSendFriendAll
wait 1
" + FiveRuns + Shortage;

        // Five runs use the five bags; the video then offered is closed.
        const string FiveRuns = AdsAndShareJobTests.Run + AdsAndShareJobTests.BackToMenu + AdsAndShareJobTests.Run + AdsAndShareJobTests.BackToMenu
            + AdsAndShareJobTests.Run + AdsAndShareJobTests.BackToMenu + AdsAndShareJobTests.Run + AdsAndShareJobTests.BackToMenu + AdsAndShareJobTests.Run + @"
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait log video/run_watch_info
wait 0.5
tap VideoAds(Clone)/BG/ButtonClose
wait scene Menu
wait log friend/Inquiry
wait 3
";

        // With no bags, VS and Start open the shortage: No closes it; the other button leads to the bag
        // shop, where a bag is bought, and the run starts.
        const string Shortage = @"
tap PanelLeft/ButtonRunVS MenuController.OnClickToBattle
wait 1
show DialogChild
tap DialogChild/button1
wait 1
show PanelTop
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ButtonStart MenuController.OnClickToStart
wait 1
show DialogChild
tap DialogChild/button2
wait object DialogChild/button1
show DialogChild
tap DialogChild/button1 BagShop.OnClickButton1
wait 1
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button2 BagBuyConfirm.OnClickButton2
wait log history/consume_coin
wait 1
tap PanelDialog(Clone)/PanelDialog(Clone)/DialogChild/button1
wait 1
tap DialogChild/BG/Button
wait 1
tap PanelRight/ButtonStart MenuController.OnClickToStart
wait log run/start
";

        const string Receive = @"
wait scene Menu
wait log friend/Inquiry
wait 3
show PanelLeft/GridMenu
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
tap DialogChild/ButtonClose InBoxPresent.OnClickClose
wait 1
tap TabsNormal/ButtonTabFriend
wait 1
tap ViewFriend/Friend/ButtonSendAll MenuController.OnClickPresentSendFriendAll
wait log present/send_friend_all
wait 1
show ViewFriend/Friend
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            run.Register("Masao", run.SecondDevice);
            string output;
            Assert.That(run.Play(FriendsJobTests.Ask, out output, run.SecondDevice), Is.EqualTo(0), output);
            sendingExit = run.Play(Send, out sending);
            receivingExit = run.Play(Receive, out receiving, run.SecondDevice);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // Shin, with no bags left, taps VS and then Start: each opens the shortage with its two
        // lines; No closes it, the other button opens the bag shop, a bag is bought and the run starts.
        [Test]
        public void NoBags_ShortageLeadsToBagShop()
        {
            string shortage = sending.Substring(sending.IndexOf("> tap PanelLeft/ButtonRunVS"));
            Func<string, string, string> between = (from, to) => Regex.Match(shortage, "(?s)" + Regex.Escape(from) + ".*?" + Regex.Escape(to)).Value;
            const string Shows = @"DialogChild/string1: ""バッグが足りません。""\n[^\n]*DialogChild/string2: ""バッグショップへ行く？""\n[^\n]*dialog [^\n]*/DialogChild \[BagShortage\]";
            StringAssert.IsMatch(Shows, between("> tap PanelLeft/ButtonRunVS", "> tap DialogChild/button1"));
            Assert.That(between("> show PanelTop", "> tap"), Does.Not.Contain("dialog"));
            StringAssert.IsMatch(Shows, between("> tap PanelRight/ButtonStart", "> tap DialogChild/button2"));
            StringAssert.IsMatch(@"button1/label: ""1こ""[^>]*\[BagShop\]", between("> tap DialogChild/button2", "> tap"));
            StringAssert.IsMatch(@"\[Scene\] Loading Game", shortage.Substring(shortage.LastIndexOf("> tap PanelRight/ButtonStart")));
            StringAssert.IsMatch(@"(?s)run started player 1: hp 0, card 1.*player 1 bought coin item 2001: 1 bags for 1 coins.*run started player 1: hp 0, card 1", run.ServerLog);
            Assert.That(Regex.Matches(run.ServerLog, "run started player 1").Count, Is.EqualTo(6));
        }

        // Shin's tap on Masao's row sends the bag and the row then counts down to the next send;
        // with no friend left to send to, send-all asks nothing. Masao's box holds the bag, and
        // Masao's send-all reaches Shin and updates the list from the reply.
        [Test]
        public void SendOneThenAll()
        {
            StringAssert.IsMatch(@"(?s)> tap ViewFriend/Friend/FriendList/Grid/100_Friend/BagButton.*present/send\?player_id=1.*100_Friend/BagButton/LabelLastTime: ""2[34]時間[0-9]+分"".*> tap ViewFriend/Friend/ButtonSendAll", sending);
            Assert.That(Regex.Match(sending, @"(?s)> tap ViewFriend/Friend/ButtonSendAll.*").Value, Does.Not.Contain("present/send"));
            StringAssert.IsMatch(@"(?s)present/send player=1 failed=0.*player 2 sent bag to 1.*present/send_friend_all player=2 failed=0", run.ServerLog);
            Assert.That(run.ServerLog, Does.Contain("player 1 sent bag to 2"));
            Assert.That(run.ServerLog, Does.Not.Contain("present/send_friend_all player=1"));
            StringAssert.IsMatch(@"presentListPrefab\(Clone\)/Label1: ""A bag from Shin""\n[^\n]*presentListPrefab\(Clone\)/Label2: ""Bag 1こ""", receiving);
            StringAssert.IsMatch(@"(?s)> wait log present/send_friend_all.*100_Friend/BagButton/LabelLastTime: ""2[34]時間[0-9]+分"".*100_Friend/Nickname: ""Shin""", receiving);
            StringAssert.IsMatch(@"end: scene Game, .* 0 errors", sending);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", receiving);
            Assert.That(sendingExit, Is.EqualTo(0), sending);
            Assert.That(receivingExit, Is.EqualTo(0), receiving);
        }
    }
}
