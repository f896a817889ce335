using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        static GameServer.Account Stored(string name) { return GameRun.Server.Users.Single(u => u.FullName == name); }

        [Fact]
        public void GameMoneyBuysGoldAndASlotThenTheStoreOfferShowsAtTheNextLogin()
        {
            string prefs = GameRun.NewPrefs();
            GameRun run = new GameRun(prefs);
            run.RegisterGuest("Goldie");
            int gold = Stored("Goldie").Gold;
            string shop = run.Run("click goldShopButton", "frames 5", "tree ShopPopup(Clone)/productGrid");
            Assert.Contains("takeLabel \"1000\"\n    priceTypeIcon [frame_top_godstone]\n    priceLabel \"10\"", shop);
            string tree = run.Run("click ProductObject0/buyButton", "frames 5", "click okBtn", "frames 30", "tree LobbyUIManager/topMenuUI");
            GameServer.Account stored = Stored("Goldie");
            Assert.Equal(gold + 1000, stored.Gold);
            Assert.Equal(20, stored.Stone);
            Assert.Contains("goldInfo\n    numberText \"" + (gold + 1000) + "\"", tree);

            // The slot product through the team screen's message: EquipSlot.BuyProduct.
            stored.Stone = 70;
            User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.Main, null, true);
            run.Run("frames 5");
            UIMessageManager.SendUIMessage(UIMessageID.BuySlot);
            run.Run("frames 5");
            Assert.Equal(6, stored.SlotNumber);
            Assert.Equal(20, stored.Stone);
            Assert.Equal(6, User.myInfo.equipSlot.slotNumber);

            GameRun again = new GameRun(prefs);
            again.Host.Start("Lobby");
            string offer = again.Run("frames 150", "tree NoticePopup(Clone)");
            Assert.Contains("priceLabel \"1\"\n  buyButton (button)", offer);
        }

        [Fact]
        public void StoreProductIsGivenOnlyWhenBillingPaysWithItsReceipt()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Penny");
            GameServer.Account stored = Stored("Penny");
            string tree = run.Run("click stoneShopButton", "frames 5", "click ProductObject0/buyButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("titleSprite [warning_text]", tree);
            Assert.Equal(30, stored.Stone);

            bool? forged = null;
            Wealth.BuyProduct(3, "order.forged", "", "", false, (status, result) => forged = result.GetBoolean("success"));
            run.Run("frames 5");
            Assert.False(forged);
            Assert.Equal(30, stored.Stone);

            UM_InAppPurchaseManager.SetPaidForTests(true);
            try
            {
                tree = run.Run("click InfoPopup(Clone)/closeBtn", "frames 30", "click ProductObject0/buyButton", "frames 30", "tree LobbyUIManager/topMenuUI/jwelInfo");
            }
            finally { UM_InAppPurchaseManager.SetPaidForTests(false); }
            Assert.Equal(80, stored.Stone);
            Assert.True(stored.StoreBuyer);
            Assert.Contains("numberText \"80\"", tree);
        }

        [Fact]
        public void KnownCouponSendsItsGiftMessageOnceAndOthersAreRefused()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Cody");
            GameServer.Account stored = Stored("Cody");
            string refused = run.Run("click couponButton", "frames 5", "type inputText UNKNOWNCOUPON000", "click okButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"no such coupon\"", refused);

            string tree = run.Run("click InfoPopup(Clone)/closeBtn", "frames 30", "type inputText WELCOMEGIFT00001", "click okButton", "frames 30", "tree");
            Assert.DoesNotContain("InputPopup(Clone)", tree);
            GameServer.MessageState gift = stored.Messages.Single(m => m.Text == "Coupon gift: 20 stones.");
            Assert.Equal(20, gift.TakeNumber);
            Assert.Equal(TakeType.stone, User.myInfo.messages[gift.Id].rewardType);

            string again = run.Run("click couponButton", "frames 5", "type inputText WELCOMEGIFT00001", "click okButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"the coupon was used already\"", again);
            Assert.Single(stored.Messages, m => m.Text == gift.Text);
        }

        [Fact]
        public void WatchedAdGivesTheGoldTheServerAnswers()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Adam");
            int gold = Stored("Adam").Gold;
            string tree = run.Run("click adButton", "frames 30", "tree LobbyUIManager/topMenuUI/goldInfo");
            Assert.Equal(gold + 200, Stored("Adam").Gold);
            Assert.Contains("numberText \"" + (gold + 200) + "\"", tree);
        }

        [Fact]
        public void EfcRunAndResetChangeTheStoredRoundsAndTheRankingScreen()
        {
            string prefs = GameRun.NewPrefs();
            GameRun first = new GameRun(prefs);
            Assert.Contains("  efcButton (button)\n    lockIcon", first.RegisterGuest("Eve") + first.Run("tree LobbyUIManager"));
            GameServer.Account stored = Stored("Eve");
            stored.ClearStageId = 25;
            GameRun.Server.SeasonEnd = System.DateTime.UtcNow.AddHours(7).AddSeconds(-30);
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            string screen = run.Run("frames 150", "click efcButton", "frames 10", "tree LobbyUIManager/rankingUI");
            Assert.Contains("population \"" + string.Format(LangPack.Get("EFC_All_Participants"), GameRun.Server.Users.Count(u => u.MaximumClearRound >= 0)) + "\"", screen);
            Assert.Contains("remainTime \"" + string.Format(LangPack.Get("remainTimeText2"), 6, 59) + "\"", screen);
            Assert.Contains("resetBtn (button, disabled)", screen);

            Stage.SelectStage(User.myInfo.stage.currentEFCStageData);
            User.GameStart();
            run.Run("frames 5");
            Assert.Equal(1, stored.EfcRound);
            User.GameEnd(true, 0, new int[0], false, 65000);
            run.Run("frames 5");
            Assert.Equal(new[] { 1, 1, -1 }, new[] { stored.ClearRound, stored.MaximumClearRound, stored.EfcRound });
            LobbyUIManager.Instance.Refresh();
            screen = run.Run("frames 1", "tree LobbyUIManager/rankingUI");
            Assert.Contains("clearRound \"1\"\n  clearTime \"00 : 01 : 05\"", screen);

            screen = run.Run("click resetBtn", "frames 5", "click okBtn", "frames 10", "tree LobbyUIManager/rankingUI");
            Assert.Equal(new[] { -1, 1, 1 }, new[] { stored.ClearRound, stored.MaximumClearRound, stored.EfcResetCount });
            Assert.Contains("clearRound \"-\"", screen);
            Assert.Contains("resetBtnImg [btn_round_reset_more]", screen);
            Assert.Contains("RankingObject0", screen);
        }
    }
}
