/*
 * Exercises the lobby home, team screen, unit level-up, fusion, selling, options and logout
 * against accounts kept by the game server. Most tests register a guest on the shared
 * GameRun.Server, run tap and frame commands, and compare the stored account with the labels in
 * the printed tree. Several counts take Split on a marker and subtract one to count how often it
 * occurs in the tree text. The fusion test instead starts a veteran server, runs a command script
 * from the repository's examples folder, and stops the server before checking the account it kept.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    public class TeamTests
    {
        /// <summary>
        /// Path of the team screen's inventory grid, which several tests use to reach unit cells.
        /// </summary>
        const string Grid = "myTeam/inventoryScrollWindow/inventoryGrid";

        /// <summary>
        /// Finds the stored account by name; Single throws when the name is missing or repeated, so
        /// each test uses its own guest name.
        /// </summary>
        static GameServer.Account Stored(string name)
        {
            return GameRun.Server.Users.Single(u => u.FullName == name);
        }

        [Fact]
        public void LobbyHomeShowsTheStoredUserAndCountsTheStarRechargeDown()
        {
            // The prefs are shared so that the second run logs in as Hana after the stored account
            // has been edited.
            string prefs = GameRun.NewPrefs();
            new GameRun(prefs).RegisterGuest("Hana");
            GameServer.Account stored = Stored("Hana");
            // One star 20 minutes ago: a second came 5 minutes ago, and the third comes in 10.
            stored.Star = 1;
            // With a 15-minute recharge, 20 minutes since the last charge gives one more star, so
            // two are shown, and the next is due at 30 minutes, 10 from now.
            stored.StarChargedAt = System.DateTime.UtcNow.AddMinutes(-20);
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            // 150 frames let the lobby start log in and draw the home screen.
            string tree = run.Run("frames 150", "tree LobbyUIManager");
            Assert.Contains("nameLabel \"Hana\"", tree);
            Assert.Contains("userLevelLabel \"" + stored.Level + "\"", tree);
            Assert.Contains("friendPointInfo\n      numberText \"" + stored.FriendPoint + "\"", tree);
            // Each filled star is drawn with the front sprite, so two occurrences mean two stars.
            Assert.Equal(2, tree.Split("[frame_top_star_front]").Length - 1);
            // One level label is drawn per filled team slot, so the counts must match.
            Assert.Equal(stored.Slots.Count(s => s != 0), tree.Split("levelText").Length - 1);
            Assert.Contains("expLabel \"EXP : [00ff36]" + stored.Exp + "[-] / ", run.Run("click userExpGauge", "tree expPanel"));
            // A second tap on the gauge hides the exp panel again, so tree reports no active
            // object.
            Assert.Contains("no active object", run.Run("click userExpGauge", "tree expPanel"));
            string before = run.Run("tree resourceLabel");
            // A few seconds have passed since the start, so the countdown reads 9 minutes and some
            // seconds.
            Assert.Matches("\"09 : [0-5][0-9]\"", before);
            // The countdown follows wall-clock time, so a real sleep of more than a second must
            // change the label.
            Thread.Sleep(1100);
            Assert.NotEqual(before, run.Run("frames 1", "tree resourceLabel"));
        }

        [Fact]
        public void UnitDroppedOnASlotIsSavedByTheServerAndShownThere()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Ivo");
            GameServer.Account stored = Stored("Ivo");
            run.Run("click myTeamButton", "frames 30");
            // The grid shows one unit texture for each unit the account owns.
            Assert.Equal(stored.Units.Count, run.Run("tree " + Grid).Split("unitTexture").Length - 1);
            // The spare recruit is the one cell without the team mark.
            string cell = Grid + "/InventoryObject0/cell1";
            Assert.DoesNotContain("equipIcon", run.Run("tree " + cell));
            // Dropping the cell's drag handle on slot 3's drop target sends the change, and the
            // server saves it.
            run.Run("drag " + cell + "/dragUI myTeam/unitSlot3/lobbyDragUI", "frames 10");
            // Slot 3 now holds the one owned unit that is not in slots 0 to 2.
            Assert.Equal(stored.Units.Single(u => !new[] { stored.Slots[0], stored.Slots[1], stored.Slots[2] }.Contains(u.Id)).Id, stored.Slots[3]);
            Assert.Contains("unitIcon [texture Rookie_Rookie]", run.Run("tree myTeam/unitSlot3"));
            Assert.Contains("equipIcon [team_cha_use]", run.Run("tree " + cell));

            // Sorting by the second key and flipping the order puts the Archer in the first cell.
            run.Run("click sortButton", "click sortItem1", "click sortTypeIcon");
            Assert.Contains("sortTypeIcon [sort_low]", run.Run("tree unitSortUI"));
            Assert.Contains("[texture Archer_Archer]", run.Run("tree " + Grid + "/InventoryObject0/cell0"));
            // The sixth slot is not bought, and 30 stones do not buy it.
            Assert.Contains(LangPack.Get("Shortagestone"), run.Run("click myTeam/unitSlot5", "tree InfoPopup(Clone)"));
            Assert.Equal(5, stored.SlotNumber);
        }

        [Fact]
        public void LevellingUpWithTheSpareRecruitRaisesTheCaptainAsTheServerAnswers()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Jo");
            GameServer.Account stored = Stored("Jo");
            int gold = stored.Gold;
            string status = run.Run("click unitButton0", "frames 10", "tree statusPopup");
            // The status popup's attack must equal the value the Unit class computes for the
            // captain's stored unit id.
            Assert.Contains("unitAttack \"" + new Unit(stored.Units[0].UnitId).GetAttack() + "\"", status);
            Assert.Contains("unitLevelInfo \"1/10\"", status);
            // The level button opens the inventory, cell 0 is picked as material, and 150 frames
            // let the level-up answer and its effect play.
            run.Run("click statusPopup/levelBtn", "frames 30", "click " + Grid + "/InventoryObject0/cell0", "frames 2", "click levelUpButton", "frames 150");
            GameServer.OwnedUnit captain = stored.FindUnit(stored.Slots[0]);
            // The captain reaches level 2 with 1000 exp and one reinforcement, and the level-up
            // costs 100 gold.
            Assert.Equal(new[] { 2, 1000, 1 }, new[] { captain.Level, captain.Exp, captain.Reinforcement });
            Assert.Equal(gold - 100, stored.Gold);
            Assert.Equal(1, stored.Record["total"]["reinforceCount"]);
            string effect = run.Run("tree levelUpEffectPopup");
            // The level cap shown rises from 10 to 15 along with the reinforcement.
            Assert.Contains("unitLevelInfo \"[03f302ff]2/15[-]\"", effect);
            Assert.Contains("reinforcement0", effect);
            // The client's record of reinforcements matches the server's count.
            Assert.Equal(1, User.myInfo.userRecord.reinforceCount(Record.RecordType.Total));
        }

        [Fact]
        public void TwoUnitsAtTheirMaximumLevelFuseIntoAUnitOfTheNextGradeThatTakesTheTeamSlot()
        {
            // The veteran (the server's starting-state setting) has a maxed Rookie as captain and another outside the team.
            GameServer.Server server = GameRun.StartVeteranServer();
            // The search starts in the current directory and walks up until the folder holding
            // Game.sln is found, where the examples folder lies.
            string root = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
            GameRun run = new GameRun(null, server.BaseUrl + "/");
            run.Host.Start("Lobby");
            // Every line of the example script runs as a command, and the output includes the tree
            // dumps it asks for.
            string shown = run.Run(File.ReadAllLines(Path.Combine(root, "examples", "Team-fusion.txt")));
            GameServer.Account stored = server.Users.Single(u => u.FullName == "Fuser");
            // The server is stopped before the checks; the account object read from it stays
            // readable.
            server.Stop();
            Assert.Contains("maxLevelInfo [maxlevel_04]", shown);
            // The fusion leaves unit ids 23, 24, 41, 41 and 48, and the captain's slot now holds a
            // 41.
            Assert.Equal(new[] { 23, 24, 41, 41, 48 }, stored.Units.Select(u => u.UnitId).OrderBy(i => i));
            Assert.Equal(41, stored.FindUnit(stored.Slots[0]).UnitId);
            // Only the output from the lobby popup's tree onward is kept, so the checks see the
            // fused unit's popup and not earlier screens.
            shown = shown.Substring(shown.IndexOf("> tree lobbyPopupUI"));
            Assert.Contains("unitName \"Archer\"", shown);
            Assert.Contains("unitIcon [texture Archer_Archer]\n    unitLv \"1\"", shown);
            // The team's first slot button shows the new unit at level 1 with its type icon.
            Assert.Contains("unitButton0 (button)\n  levelText \"1\"\n  infoIcon [icon_unittype_r]", shown);
        }

        [Fact]
        public void SellingNothingIsRefusedAndTheSparesSaleAddsItsGold()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Lu");
            GameServer.Account stored = Stored("Lu");
            // Gold and the total obtained gold are read first, so the sale is checked as a rise of
            // 100 in both.
            int gold = stored.Gold, obtained = stored.Record["total"]["obtainGold"];
            run.Run("click myTeamButton", "frames 30", "click sellButton", "frames 2");
            // Selling with nothing picked opens no confirmation popup.
            Assert.Contains("no active object", run.Run("click sellUnitsButton", "frames 5", "tree YesNoPopup(Clone)"));
            // Picking the first cell shows its sale price, 100 gold.
            Assert.Contains("sellGoldText \"100\"", run.Run("click " + Grid + "/InventoryObject0/cell0", "frames 2", "tree sellGoldText"));
            run.Run("click sellUnitsButton", "frames 5", "click YesNoPopup(Clone)/okBtn", "frames 30");
            // The sale takes the four starting units to three and adds 100 to both gold totals.
            Assert.Equal(new[] { 3, gold + 100, obtained + 100 }, new[] { stored.Units.Count, stored.Gold, stored.Record["total"]["obtainGold"] });
            Assert.Contains("numberText \"" + (gold + 100) + "\"", run.Run("tree goldInfo"));
            Assert.Equal(3, User.myInfo.hasUnits.Count);
            // The count label shows the three units held against the limit of 99.
            Assert.Contains("countLabel \"[1ee81e]3[-] / 99\"", run.Run("tree myTeam/unitSellWindow/countLabel"));
        }

        [Fact]
        public void OptionsRelabelTheLanguageKeepTheSettingsAndRenameOnlyAValidName()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Mo");
            GameServer.Account stored = Stored("Mo");
            // The language is static state, so it is saved here and restored in finally.
            LangPack.LangType lang = LangPack.langType;
            try
            {
                // The language button switches the language, the push toggle turns pushes off, and
                // the music toggle turns music off.
                run.Run("click optionButton", "frames 10", "click languageButton", "click pushToggle", "frames 10", "click musicToggle");
                Assert.Contains("WorldMapUI_Gold \"" + LangPack.Get("WorldMapUI_Gold") + "\"", run.Run("tree settingPopup"));
                Assert.NotEqual(lang, LangPack.langType);
                // The server stores the new language code, and the title logo's skin follows the
                // lowercased language type.
                Assert.Equal(LangPack.langCode.ToString(), stored.Lang);
                Assert.Equal(LangPack.langType.ToString().ToLowerInvariant(), run.Host.Find("titleLogo").GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
                Assert.False(stored.Push);
                Assert.False(PlayerPrefsManager.IsOnMusic());

                // OK with the input left empty is refused as an invalid nickname.
                run.Run("click nicknameButton", "frames 10", "click InputPopup(Clone)/okButton", "frames 5");
                Assert.Contains(LangPack.Get("InvalidNickName"), run.Run("tree InfoPopup(Clone)"));
                run.Run("click InfoPopup(Clone)/closeBtn", "frames 30", "type inputText Captain", "click InputPopup(Clone)/okButton", "frames 40");
                Assert.Equal("Captain", stored.FullName);
                Assert.Contains("nameLabel \"Captain\"", run.Run("tree settingPopup"));

                // Logged captures the log while the buttons run; the two link buttons open one
                // http link and one mailto link, compared by their first seven characters.
                string log = GameRun.Logged(() => run.Run("click creditButton", "frames 5", "click homePageBtn", "click faceBookBtn"));
                Assert.Equal(new[] { "http://", "mailto:" }, log.Split("Application.OpenURL: ").Skip(1).Select(url => url.Substring(0, 7)));
                // The credits scroll five times faster while the text area is held.
                UnityEngine.Transform text = run.Host.Find("CreditPopup(Clone)/text").transform;
                float y = text.localPosition.y;
                // The text area is held for 29 frames and released for 29 more, and the text must
                // have moved up by 60 to one decimal place.
                run.Run("press CreditPopup(Clone)/textArea", "frames 29", "release CreditPopup(Clone)/textArea", "frames 29");
                Assert.Equal(y + 60f, text.localPosition.y, 1);
                run.Run("click CreditPopup(Clone)/closeBtn", "frames 30", "click serviceButton", "frames 5");
                // The terms' OK takes no tap until both boxes are ticked.
                Assert.Equal(2, run.Run("click okBtn", "click checkBox1", "click okBtn").Split("okBtn took no tap").Length - 1);
                // Once both boxes are ticked, OK closes every popup.
                Assert.DoesNotContain("Popup(Clone)", run.Run("click checkBox2", "click okBtn", "frames 30", "tree settingPopup"));
            }
            finally
            {
                // Music and language are restored so later tests start from the usual settings.
                PlayerPrefsManager.SetMusicOn(true);
                LangPack.ChangeLangType(lang);
            }
        }

        [Fact]
        public void LogoutReturnsToTheTitleAndTheGuestLogsInAgain()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Nia");
            run.Run("click optionButton", "frames 10", "click logoutButton", "frames 150");
            // Logging out clears the client's user info and returns to the title.
            Assert.Null(User.myInfo);
            // The first line of the output is dropped, and the rest must be exactly the title UI
            // with its two login buttons.
            Assert.Equal("LobbyUIManager\n  uiCamera\n  titleUI\n    guestButton (button)\n    facebookButton (button)\n", run.Run("tree LobbyUIManager").Split('\n', 2)[1]);
            // The guest button logs the same guest in again, since its name comes back.
            Assert.Contains("nameLabel \"Nia\"", run.Run("click guestButton", "frames 120", "tree playerInfoUI"));
        }

        [Fact]
        public void ALevelUpTheServerRefusesShowsItsErrorAndChangesNothing()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Ola");
            GameServer.Account stored = Stored("Ola");
            // Fifty gold is below the 100 a level-up costs, so the server refuses it.
            stored.Gold = 50;
            run.Run("click unitButton0", "frames 10", "click statusPopup/levelBtn", "frames 30", "click " + Grid + "/InventoryObject0/cell0", "frames 2", "click levelUpButton", "frames 30");
            Assert.Contains("not enough gold", run.Run("tree InfoPopup(Clone)"));
            // The refusal leaves four units, the captain at level 1 and the 50 gold unchanged.
            Assert.Equal(new[] { 4, 1, 50 }, new[] { stored.Units.Count, stored.FindUnit(stored.Slots[0]).Level, stored.Gold });
        }
    }
}
