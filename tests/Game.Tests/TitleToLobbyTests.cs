/*
 * Takes a guest from the title screen into the lobby. Covers registration, a later login from the
 * same prefs folder, a refused empty nickname, and the connection-error popup shown when nothing
 * listens at the server address.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TitleToLobbyTests
    {
        [Fact]
        public void GuestRegistersThenTheSamePrefsLogTheSameUserIn()
        {
            string prefs = GameRun.NewPrefs();
            GameRun first = new GameRun(prefs);
            first.RegisterGuest("Lina");
            string tree = first.Run("tree LobbyUIManager");
            GameServer.Account stored = GameRun.Server.Users.Single(u => u.FullName == "Lina");
            Assert.Contains("nameLabel \"Lina\"", tree);
            Assert.Contains("userLevelLabel \"" + stored.Level + "\"", tree);
            Assert.Contains("goldInfo\n      numberText \"" + stored.Gold + "\"", tree);
            Assert.Contains("jwelInfo\n      numberText \"" + stored.Stone + "\"", tree);

            GameRun again = new GameRun(prefs);
            again.Host.Start("Lobby");
            string second = again.Run("frames 150", "tree LobbyUIManager");
            Assert.Contains("nameLabel \"Lina\"", second);
            // A single stored Lina shows that the second start logged in and did not register
            // again.
            Assert.Equal(1, GameRun.Server.Users.Count(u => u.FullName == "Lina"));
        }

        [Fact]
        public void EmptyNicknameIsRefusedAndTheTitleStays()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("");
            string tree = run.Run("tree");
            Assert.Contains("InputPopup(Clone)", tree);
            Assert.DoesNotContain("playerInfoUI", tree);
        }

        [Fact]
        public void UnreachableServerShowsTheRetryPopupAndRetryGetsThrough()
        {
            // Nothing listens on this free port yet, so the first request fails; a server started
            // on it afterwards lets the retry get through.
            int port = GameServer.Server.FreePort();
            GameRun run = new GameRun(null, "http://127.0.0.1:" + port + "/");
            run.Host.Start("Lobby");
            string tree = run.Run("frames 30", "tree");
            Assert.Contains("ConnectErrorPopup(Clone)", tree);
            Assert.DoesNotContain("guestButton", tree);
            GameServer.Server late = new GameServer.Server(port);
            late.Start();
            // Stopped in finally, so a failing assert does not leave this extra server running.
            try
            {
                tree = run.Run("click okBtn", "frames 60", "tree");
                Assert.DoesNotContain("ConnectErrorPopup(Clone)", tree);
                Assert.Contains("guestButton (button)", tree);
            }
            finally { late.Stop(); }
        }

        [Fact]
        public void AnErrorShownByTheRetryItselfStaysOnScreen()
        {
            GameRun run = new GameRun(null, "http://127.0.0.1:" + GameServer.Server.FreePort() + "/");
            run.Host.Start("Lobby");
            run.Run("frames 30");
            // The retry action shows an error itself; descLabel "second" checks that this new
            // popup stays after okBtn closes the first one.
            ConnectErrorPopup.ShowRetryPopup(() => ConnectErrorPopup.Show("second"));
            Assert.Contains("descLabel \"second\"", run.Run("click okBtn", "frames 50", "tree ConnectErrorPopup(Clone)"));
        }
    }
}
