/*
 * Drives the lobby's mission, achievement, star-reward, attendance and event-notice screens
 * through GameRun's command host, then checks both the printed UI tree and the server's stored
 * account. Most tests register a guest on the shared GameRun.Server and look that account up by
 * nickname. Tests that need a particular start state start a server of their own, pass its URL to
 * GameRun and stop it before asserting. Tests that reuse a prefs folder build a second GameRun on
 * it to see what a returning player gets without registering again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionsTests
    {
        /// <summary>A new guest of a server started with --notices: two running events and a first day to attend.</summary>
        static void RegisterWithNotices(GameRun run, string nickname)
        {
            // The flag is a static on Account, so it is set only around this one registration and
            // reset in finally, so that a failing registration does not leave it on for the guests
            // of later tests.
            GameServer.Account.StartWithNotices = true;
            try { run.RegisterGuest(nickname); }
            finally { GameServer.Account.StartWithNotices = false; }
        }

        static GameServer.Account Stored(string name)
        {
            // Single throws when no user or several users have the name, so each test registers
            // under a nickname of its own on the shared server.
            return GameRun.Server.Users.Single(u => u.FullName == name);
        }

        [Fact]
        public void ClearedMissionIsAcceptedAndLeavesTheList()
        {
            GameRun run = new GameRun();
            RegisterWithNotices(run, "MisTaker");
            GameServer.Account stored = Stored("MisTaker");
            // Read after registration, so the final check counts only the mission reward, here
            // exactly 3 stones.
            int stone = stored.Stone;
            // The daily tab is the one first shown: a mission at 0/3 and one at 100/100 with its
            // accept button, while the weekly 0/5 mission appears only after weeklyTapImg.
            string list = run.Run("click missionButton", "frames 40", "tree missionGrid");
            Assert.Contains("progressText \"0/3\"", list);
            Assert.Contains("acceptButton (button)\n    progressText \"[03f302ff]100[-]/100\"", list);
            Assert.DoesNotContain("0/5", list);
            Assert.Contains("progressText \"0/5\"", run.Run("click weeklyTapImg", "tree missionGrid"));

            // todayTapImg goes back to the daily list before the accept; afterwards the grid has
            // no MissionObject1 and the stored account has no mission with id 3.
            string after = run.Run("click todayTapImg", "click acceptButton", "frames 30", "tree missionGrid");
            Assert.DoesNotContain("MissionObject1", after);
            Assert.DoesNotContain(stored.Missions, m => m.Id == 3);
            Assert.Equal(stone + 3, stored.Stone);
        }

        [Fact]
        public void AMissionsUnitRewardJoinsTheOwnedUnits()
        {
            // Each new user of this server gets one mission (id 4, target 3, reward unit 41) and a
            // today record whose playCount already equals the target of 3.
            GameServer.Server server = new GameServer.Server(GameServer.Server.FreePort()) { StartState = new GameServer.StartState
            {
                Missions = new System.Collections.Generic.List<GameServer.MissionState> { new GameServer.MissionState { Id = 4, Type = "playCount", Term = 1, Target = 3, TakeType = "unit", TakeValue = 41 } },
                Record = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, int>> { ["today"] = new System.Collections.Generic.Dictionary<string, int> { ["playCount"] = 3 } },
            } };
            server.Start();
            // A null prefs gives this player a fresh folder, and the URL points it at this server
            // rather than the shared one.
            GameRun run = new GameRun(null, server.BaseUrl + "/");
            run.RegisterGuest("MisUnit");
            // Counted before accepting, so the check expects exactly one more unit 41 than the
            // user already held.
            int archers = User.myInfo.hasUnits.Values.Count(u => u.unitID == 41);
            run.Run("click missionButton", "frames 40", "click acceptButton", "frames 30");
            // Stopped before any assert, so a failing assert does not leave the server running;
            // its Users stay readable afterwards.
            server.Stop();
            Assert.Empty(server.Users.Single().Missions);
            Assert.Equal(archers + 1, User.myInfo.hasUnits.Values.Count(u => u.unitID == 41));
        }

        [Fact]
        public void AnEventWithoutDatasSignsInAndShowsItsNotice()
        {
            // The event's Datas is empty, and it runs from a day ago to a week ahead, so it counts
            // as running at registration.
            GameServer.Server server = new GameServer.Server(GameServer.Server.FreePort()) { StartState = new GameServer.StartState
            {
                Events = new System.Collections.Generic.List<GameServer.EventState> { new GameServer.EventState { Id = 1, Type = "goldBonus", Value = 2, Datas = "", Start = System.DateTime.UtcNow.AddDays(-1), End = System.DateTime.UtcNow.AddDays(7) } },
            } };
            server.Start();
            GameRun run = new GameRun(null, server.BaseUrl + "/");
            // Logged captures console output, where the engine's Debug log goes, so that the check
            // for an Exception message covers the whole registration.
            string log = GameRun.Logged(() => run.RegisterGuest("NoDatas"));
            string notice = run.Run("tree NoticePopup(Clone)/img");
            server.Stop();
            Assert.DoesNotContain("Exception", log);
            // The events table is keyed by the event's id, 1 here.
            Assert.Empty(User.myInfo.events[1].datas);
            Assert.Contains("/notice/event?id=1]", notice);
        }

        [Fact]
        public void UnclearedMissionAndAchievementAreRefused()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("MisRefused");
            GameServer.Account stored = Stored("MisRefused");
            int stone = stored.Stone, gold = stored.Gold;
            bool? missionOk = null, achievementOk = null;
            // The reward requests are sent directly, without the UI; each callback records the
            // reply's success flag, which stays null until a reply arrives.
            Mission.AsseptReward(User.myInfo.hasmissions[1], (s, r) => missionOk = r.GetBoolean("success"));
            Achievement.AsseptReward(User.myInfo.achievements[AchievementData.AchievementType.StageClear], (s, r) => achievementOk = r.GetBoolean("success"));
            // With no reply within these frames a flag stays null and Assert.False fails on it.
            run.Run("frames 20");
            Assert.False(missionOk);
            Assert.False(achievementOk);
            Assert.Contains(stored.Missions, m => m.Id == 1);
            Assert.Equal(0, stored.Achievements.Single(a => a.Type == "StageClear").Grade);
            Assert.Equal(stone, stored.Stone);
            Assert.Equal(gold, stored.Gold);
        }

        [Fact]
        public void AchievementsShowProgressAndGiveClearedRewardsAndReachedStars()
        {
            // One prefs folder for two players: the first registers, and the second logs in as the
            // same user after the server's stage scores are changed.
            string prefs = GameRun.NewPrefs();
            new GameRun(prefs).RegisterGuest("Starry");
            GameServer.Account stored = Stored("Starry");
            stored.StageScores.AddRange(new[] { 3, 1 });
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            string list = run.Run("frames 150", "click achievementButton", "frames 30", "tree achievementUI");
            Assert.Contains("progressText \"3/3\"", list);
            Assert.Contains("progressText \"1/2\"", list);
            // Read once, so the Collect reward must add 5 stones and the star reward 10 more, 15
            // in total.
            int stone = stored.Stone;
            list = run.Run("click acceptButton", "frames 30", "tree achievementUI");
            Assert.Equal(1, stored.Achievements.Single(a => a.Type == "Collect").Grade);
            Assert.Equal(stone + 5, stored.Stone);
            Assert.Contains("progressText \"3/6\"", list);
            Assert.DoesNotContain("acceptButton (button)", list);

            string stars = run.Run("click starRewardButton", "frames 30", "tree starRewardGrid");
            Assert.Contains("targetLabel \"3/3\"\n    rewardLabel", stars);
            // 4 is the sum of the two stored stage scores, 3 + 1.
            Assert.Contains("targetLabel \"4/6\"", stars);
            stars = run.Run("click acceptButton", "frames 30", "tree starRewardGrid");
            Assert.Equal(1, stored.Achievements.Single(a => a.Type == "Star").Grade);
            Assert.Equal(stone + 15, stored.Stone);
            Assert.DoesNotContain("acceptButton (button)", stars);
            Assert.Contains("completeIcon", stars);
        }

        [Fact]
        public void AttendanceShowsTheDayAndItsRewardOnceADay()
        {
            string prefs = GameRun.NewPrefs();
            GameRun run = new GameRun(prefs);
            RegisterWithNotices(run, "Attender");
            GameServer.Account stored = Stored("Attender");
            Assert.Equal(1, stored.Attendance);
            // The 1100 includes the day's reward of 100 gold shown on day0 of the popup.
            Assert.Equal(1100, stored.Gold);
            string popup = run.Run("tree AttendancePopup(Clone)");
            Assert.Contains("day0\n    wealthIcon [frame_top_gold]\n    wealthValue \"100\"\n    unitIcon\n    selectObject", popup);
            Assert.Contains("goldInfo\n    numberText \"1100\"", run.Run("tree topMenuUI"));
            Assert.DoesNotContain("AttendancePopup", run.Run("click okButton", "frames 40", "tree"));

            // Same prefs on the same day: no attendance popup, and the count stays at 1.
            GameRun again = new GameRun(prefs);
            again.Host.Start("Lobby");
            Assert.DoesNotContain("AttendancePopup", again.Run("frames 150", "tree"));
            Assert.Equal(1, stored.Attendance);
        }

        [Fact]
        public void EventNoticesOpenAndCloseAndDontShowTodayIsKept()
        {
            string prefs = GameRun.NewPrefs();
            GameRun run = new GameRun(prefs);
            RegisterWithNotices(run, "Noticer");
            Assert.Contains("/notice/event?id=1]", run.Run("tree NoticePopup(Clone)/img"));
            // The checkBox is ticked on the first notice only, so only NoticePopup1_day is stored.
            run.Run("click checkBox", "click NoticePopup(Clone)/closeBtn", "frames 30");
            Assert.Contains("/notice/event?id=2]", run.Run("tree NoticePopup(Clone)/img"));
            run.Run("click NoticePopup(Clone)/closeBtn", "frames 30");
            Assert.True(PlayerPrefs.HasKey("NoticePopup1_day"));
            Assert.False(PlayerPrefs.HasKey("NoticePopup2_day"));

            string popup = run.Run("tree FullScreenPopup(Clone)");
            Assert.Contains("titleTextureUI [title_bonusStage]", popup);
            // The backreference requires the model's clone name to equal the unitName label.
            Assert.Matches("UnitInfo\\(Clone\\)\n      starAlignTool\n      modelParent\n        (\\w+)\\(Clone\\)\n      unitName \"\\1\"", popup);
            WebViewObject page = run.Host.Find("webViewTop").GetComponent<WebViewObject>();
            Assert.Equal(Config.BASE_URL + "/notice/listForApp?lang=" + LangPack.langCode, page.Url);
            Assert.True(page.Visible);
            string tree = run.Run("click buttonTexture", "click MainNoticePopup(Clone)/closeBtn", "frames 40", "tree");
            Assert.False(page.Visible);
            // The leading spaces keep NoticePopup(Clone) from matching inside
            // MainNoticePopup(Clone).
            Assert.DoesNotContain("  NoticePopup(Clone)", tree);
            Assert.DoesNotContain("  MainNoticePopup(Clone)", tree);
            Assert.DoesNotContain("  FullScreenPopup(Clone)", tree);

            GameRun again = new GameRun(prefs);
            again.Host.Start("Lobby");
            // The returning player sees only event 2's notice, since event 1 was hidden for the
            // day, and a single close leaves none.
            again.Run("frames 150", "click NoticePopup(Clone)/closeBtn", "frames 30");
            Assert.DoesNotContain("  NoticePopup(Clone)", again.Run("tree"));
        }

        [Fact]
        public void ANoticeShownByTheClosingNoticesCallbackOpens()
        {
            GameRun run = new GameRun();
            run.Host.Start("Lobby");
            run.Run("frames 60");
            NoticePopup.ShowPopup(1, Config.BASE_URL + "/notice/event?id=1");
            // The callback is set after the first popup is shown, so it runs when that popup
            // closes and must be able to open a second popup of the same kind.
            NoticePopup.callBack = () => NoticePopup.ShowPopup(2, Config.BASE_URL + "/notice/event?id=2");
            run.Run("frames 60", "click NoticePopup(Clone)/closeBtn", "frames 30");
            Assert.Contains("/notice/event?id=2]", run.Run("tree NoticePopup(Clone)/img"));
        }
    }
}
