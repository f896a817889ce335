using System.Collections.Generic;
using System.Linq;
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

        /// <summary>The world map, stage 1 tapped, and the ready screen's start: the Ingame scene loads.</summary>
        static string StartStage1(GameRun run)
        {
            // The story, shown before a new user's first battle, was seen (StoryTests runs it).
            PlayerPrefsManager.SetSeenSynopsys();
            return run.Run("click mapButton", "frames 200", "tree WorldMap", "click stage1", "frames 30", "click startButton", "frames 300");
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
            string map = StartStage1(run);
            Assert.Contains("stage1 (button)", map);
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

            // The redraw trades the reward unit for the stage's next one, for stones.
            User.RetryResult(null);
            run.Run("frames 10");
            Assert.Contains(stored.Units, u => u.UnitId == 24 && u.Id == stored.LastRewardUnitId);
            Assert.Equal(30 - GameServer.Server.RedrawStoneCost, stored.Stone);

            // The exit goes back to the lobby's world map; the tutorial, once seen, stays away.
            Assert.Contains("star4 [frame_top_star_back]", run.Run("click resuleScreen/exitButton", "frames 300", "tree topMenuUI"));
            run.Run("click stage2", "frames 30", "click startButton", "frames 300");
            Assert.Equal(2, Stage.selectStageData.stageID);
            Assert.DoesNotContain("TutorialScreen", run.Run("tree IngameUIManager"));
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
