using System;
using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// The start, registration and menu jobs run as a player would: the server stand-in on
    /// 127.0.0.1 and the Player (Title scene onwards) with a script of taps, once as a new player
    /// (language, terms, registration) and then, against the same server, as a returning
    /// player (login, download, menu sync). Each test reads its job's part of what the two
    /// runs printed.
    /// </summary>
    [TestFixture]
    public class JobsTests
    {
        JobRun run;
        string newPlayer, returning;
        int newPlayerExit, returningExit;

        public const string NewPlayerScript = @"
wait scene LanguageSelect
tap EnglishBtn
tap DialogChild/BG/ButtonOk
wait scene UserRegist
wait object Kiyaku/BG/ButtonNonAgree
show
drag Kiyaku/BG/2D Sprite/ScrollView 0 2000
wait object Kiyaku/BG/ButtonAgree
tap Kiyaku/BG/ButtonAgree
type InputName badword
tap Regist/BG/ButtonOk
wait log user/ngword
wait 0.5
show
type InputName Shin
tap Regist/BG/ButtonOk
wait object DialogChild/ButtonOk
show
tap DialogChild/ButtonOk
wait log user/info_get
";

        const string ReturningScript = MenuScripts.Opening + @"
wait 1
show
";

        [OneTimeSetUp]
        public void RunNewAndReturningPlayer()
        {
            run = new JobRun();
            // Back to the name entry once more, then an empty name: refused on the device.
            newPlayerExit = run.Play(NewPlayerScript.Replace("tap Kiyaku/BG/ButtonAgree\n", @"tap Kiyaku/BG/ButtonAgree
tap Regist/BG/ButtonBack UserRegistController.OnClickBack
tap Regist/BG/ButtonOk
wait text ※なまえがはいってないゾ！
"), out newPlayer);
            returningExit = run.Play(ReturningScript, out returning);
        }

        [OneTimeTearDown]
        public void StopServer()
        {
            run.Dispose();
        }

        static int Count(string text, string pattern)
        {
            return Regex.Matches(text, pattern).Count;
        }

        // An unknown device goes to the language choice; English loads the dictionary and the
        // registration screen follows, in English.
        [Test]
        public void ChooseLanguage_LoadsDictionaryThenRegistration()
        {
            Assert.That(newPlayer, Does.Contain("[Scene] Loading LanguageSelect"));
            StringAssert.IsMatch(@"(?s)localize/dictionary.*\[Scene\] Loading UserRegist", newPlayer);
            StringAssert.IsMatch(@"(?s)user/ngword.*Regist/BG/2D Sprite/InputName/Label", newPlayer);
        }

        // The terms come from terms/info and Agree appears only once they are scrolled through.
        [Test]
        public void Terms_ShownAndAgreedAfterScrolling()
        {
            Assert.That(newPlayer, Does.Contain("LabelBody: \"Terms of use of the local stand-in server."));
            StringAssert.IsMatch(@"(?s)> drag .*> wait object Kiyaku/BG/ButtonAgree\s*\n\[Player\] > tap Kiyaku/BG/ButtonAgree\s*\n\[Player\] tapped", newPlayer);
        }

        // After going back to the name entry, an empty name is refused on the device; a name
        // with an NG word is refused (33101) and the refusal shown once; a good name is confirmed,
        // registered, and the game logs in again as the new player.
        [Test]
        public void Register_RefusesNgWordThenRecordsPlayer()
        {
            StringAssert.IsMatch(@"> wait text ※なまえがはいってないゾ！\s*\n\[Player\] > type InputName badword", newPlayer);
            Assert.That(Count(newPlayer, "NgWordAlert: "), Is.EqualTo(1));
            StringAssert.IsMatch(@"(?s)user/ngword player=0 failed=33101.*user/ngword player=0 failed=0.*registered player 1 ""Shin"".*user/register player=0 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)user/register.*user/login\?player_id=1 -> 200.*user/info_get\?player_id=1", newPlayer);
            Assert.That(newPlayerExit, Is.EqualTo(0), newPlayer);
        }

        // A returning player logs in: language data, login, the three master parts, user info.
        [Test]
        public void Login_ReadsMasterPartsAndUserInfo()
        {
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading Title.*language/get_language_data.*user/login\?.*(master/apart.*){3}user/info_get.*\[Scene\] Loading Menu", returning);
            Assert.That(returning, Does.Not.Contain("user/get_login_strat_data"));
        }

        // The asset bundles of the master's list are downloaded, validated and cached.
        [Test]
        public void Download_CachesBundlesBeforeMenu()
        {
            StringAssert.IsMatch(@"(?s)GET \S+/cdn/unity55x/assetbundle/bg1\.android\.unity3d\?v=1&p=l -> 200.*\[Scene\] Loading Menu", returning);
            Assert.That(File.Exists(Path.Combine(run.DataPath, "cache", "bg1.ab")));
        }

        // The menu's daily sync completes and the menu shows the player and the login bonus.
        [Test]
        public void Menu_SyncsAndShowsPlayer()
        {
            StringAssert.IsMatch(@"(?s)\[Scene\] Loading Menu.*user/login_check.*present/inquiry.*friend/Inquiry", returning);
            Assert.That(returning, Does.Contain("LabelUserName: \"Shin\""));
            Assert.That(returning, Does.Contain("[LoginBonus]"));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", returning);
            Assert.That(returningExit, Is.EqualTo(0), returning);
        }
    }
}
