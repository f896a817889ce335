using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class RecruitTests
    {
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
            SolmeVia.SlotData offer = SlotMachineTable.itemDataList[1];
            Assert.Contains("recruitButton0\n    recuDescLabel", tree);
            Assert.Contains("priceTypeIcon [frame_top_friend]\n    priceLabel \"" + offer.priceValue + "\"", tree);
            GameServer.Account stored = Stored("Drafter1");
            int units = stored.Units.Count, points = stored.FriendPoint;

            tree = run.Run("click recruitButton0/buyButton", "frames 110", "tree recruitPopup", "tree friendPointInfo");
            Assert.Equal(units + 1, stored.Units.Count);
            Assert.Equal(points - offer.priceValue, stored.FriendPoint);
            GameServer.OwnedUnit drawn = stored.Units.Last();
            UnitData data = UnitTable.GetUnitData(drawn.UnitId);
            Assert.InRange(data.grade, offer.minGrade, offer.maxGrade);
            Assert.Contains("closeButton (button)\n    slotImage0 [texture " + data.model + "_" + data.skin + "_large]", tree);
            Assert.Contains("numberText \"" + stored.FriendPoint + "\"", tree);
            Assert.Equal(drawn.UnitId, User.myInfo.hasUnits[drawn.Id].unitID);
        }

        [Fact]
        public void CompletePageRewardIsClaimedOnceAndAnIncompleteOneIsNot()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Collector1");
            string tree = run.Run("click collectMenu", "frames 30", "tree CollectUI");
            GameServer.Account stored = Stored("Collector1");
            int stone = stored.Stone;
            // Page 0 (23/24) is collected, page 1 (41/46) lacks 46.
            Assert.Contains("CollectionPageObject1\n      alignTool\n      unitInfo0\n        starAlignTool\n        modelParent\n          Archer(Clone)", tree);
            // A unit not collected shows its grey model, and the pages after it follow.
            Assert.Contains("Runner_gray(Clone)\n        unitName \"Runner\"", tree);
            Assert.Contains("CollectionPageObject" + (CollectTable.itemDataList.Count - 1), tree);
            Assert.Contains("\n  newIcon", tree);

            tree = run.Run("click CollectionPageObject0/rewardButton", "frames 30", "click CollectionPageObject1/rewardButton", "frames 30", "tree CollectUI", "tree jwelInfo");
            Assert.Equal(new[] { 0 }, stored.UserCollects);
            Assert.Equal(stone + CollectTable.itemDataList[0].reward, stored.Stone);
            Assert.Contains("numberText \"" + stored.Stone + "\"", tree);
            Assert.DoesNotContain("\n  newIcon", tree);

            // The server refuses the incomplete page and a page already rewarded.
            bool?[] success = new bool?[2];
            User.RequestCollectReward(1, (status, data) => success[0] = data.GetBoolean("success"));
            User.RequestCollectReward(0, (status, data) => success[1] = data.GetBoolean("success"));
            run.Run("frames 3");
            Assert.Equal(new bool?[] { false, false }, success);
            Assert.Equal(new[] { 0 }, stored.UserCollects);
        }

        [Fact]
        public void TacticUpgradePaysAndRaisesTheLevel()
        {
            GameRun run = new GameRun();
            GameServer.Account.StartLevel = 3;
            try { run.RegisterGuest("Tactician1"); }
            finally { GameServer.Account.StartLevel = 1; }
            string tree = run.Run("click tacticMenu", "frames 30", "tree TacticsObject2");
            int price = CommanderTable.baseCommanderData.TaticHitPointPrice[0];
            Assert.Contains("levelLabel \"1/2\"", tree);
            Assert.Contains("priceLabel \"" + price + "\"", tree);
            GameServer.Account stored = Stored("Tactician1");
            int gold = stored.Gold;

            tree = run.Run("click TacticsObject2/priceButton", "frames 10", "click okBtn", "frames 30", "tree TacticsObject2", "tree goldInfo");
            Assert.Equal(2, stored.Tactics["hitPoint"]);
            Assert.Equal(gold - price, stored.Gold);
            Assert.Equal(2, User.myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.hitPoint));
            Assert.Contains("levelLabel \"2/2\"", tree);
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
            run.Run("click recruitMenu", "frames 30", "click recruitButton1/buyButton", "frames 110", "click closeButton", "frames 90");
            Assert.Equal(gold - 1000, stored.Gold);

            string tree = run.Run("click recruitButton1/buyButton", "frames 10", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"not enough gold\"", tree);
            Assert.Equal(units + 1, stored.Units.Count);
            Assert.Null(run.Host.Find("recruitPopup"));

            run.Run("click closeBtn", "frames 30");
            LobbyUIManager.SetLobbyState(LobbyUIManager.LobbyState.Tatic);
            tree = run.Run("frames 5", "click TacticsObject0/priceButton", "frames 10", "tree");
            Assert.Contains("descLabel \"" + LangPack.Get("Shortagegold") + "\"", tree);
            Assert.DoesNotContain("YesNoPopup", tree);
            Assert.Equal(1, stored.Tactics["energyCharge"]);
        }
    }
}
