using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Menu jobs run as a player would (server stand-in and Player, see JobsTests): present box,
    /// rename, options, friends (two devices against one server). Each fixture registers
    /// its players with JobsTests.NewPlayerScript and then plays its own script from the Menu.
    /// </summary>
    public static class MenuScripts
    {
        // A notice not yet shown on this device cuts in first; its button answers after a second.
        public const string Notice = @"
wait object DialogChild/BG/Button
wait 1.5
tap DialogChild/BG/Button
";

        // A new player's first Menu opens with the notice and the newcomer bonus, then
        // the login bonus of the day's first visit.
        public const string Opening = @"
wait scene Menu
wait log friend/Inquiry
" + Notice + @"
wait object DialogChild/BonusList
tap DialogChild/ButtonClose
";

        // Buttons answer once the opening is over.
        public const string FirstMenu = Opening + @"
wait object DialogChild/ButtonClose
tap DialogChild/ButtonClose
wait 3
";

        // From the idle Menu to a solo run: the right panel (the solo button, the battle being on), then
        // its start button.
        public const string StartRun = @"
tap PanelLeft/ButtonRunSolo MenuController.OnClickToNext
wait 2
tap PanelRight/ButtonStart MenuController.OnClickToStart
";
    }

    // On one device: the login bonus present is received, then the player is renamed.
    [TestFixture]
    public class PresentAndRenameJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object ButtonReceive
show DialogChild
tap ButtonReceive
wait log present/get_present
wait 1
show
tap DialogChild/ButtonClose InBoxPresent.OnClickClose
wait 1
tap PanelTop/ButtonRename MenuController.OnClickRename
wait object DialogChild/BG/ButtonOk
type InputName admin
tap DialogChild/BG/ButtonOk
wait log user/ngword
wait 0.5
show DialogChild
type InputName Kazama
tap DialogChild/BG/ButtonOk
wait object DialogChild/ButtonOk
tap DialogChild/ButtonOk
wait log Loading Title
wait scene Menu
wait log friend/Inquiry
wait 1
show PanelMenu/ViewCharacter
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

        // The box lists the login bonus; receiving it adds the medals, empties the box and
        // clears the menu badge.
        [Test]
        public void PresentBox_ReceivesLoginBonus()
        {
            StringAssert.IsMatch(@"presentListPrefab\(Clone\)/Label1: ""Login bonus day 1""", output);
            StringAssert.IsMatch(@"presentListPrefab\(Clone\)/Label2: ""Medal 100", output);
            Assert.That(run.ServerLog, Does.Contain("player 1 received present 1: 3001 x100"));
            string after = Regex.Match(output, @"(?s)> wait log present/get_present.*?> tap DialogChild/ButtonClose").Value;
            Assert.That(after, Does.Contain("LabelMedal: \"1100\""));
            Assert.That(after, Does.Not.Contain("presentListPrefab(Clone)"));
            Assert.That(after, Does.Not.Contain("Button3Present/Feed/Label"));
        }

        // A name with an NG word is refused in the dialog; a good one is confirmed, recorded,
        // and the game returns to Title and logs in again under the new name.
        [Test]
        public void Rename_RefusesNgWordThenRenames()
        {
            StringAssert.IsMatch(@"(?s)type InputName admin.*NgWordAlert: ""※そのなまえはつかえないゾ！"".*type InputName Kazama", output);
            StringAssert.IsMatch(@"(?s)user/ngword player=1 failed=33101.*user/ngword player=1 failed=0.*renamed player 1 ""Shin"" to ""Kazama"".*user/rename player=1 failed=0", run.ServerLog);
            StringAssert.IsMatch(@"(?s)user/rename.*\[Scene\] Loading Title.*user/login\?.*\[Scene\] Loading Menu.*LabelUserName: ""Kazama""", output);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }

    // Push switched off on the server, sound and run effects off in PlayerPrefs, then the cache
    // is cleared and the game downloads again from Title.
    [TestFixture]
    public class OptionsJobTests
    {
        JobRun run;
        string output;
        int exit;

        const string Script = MenuScripts.FirstMenu + @"
tap PanelLeft/GridMenu/ButtonOption MenuController.OnClickOption
wait object DialogChild/ButtonL10n
tap DialogChild/ButtonL10n/pushCheck/Button Option.OnClickPushCheck
wait log option/push_status
wait 0.5
tap DialogChild/ButtonConfiguration Option.OnClickConfigurationButton
wait object BG/SettingBtn/BGMCheck/Button
tap BG/SettingBtn/BGMCheck/Button Configuration.OnClickBgmCheck
tap BG/SettingBtn/RunEffectCheck/Button Configuration.OnClickEffectCheck
tap DialogChild/ButtonClose Configuration.OnClickClose
wait 1
tap DialogChild/ButtonCacheClear Option.OnClickCacheClearButton
wait object BG/Label2
show DialogChild
tap BG/ButtonYes CacheClear.OnClickCacheClear
wait log Loading Title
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

        [Test]
        public void Options_KeepSettingsAndPushOnServer()
        {
            Assert.That(run.ServerLog, Does.Contain("player 1 push 0"));
            string prefs = File.ReadAllText(Path.Combine(run.DataPath, "PlayerPrefs.json"));
            foreach (var key in new[] { "soundCheck", "effectCheck", "pushCheck" })
                StringAssert.IsMatch("\"" + key + @""": \[\s*""s"",\s*""0""", prefs);
            foreach (var key in new[] { "seCheck", "otherEffectCheck" })
                StringAssert.IsMatch("\"" + key + @""": \[\s*""s"",\s*""1""", prefs);
        }

        [Test]
        public void CacheClear_ReturnsToTitleAndDownloadsAgain()
        {
            Assert.That(output, Does.Contain("※キャッシュクリアでセーブデータはさくじょされません。"));
            StringAssert.IsMatch(@"(?s)> tap BG/ButtonYes.*\[Scene\] Loading Title.*user/login\?.*GET \S+/bg1\.android\.unity3d\?v=1&p=l -> 200.*\[Scene\] Loading Menu", output);
            Assert.That(File.Exists(Path.Combine(run.DataPath, "cache", "bg1.ab")));
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", output);
            Assert.That(exit, Is.EqualTo(0), output);
        }
    }

    // With two devices against one server: Masao finds Shin by name and asks; Shin accepts from
    // the inbox, sees Masao in the friend list and, looking Masao up by player id, is offered removal.
    // Both search from the friend list's search row (the bargain's gauge has the search box's place).
    [TestFixture]
    public class FriendsJobTests
    {
        JobRun run;
        string asking, accepting;
        int askingExit, acceptingExit;

        public const string Ask = MenuScripts.FirstMenu + @"
tap ButtonTabFriend
type 992_Search/InputSearch Shin
tap 992_Search/ButtonSearch
wait object GridList/listFriendBase(Clone)/ButtonRegist
show DialogChild
tap GridList/listFriendBase(Clone)/ButtonRegist
wait object BG/ButtonApply
show DialogChild
tap BG/ButtonApply
wait log friend/Inquiry
wait 1
show DialogChild
";

        public const string Accept = MenuScripts.FirstMenu + @"
show PanelLeft/GridMenu
tap PanelLeft/GridMenu/Button3Present MenuController.OnClickPresent
wait object InnerBG/ButtonFriend
tap InnerBG/ButtonFriend
wait object GridList/listFriendBase(Clone)/ButtonRegist
show DialogChild
tap GridList/listFriendBase(Clone)/ButtonRegist
wait object BG/ButtonOk
tap BG/ButtonOk
wait log friend/Inquiry
wait 1
show DialogChild
tap BG/ButtonClose
tap DialogChild/ButtonClose
wait 1
tap ButtonTabFriend
wait 1
show ViewFriend
type 992_Search/InputSearch 2
tap 992_Search/ButtonSearch
wait object BG/ButtonDelete
show DialogChild
";

        [OneTimeSetUp]
        public void Play()
        {
            run = new JobRun();
            run.Register();
            run.Register("Masao", run.SecondDevice);
            askingExit = run.Play(Ask, out asking, run.SecondDevice);
            acceptingExit = run.Play(Accept, out accepting);
        }

        [OneTimeTearDown]
        public void Stop() { run.Dispose(); }

        // Search by name lists Shin; the detail (friend/detail) offers the request, which is sent.
        [Test]
        public void SearchAndRequest()
        {
            StringAssert.IsMatch(@"(?s)friend/search\?player_id=2.*listFriendBase\(Clone\)/Nickname: ""Shin""", asking);
            StringAssert.IsMatch(@"(?s)friend/detail\?player_id=2.*BG/Nickname: ""Shin"".*BG/ClassName: ""Bronze""", asking);
            Assert.That(asking, Does.Contain("LabelResultText: \"ともだち申請しました！\""));
            Assert.That(run.ServerLog, Does.Contain("friend request player 2 -> 1: 0"));
            Assert.That(askingExit, Is.EqualTo(0), asking);
        }

        // The request shows in Shin's badge and inbox; accepting makes both friends.
        [Test]
        public void AcceptAndList()
        {
            Assert.That(accepting, Does.Contain("Button3Present/Feed/Label: \"2\""));   // login bonus + request
            StringAssert.IsMatch(@"InnerBG/ScrollView/GridList/listFriendBase\(Clone\)/Nickname: ""Masao""", accepting);
            Assert.That(accepting, Does.Contain("LabelResultText: \"ともだち承認しました！\""));
            Assert.That(run.ServerLog, Does.Contain("friend permission player 1 -> 2: 0"));
            StringAssert.IsMatch(@"ViewFriend/Friend/FriendList/Grid/100_Friend/Nickname: ""Masao""", accepting);
            StringAssert.IsMatch(@"(?s)> type 992_Search/InputSearch 2.*friend/detail\?player_id=1.*BG/Nickname: ""Masao""", accepting);
            StringAssert.IsMatch(@"end: scene Menu, .* 0 errors", accepting);
            Assert.That(acceptingExit, Is.EqualTo(0), accepting);
        }
    }
}
