using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    // On one device: the Menu's video is watched up to the day's limit and then
    // refused; the offer wall opens and is closed; the first run's result is shared to LINE, Twitter
    // and Facebook; the fifth run uses the last bag, and the video offered at its end gives a bag.
    [TestFixture]
    public class AdsAndShareJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string WatchMenuVideo = @"
tap PanelLeft/GridMenu/Button1Invite MenuController.OnClickInvite
wait log video/info
wait 0.5
show DialogChild
tap DialogChild/BG/ButtonOk
wait log video/result
wait 0.5
show DialogChild
tap DialogChild/BG/ButtonOk
wait 6
";

        public const string Run = MenuScripts.StartRun + @"
wait scene Game
wait log run/run_finish
wait object Result(Clone)
";

        public const string BackToMenu = @"
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait scene Menu
wait log friend/Inquiry
wait 1
";

        const string Script = MenuScripts.FirstMenu + "wait 3\n" + WatchMenuVideo + WatchMenuVideo + @"
show PanelLeft/GridMenu
tap PanelLeft/GridMenu/Button1Invite MenuController.OnClickInvite
wait 0.5
show DialogChild
tap DialogChild/buttonOk
wait 1
tap PanelLeft/ButtonOfferWall MenuController.OnClickOfferWall
wait log dismissed
wait 1
show
" + Run + @"
tap Result(Clone)/Button6 ResultController.OnClickButton6
wait object ResultShare(Clone)
tap ResultShare(Clone)/ButtonLine ResultShareController.OnClickLineButton
wait log bargain/score_message
wait 0.5
tap ResultShare(Clone)/ButtonTwitter ResultShareController.OnClickTwitterButton
wait log bargain/score_message
wait 0.5
tap ResultShare(Clone)/ButtonFacebook ResultShareController.OnClickFacebookButton
wait log Facebook
wait 0.5
tap ResultShare(Clone)/ButtonFacebook ResultShareController.OnClickFacebookButton
wait log bargain/score_message
wait 0.5
tap ResultShare(Clone)/ButtonClose ResultShareController.OnClickCloseButton
wait object Result(Clone)
" + BackToMenu + Run + BackToMenu + Run + BackToMenu + Run + BackToMenu + Run + @"
tap Result(Clone)/Button1 ResultController.OnClickButton1
wait log video/run_watch_info
wait 0.5
show VideoAds(Clone)
tap VideoAds(Clone)/BG/ButtonOk
wait log video/run_watch_complete
wait 0.5
show VideoAdsResult(Clone)
tap VideoAdsResult(Clone)/BG/ButtonOk
wait scene Menu
wait log friend/Inquiry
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

        // Two videos from the Menu, each played to its end, each sending its medals to the
        // present box while the day's count goes down; the third tap is refused for today. The
        // fifth run takes the last bag, and the video then offered gives a bag.
        [Test]
        public void Video_RewardsUpToDayLimitAndAfterLastBag()
        {
            StringAssert.IsMatch(@"(?s)あと\[ffd800\] 2 \[-\]回どうがが見れるよ！.*GoogleMobileAds: rewarded video \S+ played to its end.*video/result\?.*プレゼントをゲットしたゾ！.*あと\[ffd800\] 1 \[-\]回どうがが見れるよ！.*video/result\?", output);
            StringAssert.IsMatch(@"(?s)player 1 watched menu video 1 \(ad type 4\): 3001 x50 to the present box.*player 1 watched menu video 2 \(ad type 4\): 3001 x50 to the present box", run.ServerLog);
            Assert.That(output, Does.Contain("Button3Present/Feed/Label: \"3\""));   // login bonus + two videos
            StringAssert.IsMatch(@"(?s)今日はもう見れるどうががないゾ！\\nまた明日来てね！"".*?dialog [^\n]*/DialogChild \[VideoAdsError\]", output);
            Assert.That(Regex.Matches(run.ServerLog, "POST video/result ").Count, Is.EqualTo(2));
            StringAssert.IsMatch(@"(?s)run started player 1: hp 0.*player 1 watched run video 1 \(ad type 4\): 1001 x1 to the present box", run.ServerLog);
            StringAssert.IsMatch(@"(?s)VideoAds\(Clone\)/BG/innerBG/BagLabel1: ""ようちえんバッグがなくなったよ！"".*played to its end.*VideoAdsResult\(Clone\)/BG/innerBG/BagLabel: ""ようちえんバッグをゲットしたよ!\\nもう一回ランしよう!""", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }

        // The offer wall connected at start; it shows and is dismissed with no offer completed,
        // and no error modal opens.
        [Test]
        public void OfferWall_OpensAndCloses()
        {
            StringAssert.IsMatch(@"(?s)Tapjoy: connected.*> tap PanelLeft/ButtonOfferWall.*Tapjoy: DALREZO_OfferWall shows a blank offer wall.*Tapjoy: DALREZO_OfferWall dismissed, no offer completed", output);
            Assert.That(output, Does.Not.Contain("ModalTapjoyError"));
        }

        // The first run's new record goes to LINE (with the game's URL) and Twitter (with its
        // hashtags); Facebook's sign-in says no one is signed in, so nothing is posted there, and
        // a second tap tries the sign-in again.
        [Test]
        public void Share_ResultToLineAndTwitterFacebookSignedOut()
        {
            StringAssert.IsMatch(@"LinePlugin: shared to LINE: Shinさんが、さいこうきろくを更新したゾ！！すぐ確認してみれば～\nhttps://goo.gl/a0nSNd\n", output);
            StringAssert.IsMatch(@"TwitterPlugin: shared to Twitter: Shinさんが、さいこうきろくを更新したゾ！！すぐ確認してみれば～\nhttps://goo.gl/a0nSNd\n#カスカベランナー #クレヨンしんちゃん", output);
            StringAssert.IsMatch(@"(?s)> tap ResultShare\(Clone\)/ButtonFacebook.*Facebook: no one signs in on this machine.*> tap ResultShare\(Clone\)/ButtonClose.*> tap Result\(Clone\)/Button1.*\[Scene\] Loading Menu", output);
            Assert.That(output, Does.Not.Contain("Facebook: not signed in, nothing shared"));
            Assert.That(Regex.Matches(output, "Facebook: no one signs in on this machine").Count, Is.EqualTo(2));
        }
    }
}
