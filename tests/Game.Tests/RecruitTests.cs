/*
 * Exercises recruit draws, collection rewards, unit browsing, tactic upgrades and refusals for
 * lack of gold through clicks in a registered guest's lobby. Each test compares three views: the
 * server's stored Account, whose fields change in place as requests land; User.myInfo on the
 * client; and the printed tree. The frame counts after clicks give spins and popups time to finish
 * before anything is read. Tests that raise GameServer.Account.StartLevel put it back in finally,
 * because the shared server keeps that static for every later registration.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class RecruitTests
    {
        /// <summary>
        /// Single throws on duplicates, so each test registers a nickname of its own on the shared
        /// server.
        /// </summary>
        static GameServer.Account Stored(string name)
        {
            return GameRun.Server.Users.Single(u => u.FullName == name);
        }

        [Fact]
        public void DrawPaysThePriceSpinsToTheDrawnUnitWhichJoinsTheTeam()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Drafter1");
            string tree = run.Run("click recruitMenu", "frames 30", "tree RecruitUI");
            // The first recruit button is expected to show entry 1 of the slot table and its
            // friend point price.
            SolmeVia.SlotData offer = SlotMachineTable.itemDataList[1];
            Assert.Contains("recruitButton0\n    recuDescLabel", tree);
            Assert.Contains("priceTypeIcon [frame_top_friend]\n    priceLabel \"" + offer.priceValue + "\"", tree);
            GameServer.Account stored = Stored("Drafter1");
            // These are snapshots taken before the draw; the asserts after it compare the live
            // account with them.
            int units = stored.Units.Count, points = stored.FriendPoint;

            // The 110 frames cover the spin before the popup and the point counter are printed.
            tree = run.Run("click recruitButton0/buyButton", "frames 110", "tree recruitPopup", "tree friendPointInfo");
            Assert.Equal(units + 1, stored.Units.Count);
            Assert.Equal(points - offer.priceValue, stored.FriendPoint);
            GameServer.OwnedUnit drawn = stored.Units.Last();
            UnitData data = UnitTable.GetUnitData(drawn.UnitId);
            // The drawn unit's grade must fall within the offer's minGrade..maxGrade.
            Assert.InRange(data.grade, offer.minGrade, offer.maxGrade);
            // The popup shows the drawn unit's large texture, named model_skin_large.
            Assert.Contains("closeButton (button)\n    slotImage0 [texture " + data.model + "_" + data.skin + "_large]", tree);
            Assert.Contains("numberText \"" + stored.FriendPoint + "\"", tree);
            // The client holds the drawn unit under the server's id, with the same unit type.
            Assert.Equal(drawn.UnitId, User.myInfo.hasUnits[drawn.Id].unitID);
        }

        [Fact]
        public void CompletePageRewardIsClaimedOnceAndAnIncompleteOneIsNot()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Collector1");
            string tree = run.Run("click collectMenu", "frames 30", "tree CollectUI");
            GameServer.Account stored = Stored("Collector1");
            // Stone before any claim, so the reward can be checked as an exact difference.
            int stone = stored.Stone;
            // Page 0 (23/24) is collected, page 1 (41/46) lacks 46; a unit shows its grade's stars.
            Assert.Contains("CollectionPageObject1\n      alignTool\n      unitInfo0\n        starAlignTool\n          star0 [star_medium]\n          star1 [star_medium]\n        modelParent\n          Archer(Clone)", tree);
            // A unit not collected shows its grey model, and the pages after it follow.
            Assert.Contains("Runner_gray(Clone)\n        unitName \"Runner\"", tree);
            Assert.Contains("CollectionPageObject" + (CollectTable.itemDataList.Count - 1), tree);
            Assert.Contains("\n  newIcon", tree);

            // Both reward buttons are clicked, but only the complete page 0 should pay out.
            tree = run.Run("click CollectionPageObject0/rewardButton", "frames 30", "click CollectionPageObject1/rewardButton", "frames 30", "tree CollectUI", "tree jwelInfo");
            // UserCollects records claimed pages, so it must hold page 0 alone.
            Assert.Equal(new[] { 0 }, stored.UserCollects);
            // Stone rises by exactly page 0's reward from the collect table.
            Assert.Equal(stone + CollectTable.itemDataList[0].reward, stored.Stone);
            Assert.Contains("numberText \"" + stored.Stone + "\"", tree);
            // With nothing left to claim, the top-level new icon is gone.
            Assert.DoesNotContain("\n  newIcon", tree);

            // The server refuses the incomplete page and a page already rewarded.
            bool?[] success = new bool?[2];
            User.RequestCollectReward(1, (status, data) => success[0] = data.GetBoolean("success"));
            User.RequestCollectReward(0, (status, data) => success[1] = data.GetBoolean("success"));
            // Three frames let both answers arrive before the flags are checked.
            run.Run("frames 3");
            Assert.Equal(new bool?[] { false, false }, success);
            Assert.Equal(new[] { 0 }, stored.UserCollects);
        }

        [Fact]
        public void ATappedUnitIsSelectedWithItsStarsAndItsStatusShowsAtMaxLevel()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Browser1");
            // unit2 of the first row is tapped, and five frames let the selection show.
            string tree = run.Run("click collectMenu", "frames 30", "click CollectUnitObject0/unit2", "frames 5", "tree CollectUI");
            // Archer (41, grade 2): its cell selected, its info shown.
            Assert.Contains("unit2 (button)\n          starAlignTool\n            star0 [star_medium]\n            star1 [star_medium]\n          unitTexture [texture Archer_Archer]\n          frontPanel\n          backPanel [collect_cha_123]\n          selectUI\n            selectObject", tree);
            // Splitting on "selectUI" gives two parts only when it occurs exactly once, so just
            // the tapped cell is selected.
            Assert.Equal(2, tree.Split("selectUI").Length);
            Assert.Contains("unitInfoUI\n      starAlignTool\n        star0 [star_medium]\n        star1 [star_medium]\n      modelParent\n        Archer(Clone)", tree);

            tree = run.Run("click statusButton", "frames 30", "tree StatusPopup(Clone)");
            // A max-level Archer (41) built on the client gives the level and attack the status
            // popup must show.
            Unit max = new Unit(41);
            max.SetMaxLevel();
            Assert.Contains("unitName \"Archer\"", tree);
            Assert.Contains("unitLevelInfo \"" + max.level + "/" + max.GetMaxLevel() + "\"", tree);
            Assert.Contains("unitAttack \"" + max.GetAttack() + "\"", tree);
            run.Run("click okBtn", "frames 30");
            // After OK and thirty frames the popup object no longer exists.
            Assert.Null(run.Host.Find("StatusPopup(Clone)"));
        }

        [Fact]
        public void TheEnemyTabListsTheEnemiesButSummonsWithRedStars()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Browser2");
            string tree = run.Run("click collectMenu", "frames 30", "click filterIcon1", "frames 5", "tree collectUnitScrollWindow");
            // The filter icons swap their on and off sprites when the enemy tab is chosen.
            Assert.Contains("filterIcon0 [btn_earthkeeper_off] (button)\n  filterIcon1 [btn_enemy_on] (button)", tree);
            // Raider and Slinger (grade 1), Warlord (grade 3); the Golem is a Summon.
            Assert.Contains("unit1 (button)\n        starAlignTool\n          star0 [star_medium_red]\n        unitTexture [texture Slinger_Slinger]", tree);
            Assert.Contains("star2 [star_medium_red]\n        unitTexture [texture Warlord_Warlord]", tree);
            // Summons such as the Golem and player units such as the Rookie are left out of the
            // enemy list.
            Assert.DoesNotContain("Golem", tree);
            Assert.DoesNotContain("Rookie", tree);
        }

        [Fact]
        public void ARecruitsInfoPopupListsThePlayerUnitsOfItsGrades()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Scout1");
            string tree = run.Run("click recruitMenu", "frames 30", "click recruitButton2/infoButton", "frames 30", "tree RecuInfoPopup(Clone)");
            // The stone recruit, grades 2 to 3.
            Assert.Equal(new[] { "Archer", "Runner", "Knight", "Medic" }, System.Text.RegularExpressions.Regex.Matches(tree, @"texture (\w+)_\1\]").Select(m => m.Groups[1].Value));
            Assert.Contains("titleLabel \"Stone Recruit\"", tree);
            run.Run("click closeBtn", "frames 30");
            Assert.Null(run.Host.Find("RecuInfoPopup(Clone)"));
        }

        [Fact]
        public void TacticUpgradePaysAndRaisesTheLevel()
        {
            GameRun run = new GameRun();
            // The start level is raised only for this registration and restored even if
            // registration throws.
            GameServer.Account.StartLevel = 3;
            try { run.RegisterGuest("Tactician1"); }
            finally { GameServer.Account.StartLevel = 1; }
            string tree = run.Run("click tacticMenu", "frames 30", "tree TacticsObject2");
            // The price shown is the first entry of the hit point price list, the cost of going
            // from level 1 to 2.
            int price = CommanderTable.baseCommanderData.TaticHitPointPrice[0];
            // "1/2" is the current level over the maximum.
            Assert.Contains("levelLabel \"1/2\"", tree);
            Assert.Contains("priceLabel \"" + price + "\"", tree);
            GameServer.Account stored = Stored("Tactician1");
            int gold = stored.Gold;

            tree = run.Run("click TacticsObject2/priceButton", "frames 10", "click okBtn", "frames 30", "tree TacticsObject2", "tree goldInfo");
            // The server, the client's tactic data and the label all agree on level 2 after
            // paying.
            Assert.Equal(2, stored.Tactics["hitPoint"]);
            Assert.Equal(gold - price, stored.Gold);
            Assert.Equal(2, User.myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.hitPoint));
            Assert.Contains("levelLabel \"2/2\"", tree);
            // At the maximum level the upgrade button is disabled.
            Assert.Contains("priceButton (button, disabled)", tree);
            Assert.Contains("numberText \"" + stored.Gold + "\"", tree);
        }

        [Fact]
        public void WithoutEnoughGoldASecondDrawAndATacticUpgradeAreRefused()
        {
            GameRun run = new GameRun();
            GameServer.Account.StartLevel = 3;
            try { run.RegisterGuest("Spender1"); }
            finally { GameServer.Account.StartLevel = 1; }
            GameServer.Account stored = Stored("Spender1");
            int units = stored.Units.Count, gold = stored.Gold;
            // The first draw from the second recruit button succeeds; the spin, closing the popup
            // and ninety frames finish it.
            run.Run("click recruitMenu", "frames 30", "click recruitButton1/buyButton", "frames 110", "click closeButton", "frames 90");
            // That draw cost 1000 gold.
            Assert.Equal(gold - 1000, stored.Gold);

            // A second draw is refused with an info popup, and only the first draw's unit was
            // added.
            string tree = run.Run("click recruitButton1/buyButton", "frames 10", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"not enough gold\"", tree);
            Assert.Equal(units + 1, stored.Units.Count);
            // The refusal opens no spin popup.
            Assert.Null(run.Host.Find("recruitPopup"));

            run.Run("click closeBtn", "frames 30");
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Tatic);
            // The tactic upgrade is refused before any confirmation popup opens.
            tree = run.Run("frames 5", "click TacticsObject0/priceButton", "frames 10", "tree");
            Assert.Contains("descLabel \"" + LangPack.Get("Shortagegold") + "\"", tree);
            Assert.DoesNotContain("YesNoPopup", tree);
            // energyCharge stays at level 1.
            Assert.Equal(1, stored.Tactics["energyCharge"]);
        }
    }
}
