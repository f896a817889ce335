/*
 * Checks values the server works out from a stored account, its tables and the current time, as
 * the lobby shows them. Some tests use a second server whose new users start from veteran.json,
 * created on the first read of Veteran and then shared here. Others use GameRun.Server. The tests
 * change Account fields, server fields or statics such as Account.StartWithNotices directly, then
 * drive the client and read the printed tree or a fetched page.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The server stand-in's answers computed from the stored user, the tables and the clock, as the game's screens show them.</summary>
    public class ServerAnswersTests
    {
        /// <summary>
        /// Null until Veteran is first read, after which every test here reuses it.
        /// </summary>
        static Server veteran;

        /// <summary>One server for these tests whose new users start as start/veteran.json gives them.</summary>
        static string Veteran { get { if (veteran == null) veteran = GameRun.StartVeteranServer(); return veteran.BaseUrl + "/"; } }

        static GameRun VeteranGuest(string nickname)
        {
            // The client is pointed at the veteran server instead of the shared one.
            GameRun run = new GameRun(null, Veteran);
            run.RegisterGuest(nickname);
            return run;
        }

        static Account Stored(Server server, string name) { return server.Users.Single(u => u.FullName == name); }

        [Fact]
        public void AFriendsLastLoginAndTheGiftsWaitOf24HoursFollowTheServersClock()
        {
            string prefs = GameRun.NewPrefs();
            // Tilda's prefs folder is kept so that a later run comes back as her.
            new GameRun(prefs).RegisterGuest("Tilda");
            new GameRun().RegisterGuest("Tomas");
            Account tilda = Stored(GameRun.Server, "Tilda"), tomas = Stored(GameRun.Server, "Tomas");
            // The friendship is set on both accounts directly on the server.
            tilda.Friends.Add(tomas.Id);
            tomas.Friends.Add(tilda.Id);
            // 3 hours 20 minutes ago should print as 3 and 20 in the last login text.
            tomas.LastLogin = DateTime.UtcNow.AddHours(-3).AddMinutes(-20);

            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            string row = run.Run("frames 150", "click friendsButton", "frames 30", "click friendGrid/FriendObject0/sendButton", "frames 30", "tree friendGrid/FriendObject0");
            Assert.Contains(LangPack.Get("LastUpdateTime") + "[00fd11]" + string.Format(LangPack.Get("connecTimeText2"), 3, 20) + "[-]", row);
            // A gift just sent waits 24 hours, so the label reads 23 : 59 and some seconds.
            Assert.Matches("remainTimeLabel \"23 : 59 : [0-5][0-9]\"", row);
            // The client's clock has been synced to within two seconds of the real time.
            Assert.InRange(Timef.timestamp - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -2000, 2000);
        }

        [Fact]
        public void ALevelUpFollowsAWinThatFinishesTheLevelsExp()
        {
            GameRun run = VeteranGuest("Leveler");
            Account stored = Stored(veteran, "Leveler");
            PlayerPrefsManager.SetSeenSynopsys();
            Stage.SelectStage(StageTable.stageDataList[1]);
            User.GameStart();
            run.Run("frames 5");
            // A win on the selected stage, reported straight to the server.
            User.GameEnd(true, 1, new int[0], false, 60000);
            run.Run("frames 5");
            // 30 exp short of level 21 (82230 in the game's level table), the win's 100 exp carries 70 into it.
            Assert.Equal(new[] { 21, 82300 }, new[] { stored.Level, stored.Exp });
            // Refresh makes the label read the new level.
            LobbyUIManager.Instance.Refresh();
            Assert.Contains("userLevelLabel \"21\"", run.Run("frames 1", "tree playerInfoUI"));
        }

        [Fact]
        public void TheEfcScreenShowsTheSeasonsTimeLeftAndItsPlayers()
        {
            GameRun run = VeteranGuest("Seasoned");
            // The extra 30 seconds keep the minutes at 30 while the test runs, giving days 2,
            // hours 3, minutes 30.
            veteran.SeasonEnd = DateTime.UtcNow.AddDays(2).AddHours(3).AddMinutes(30).AddSeconds(30);
            string screen = run.Run("click efcButton", "frames 10", "tree rankingUI");
            Assert.Contains("remainTime \"" + string.Format(LangPack.Get("remainTimeText1"), 2, 3, 30) + "\"", screen);
            // The participant count is the number of veteran users whose MaximumClearRound is at
            // least 0.
            Assert.Contains("population \"" + string.Format(LangPack.Get("EFC_All_Participants"), veteran.Users.Count(u => u.MaximumClearRound >= 0)) + "\"", screen);
        }

        [Fact]
        public void TwoMaxedUnitsOfAKindFuseIntoOneOfTheNextGrade()
        {
            GameRun run = new GameRun(null, Veteran);
            run.Host.Start("Lobby");
            string root = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
            // Each line of the script runs as one Host command, and the account it registers is
            // read as Fuser.
            string shown = run.Run(File.ReadAllLines(Path.Combine(root, "examples", "Team-fusion.txt")));
            Account stored = Stored(veteran, "Fuser");
            Assert.Contains("unitName \"Archer\"", shown);
            // After the fusion, the first slot holds an Archer (41).
            Assert.Equal(41, stored.FindUnit(stored.Slots[0]).UnitId);
            // Exactly one unit of type 23 remains, and it is at level 1.
            Assert.Equal(new[] { 1 }, stored.Units.Where(u => u.UnitId == 23).Select(u => u.Level));
        }

        [Fact]
        public async System.Threading.Tasks.Task TheNoticeBoardPageListsTheRunningEvents()
        {
            // Set only for this registration, so the account starts with notices, and cleared in
            // finally.
            Account.StartWithNotices = true;
            GameRun run = new GameRun();
            try { run.RegisterGuest("Boarder"); }
            finally { Account.StartWithNotices = false; }
            // Two notice popups are closed in turn before the web view's page is read.
            run.Run("click NoticePopup(Clone)/closeBtn", "frames 30", "click NoticePopup(Clone)/closeBtn", "frames 30");
            string url = run.Host.Find("webViewTop").GetComponent<WebViewObject>().Url;
            string page = await new HttpClient().GetStringAsync(url);
            // The page fetched from the web view's URL lists each running event.
            Assert.Contains("<li>goldBonus 2 (0), ", page);
            Assert.Contains("<li>bonusStage 1 (46), ", page);
        }
    }
}
