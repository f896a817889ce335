/*
 * Drives the lobby's friends, ranking and message screens with GameRun's scripted clicks, typing
 * and frames, then checks both the printed UI tree text and the server's stored Account objects.
 * Most tests use the shared GameRun.Server and tell users apart by unique nicknames; the ranking
 * test starts its own veteran server and stops it before asserting. Users who act in turn each get
 * their own prefs from GameRun.NewPrefs, so LogIn can resume as a user that was registered
 * earlier.
 */
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class FriendsTests
    {
        /// <summary>
        /// Single throws if no stored account, or more than one, has the name, so every test must
        /// register nicknames that no other test uses on the shared server.
        /// </summary>
        static Account Stored(string name) { return GameRun.Server.Users.Single(u => u.FullName == name); }

        /// <summary>
        /// Resumes as the user saved in prefs: starts the Lobby scene and gives it 150 frames (five
        /// seconds) to load.
        /// </summary>
        static GameRun LogIn(string prefs)
        {
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            run.Run("frames 150");
            return run;
        }

        [Fact]
        public void RequestAcceptInfoGiftAndDeleteRunBetweenTwoUsers()
        {
            string asked = GameRun.NewPrefs(), asking = GameRun.NewPrefs();
            new GameRun(asked).RegisterGuest("Farid");
            GameRun a = new GameRun(asking);
            a.RegisterGuest("Fenna");
            string found = a.Run("click friendsButton", "frames 30", "click findFriendTap", "frames 30", "type searchText Farid", "frames 30",
                "click SearchGrid/FriendObject0/plusButton", "frames 30", "tree SearchGrid");
            Assert.Contains("name \"Farid\"", found);
            Assert.Contains("plusButton (button, disabled)", found);
            Account fenna = Stored("Fenna"), farid = Stored("Farid");
            // The request is stored only on the asked user's account until it is accepted.
            Assert.Equal(new[] { fenna.Id }, farid.FriendRequests);

            GameRun b = LogIn(asked);
            string shown = b.Run("click friendsButton", "frames 30", "click findFriendTap", "frames 30", "click AcceptGrid/FriendObject0/acceptButton", "frames 30",
                "click friendTap", "frames 30", "click friendGrid/FriendObject0/viewButton", "frames 30", "tree FriendInfoPopup(Clone)", "click closeButton", "frames 60",
                "click friendGrid/FriendObject0/sendButton", "frames 30", "click friendGrid/FriendObject0/sendButton", "tree friendViewUI");
            // These accounts were fetched before b's run, so the checks rely on the server
            // updating the same Account objects in place.
            Assert.Equal(new[] { fenna.Id }, farid.Friends);
            Assert.Equal(new[] { farid.Id }, fenna.Friends);
            Assert.Empty(farid.FriendRequests);
            Assert.Contains("nameLabel \"Fenna\"", shown);
            Assert.Contains("unitTexture [texture Rookie_Rookie]", shown);
            Assert.Contains("name \"Fenna\"", shown);
            Assert.Contains("sendButton (button, disabled)", shown);
            Assert.Contains("(sendButton took no tap)", shown);
            MessageState gift = fenna.Messages.Single(m => m.SenderId == farid.Id);
            Assert.Equal("friendPoint", gift.TakeType);

            // Deleting needs the YesNo popup's confirmation; the checks below show that the
            // friendship is removed on both sides.
            b.Run("click friendGrid/FriendObject0/deleteButton", "frames 10", "click YesNoPopup(Clone)/okBtn", "frames 30");
            string left = b.Run("tree friendViewUI");
            Assert.DoesNotContain("FriendObject0", left);
            Assert.Empty(farid.Friends);
            Assert.Empty(fenna.Friends);
        }

        [Fact]
        public void RankingListsUsersByScoreWithTheOwnRank()
        {
            // Both start past stage 25 (which opens the challenge) with a best round of 5 in 01:02:05; Rolf's is 6.
            Server server = GameRun.StartVeteranServer();
            string prefs = GameRun.NewPrefs(), url = server.BaseUrl + "/";
            new GameRun(prefs, url).RegisterGuest("Rhea");
            // Changed after Rhea registers and before Rolf does, so only Rolf starts with a best
            // round of 6 and is ranked above her.
            server.StartState.MaximumClearRound = 6;
            new GameRun(null, url).RegisterGuest("Rolf");

            string root = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
            GameRun run = new GameRun(prefs, url);
            run.Host.Start("Lobby");
            string shown = run.Run(File.ReadAllLines(Path.Combine(root, "examples", "Friends-ranking.txt")));
            // Stopped before the asserts, so a failing assert does not leave the server running.
            server.Stop();

            Assert.Contains("ranking \"2\"", shown);
            Assert.Contains("maximumClearTime \"[1ee81e]01 : 02 : 05[-]\"", shown);
            int rolfRow = shown.IndexOf("name \"Rolf\""), rheaRow = shown.IndexOf("name \"Rhea\"");
            Assert.True(rolfRow >= 0 && rolfRow < rheaRow);
            Assert.Contains("nameLabel \"Rolf\"", shown);
        }

        [Fact]
        public void AcceptingOneMessageAndThenAllGivesTheRewardsAndEmptiesTheInbox()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Mireille");
            Account me = Stored("Mireille");
            // The message is added straight to the server account, so the client learns of it only
            // through the lobby refresh below.
            me.Messages.Add(new MessageState { Id = 2, Text = "Gold", TextEng = "Gold", TakeType = "gold", TakeNumber = 100 });
            int gold = me.Gold, stone = me.Stone, obtained = me.Record["total"]["obtainGold"];
            // The update times are reset and the lobby is set back to Main before any frames run,
            // so the inbox opened next lists the added message as MessageObject1.
            User.myInfo.ResetUpdateTimes(LobbyUIManager.LobbyState.Main);
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Main);

            run.Run("frames 30", "click messageButton", "frames 10", "click MessageObject1/acceptButton", "frames 30");
            string one = run.Run("tree messagePopup");
            Assert.Equal(gold + 100, me.Gold);
            // Taking gold from a message also raises the account's total obtainGold record by the
            // same 100.
            Assert.Equal(obtained + 100, me.Record["total"]["obtainGold"]);
            Assert.Contains("Welcome", one);
            Assert.DoesNotContain("MessageObject1", one);

            string all = run.Run("click allAcceptBtn", "frames 30", "tree LobbyUIManager");
            Assert.Empty(me.Messages);
            // Accepting all rewards the messages that are left, which raise stone by 10 in all,
            // and empties the inbox.
            Assert.Equal(stone + 10, me.Stone);
            Assert.Contains("emptyMessageIcon", all);
            Assert.Contains("jwelInfo\n      numberText \"" + me.Stone + "\"", all);
        }

        [Fact]
        public void ASecondGiftTheSameDayIsRefusedByTheServer()
        {
            string prefs = GameRun.NewPrefs();
            new GameRun(prefs).RegisterGuest("Gaspard");
            new GameRun().RegisterGuest("Giselle");
            Account gaspard = Stored("Gaspard"), giselle = Stored("Giselle");
            // Made friends directly on the server, on both accounts, so that no request and accept
            // has to be clicked through.
            gaspard.Friends.Add(giselle.Id);
            giselle.Friends.Add(gaspard.Id);

            GameRun run = LogIn(prefs);
            run.Run("click friendsButton", "frames 30");
            User.FriendInfo friend = User.myInfo.friends[giselle.Id];
            // Called directly, not through sendButton, so the second call below reaches the server
            // even though the button would be disabled.
            Message.SendFP(friend);
            run.Run("frames 20");
            // A second gift from a view that still offers it (another device): the server refuses it.
            Message.SendFP(friend);
            string shown = run.Run("frames 20", "tree");
            Assert.Contains("InfoPopup(Clone)", shown);
            Assert.Contains("friendship points were sent today", shown);
            // Only the first gift reaches the friend's inbox; the refusal appears only as the info
            // popup.
            Assert.Single(giselle.Messages, m => m.SenderId == gaspard.Id);
        }
    }
}
