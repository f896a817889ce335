using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// From the lobby's main screen through the world map and the ready screen into a stage of the
    /// Ingame scene, its battle and result, and back, with the stage routes of the server stand-in.
    /// </summary>
    public class StageTests
    {
        static GameServer.Account Stored(string name) { return GameRun.Server.Users.Single(u => u.FullName == name); }

        static string UnitName(int unitId) { return (string)GameRun.Server.Tables.Row("units", unitId)["name"]; }

        /// <summary>The world map, stage 3 (locked) and stage 1 tapped, and the ready screen's start: the Ingame scene loads.</summary>
        static string StartStage1(GameRun run)
        {
            // The story, shown before a new user's first battle, was seen (StoryTests runs it).
            PlayerPrefsManager.SetSeenSynopsys();
            return run.Run("click mapButton", "frames 200", "click stage3", "frames 30", "tree WorldMap", "click stage1", "frames 30", "click startButton", "frames 300");
        }

        /// <summary>Summons units and strikes with the camp until the stage ends (at most max rounds).</summary>
        static void Fight(GameRun run, int max)
        {
            for (int i = 0; i < max && !StageManager.Instance.isEnd; i++) run.Run("click createButton" + i % 3, "click attackButton", "frames 15");
        }

        [Fact]
        public void StageFromTheWorldMapIsWonAndTheServerStoresTheResult()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Vic");
            // The map, left with the back button and opened again, is there once; the locked stage's tap leaves it shown.
            run.Run("click mapButton", "frames 200", "click backButtonObj", "frames 60");
            string map = StartStage1(run);
            Assert.Contains("WorldMap\n  stageMarker\n  stage1 (button)\n  stage2 (button)\n    lockObject\n  stage3 (button)\n    lockObject\n", map);
            Assert.Equal(Stage.selectStageData.stageID, 1);
            Assert.Equal(4, Stored("Vic").Star);

            // The speed button doubles time; the pause button stops it and resume gives it back.
            run.Run("click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "click timeScaleButton");
            Assert.Equal(2f, Time.timeScale);
            Assert.Contains("pauseScreen", run.Run("click pauseButton", "tree IngameUIManager"));
            Assert.Equal(0f, Time.timeScale);
            run.Run("click pauseScreen/resumeButton");
            Assert.Equal(2f, Time.timeScale);

            Fight(run, 200);
            Assert.True(StageManager.Instance.isWin);
            string result = run.Run("frames 150", "tree IngameUIManager/resuleScreen");
            Assert.Contains("winObject", result);
            Assert.Contains("rewardGoldLabel \"200\"", result);
            GameServer.Account stored = Stored("Vic");
            Assert.Equal(1, stored.ClearStageId);
            Assert.Equal(1200, stored.Gold);
            Assert.Equal(1, stored.Record["total"]["winCount"]);
            Assert.InRange(stored.StageScores[0], 1, 3);
            Assert.Contains(stored.Units, u => u.UnitId == 23 && u.Id == stored.LastRewardUnitId);
            Assert.Contains("rewardUnitLabel \"" + UnitName(23) + "\"", result);

            // The redraw trades the reward unit for the stage's next one, for stones.
            Assert.Contains("rewardUnitLabel \"" + UnitName(24) + "\"", run.Run("click resuleScreen/redrawButton", "frames 10", "tree resuleScreen"));
            Assert.Contains(stored.Units, u => u.UnitId == 24 && u.Id == stored.LastRewardUnitId);
            Assert.Equal(30 - GameServer.Server.RedrawStoneCost, stored.Stone);

            // The exit goes back to the lobby's world map; the tutorial, once seen, stays away.
            Assert.Contains("star4 [frame_top_star_back]", run.Run("click resuleScreen/exitButton", "frames 300", "tree topMenuUI"));
            // The map shows stage 1's stars, and stage 2 open.
            string cleared = run.Run("tree WorldMap");
            Assert.Equal(stored.StageScores[0], Regex.Matches(cleared, @"\n    star\d").Count);
            Assert.Contains("stage2 (button)\n  stage3", cleared);
            run.Run("click stage2", "frames 30", "click startButton", "frames 300");
            Assert.Equal(2, Stage.selectStageData.stageID);
            Assert.DoesNotContain("TutorialScreen", run.Run("tree IngameUIManager"));
        }

        [Fact]
        public void ReadyScreenGoldFallsWithEachPickAndAPickItCantPayIsDropped()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Picky");
            PlayerPrefsManager.SetSeenSynopsys();
            // The Wind Storm (250 gold) and the Nuclear (600 gold), none held, then the mercenaries (300 gold), which the 150 left can't pay.
            string shown = run.Run("click mapButton", "frames 200", "click stage1", "frames 30",
                "click itemSelectWindow/selectGrid/SelectObject0/cell2", "frames 30", "tree goldInfo", "click itemSelectWindow/selectGrid/SelectObject1/cell0",
                "click friendSelectWindow/selectGrid/SelectObject0/cell0", "frames 30", "tree goldInfo");
            Assert.Equal(new[] { "750", "150" }, Regex.Matches(shown, "numberText \"(\\d+)\"").Select(m => m.Groups[1].Value));
            run.Run("click startButton", "frames 30");
            Assert.Equal(1, Stored("Picky").PlayingStageId);
            Assert.Equal(150, Stored("Picky").Gold);
        }

        [Fact]
        public void ReadySlotsShowThePicksAndATapTakesOneOffSoTheNextBattleComesWithout()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Slots");
            PlayerPrefsManager.SetSeenSynopsys();
            // The Wind Storm (none held: 250 gold) and the Golem into slots 0 and 3, into the battle, and back by the pause's exit.
            string first = run.Run("click mapButton", "frames 200", "click stage1", "frames 30",
                "click itemSelectWindow/selectGrid/SelectObject0/cell2", "click itemSelectWindow/selectGrid/SelectObject2/cell0", "frames 30", "tree itemSlot0", "tree itemSlot3",
                "click startButton", "frames 300", "click TutorialScreen(Clone)/nextButton", "click TutorialScreen(Clone)/nextButton", "tree IngameUIManager/itemButton0");
            Assert.Equal(3, Regex.Matches(first, @"itemIcon \[texture item_(item_windstorm|Golem)\]").Count);
            // They come back on the ready screen, the Wind Storm counted again; taken off, the gold shown is what is held (nothing paid back).
            string back = run.Run("click pauseButton", "click pauseScreen/exitButton", "frames 300", "click stage1", "frames 30", "tree goldInfo", "click itemSlot0", "click itemSlot3", "frames 30", "tree itemSlot0", "tree itemSlot3", "tree goldInfo");
            Assert.Equal(new[] { "500", "750" }, Regex.Matches(back, "numberText \"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("itemSlot0 (button, disabled)\n  itemColorPanel\n> tree itemSlot3\nitemSlot3 (button, disabled)\n  itemColorPanel\n", back);
            Assert.DoesNotContain("itemButton", run.Run("click startButton", "frames 300", "tree IngameUIManager"));
            Assert.Equal(750, Stored("Slots").Gold);
        }

        [Fact]
        public void ReadyScreenShowsTheStagesAppearingEnemies()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Scout");
            string shown = run.Run("click mapButton", "frames 200", "click stage1", "frames 30", "tree itemSelectWindow/appearUnitIconListUI");
            Assert.Equal(new[] { "unitIcon0", "unitIcon1" }, Regex.Matches(shown, @"unitIcon\d").Select(m => m.Value));
            Assert.Contains("[texture " + UnitName(1001) + "_" + UnitName(1001) + "]\n  unitIcon1\n    unitTexture [texture " + UnitName(1002) + "_", shown);
        }

        [Fact]
        public void LosingTheCampEndsTheStageAsALoss()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Lou");
            StartStage1(run);
            for (int i = 0; i < 100 && !StageManager.Instance.isEnd; i++) run.Run("frames 100");
            run.Run("frames 150");
            Assert.False(StageManager.Instance.isWin);
            Assert.Contains("loseObject", run.Run("tree IngameUIManager/resuleScreen"));
            GameServer.Account stored = Stored("Lou");
            Assert.Equal(0, stored.ClearStageId);
            Assert.Equal(1, stored.Record["total"]["loseCount"]);
            Assert.Equal(1000, stored.Gold);
        }

        [Fact]
        public void StartWithoutStarsIsRefusedAndStaysOnTheReadyScreen()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Nil");
            Stored("Nil").Star = 0;
            // The refusal is shown as a warning (after any warning still waiting in the popup's queue).
            string shown = StartStage1(run) + run.Run("tree InfoPopup(Clone)");
            Assert.Contains("InfoPopup(Clone)\n", shown);
            Assert.Equal(LobbyUIManager.LobbyState.Ready, LobbyUIManager.Instance.currentState);
            Assert.Null(StageManager.Instance);
            Assert.Equal(0, Stored("Nil").Star);
            Assert.Equal(0, Stored("Nil").PlayingStageId);
        }
    }
}
