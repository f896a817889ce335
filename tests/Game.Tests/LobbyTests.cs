/*
 * Drives a registered guest's lobby through the game's own entry points (SetLobbyState, UI
 * messages and clicks on the item grid) and checks the scene tree the Host prints after a few
 * frames. Each test builds a fresh GameRun against the shared server and registers a guest, which
 * leaves the lobby on its main screen. It then switches state or sends a message and reads the
 * output of the "tree" command. The assertions match that output's indented text: two spaces a
 * level, quoted labels and bracketed sprites. The server's stored Account supplies the expected
 * values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// Sets the state directly rather than by clicking, then gives it ten frames to take
        /// effect. Only this call's tree text comes back, because GameRun.Run cuts off everything
        /// printed before it.
        /// </summary>
        static string Show(GameRun run, LobbyUIManager.LobbyState state)
        {
            LobbyUIManager.SetLobbyState(state);
            return run.Run("frames 10", "tree LobbyUIManager");
        }

        [Fact]
        public void LobbyStateShowsItsScreensAndHidesTheOthers()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Tess");

            // The leading newline and two-space indent pin tacticUI as a direct child of the
            // printed root, with the grid and its first row nested under it, so a deeper node of
            // the same name would not match.
            string tactics = Show(run, LobbyUIManager.LobbyState.Tatic);
            Assert.Contains("\n  tacticUI\n    tacticsGrid\n      TacticsObject0\n", tactics);
            Assert.Contains("backButtonObj", tactics);
            // A hidden screen leaves no line at all in the tree, so its name must be absent.
            Assert.DoesNotContain("playerInfoUI", tactics);
            Assert.DoesNotContain("summonButton", tactics);

            string friends = Show(run, LobbyUIManager.LobbyState.Friends);
            Assert.Contains("\n  friendListUI\n", friends);
            Assert.DoesNotContain("tacticUI", friends);
            Assert.DoesNotContain("playerInfoUI", friends);

            string main = Show(run, LobbyUIManager.LobbyState.Main);
            Assert.Contains("\n  playerInfoUI\n", main);
            // The nickname given at registration must reach the player info label once the main
            // screen is back.
            Assert.Contains("nameLabel \"Tess\"", main);
            Assert.Contains("summonButton", main);
            Assert.DoesNotContain("friendListUI", main);
            Assert.DoesNotContain("backButtonObj", main);
        }

        [Fact]
        public void ShowLobbyPopupOpensTheInboxAndHideLobbyPopupClosesIt()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Mona");
            // Registration creates this account on the server, and the popup must show its first
            // stored message.
            GameServer.Account stored = GameRun.Server.Users.Single(u => u.FullName == "Mona");

            // The popup type goes as an int with no payload, and the lobby reads its text from the
            // user's messages.
            UIMessageManager.SendUIMessage(UIMessageID.ShowLobbyPopup, (int)LobbyPopupUI.PopupType.MessagePopup, null);
            string shown = run.Run("frames 2", "tree LobbyUIManager");
            Assert.Contains("\n  lobbyPopupUI\n", shown);
            Assert.Contains("messageLabel \"" + stored.Messages[0].Text + "\"", shown);

            UIMessageManager.SendUIMessage(UIMessageID.HideLobbyPopup);
            string hidden = run.Run("frames 2", "tree LobbyUIManager");
            Assert.DoesNotContain("lobbyPopupUI", hidden);
            // Closing the popup leaves the main screen's player info in place.
            Assert.Contains("playerInfoUI", hidden);
        }

        [Fact]
        public void OnClickPauseTogglesTheBattleBetweenPlayAndPause()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Paul");
            // Picks the account's current stage so that the Ingame scene has a stage to build.
            Stage.SelectStage(User.myInfo.stage.currentStageData);
            Application.LoadLevel("Ingame");
            // One frame after the load lets the scene's managers set their Instance before they
            // are read.
            run.Run("frames 1");
            // The Ingame scene's battle UI with its speed button, and the stage.
            IngameUIManager ui = IngameUIManager.Instance;
            StageManager stage = StageManager.Instance;
            run.Run("frames 2");
            // Paused as leaving the app pauses it; the pause button resumes, then pauses again.
            stage.ChangeStageState(StageManager.StageState.Pause);
            ui.SetPause(true);

            UIMessageManager.SendUIMessage(UIMessageID.OnClickPause);
            string playing = run.Run("frames 2", "tree IngameUIManager");
            Assert.Equal(StageManager.StageState.Play, stage.currentState);
            // Playing runs game time at full speed (timeScale 1), and pausing stops it (0).
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("pauseScreen", playing);

            UIMessageManager.SendUIMessage(UIMessageID.OnClickPause);
            string paused = run.Run("frames 2", "tree IngameUIManager");
            Assert.Equal(StageManager.StageState.Pause, stage.currentState);
            Assert.Equal(0f, Time.timeScale);
            // The pause screen's title is the StageTitle_1 format filled with the selected stage's
            // ID, in upper case.
            Assert.Contains("pauseScreen\n    stageNameLabel \"" + string.Format(LangPack.Get("StageTitle_1"), Stage.selectStageData.stageID).ToUpper() + "\"", paused);
        }

        [Fact]
        public void ItemGridShowsACellPerEntryWithItsNameAndMarksTheTappedOne()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Gina");
            GameServer.Account stored = GameRun.Server.Users.Single(u => u.FullName == "Gina");
            Stage.SelectStage(User.myInfo.stage.currentStageData);
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Ready);
            // The Ready state opens the item selection window whose grid is printed.
            string grid = run.Run("frames 10", "tree itemSelectWindow/selectGrid");

            // The items held, then every summon of the table, three to a row.
            string[] names = stored.Items.Keys.Select(id => (string)GameRun.Server.Tables.Row("items", id)["name"])
                .Concat(GameRun.Server.Tables.Rows("units").Where(r => (int)r["id"] >= 2000).Select(r => (string)r["name"])).ToArray();
            // Assert.Equal compares the sequences item by item, so the labels must appear in
            // exactly this order.
            Assert.Equal(names, Regex.Matches(grid, "nameLabel \"(.*)\"").Select(m => m.Groups[1].Value));
            // Rows round up: (n + 2) / 3. For example, 7 entries give 9 / 3 = 3 rows, the last
            // holding a single cell.
            Assert.Equal((names.Length + 2) / 3, Regex.Matches(grid, @"\n  SelectObject\d+\n").Count);
            // No cell is marked before a tap.
            Assert.DoesNotContain("selectMark", grid);

            // Row 0, column 1 is the second entry, so the info panel must then name names[1].
            string cell = "itemSelectWindow/selectGrid/SelectObject0/cell1";
            Assert.Contains("selectMark", run.Run("click " + cell, "tree " + cell));
            Assert.Contains("nameLabel \"" + names[1] + "\"", run.Run("tree itemSelectWindow/selectItemInfoPanel"));

            // Entry n-1 sits in row (n-1)/3, column (n-1)%3; with 7 entries that is
            // SelectObject2/cell0.
            string last = "itemSelectWindow/selectGrid/SelectObject" + (names.Length - 1) / 3 + "/cell" + (names.Length - 1) % 3;
            run.Run("click " + last);
            Assert.Contains("selectMark", run.Run("tree " + last));
            Assert.DoesNotContain("selectMark", run.Run("tree " + cell));
            // Tapping another cell moves the mark, leaving exactly one in the whole grid.
            Assert.Single(Regex.Matches(run.Run("tree itemSelectWindow/selectGrid"), "selectMark"));
        }
    }
}
