/*
 * Drives the lobby's shop, store billing, coupon, ad and EFC ranking screens through GameRun's
 * scripted commands and checks both the printed UI tree and the account the game server keeps for
 * the player. Each test registers a guest, finds its stored Account by name, runs taps and frame
 * steps, and then compares account fields with the labels in the tree text. Some steps edit the
 * stored account directly and then have the client pick the change up. The EFC test starts its own
 * veteran server and stops it once its commands have run.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Single throws when no account or several accounts carry the name, so every test needs a
        /// guest name no other test on the shared server uses.
        /// </summary>
        static GameServer.Account Stored(string name) { return GameRun.Server.Users.Single(u => u.FullName == name); }

        [Fact]
        public void GameMoneyBuysGoldAndASlotThenTheStoreOfferShowsAtTheNextLogin()
        {
            // The prefs are kept so that the second GameRun below starts with the same saved
            // preferences and comes back as the same guest.
            string prefs = GameRun.NewPrefs();
            GameRun run = new GameRun(prefs);
            run.RegisterGuest("Goldie");
            // The gold is read before the purchase, so the check is relative: the balance plus the
            // 1000 the product gives.
            int gold = Stored("Goldie").Gold;
            string shop = run.Run("click goldShopButton", "frames 5", "tree ShopPopup(Clone)/productGrid");
            // The first gold product gives 1000 gold for 10 of the godstone currency; the spaces
            // in the expected text follow the tree dump's nesting of the product cell.
            Assert.Contains("takeLabel \"1000\"\n    priceTypeIcon [frame_top_godstone]\n    priceLabel \"10\"", shop);
            // The buy button opens a confirmation, and its OK sends the purchase; 30 frames let
            // the answer arrive and the top menu redraw its gold.
            string tree = run.Run("click ProductObject0/buyButton", "frames 5", "click okBtn", "frames 30", "tree LobbyUIManager/topMenuUI");
            GameServer.Account stored = Stored("Goldie");
            Assert.Equal(gold + 1000, stored.Gold);
            // The guest starts with 30 stones, as the next test shows, so paying 10 leaves 20.
            Assert.Equal(20, stored.Stone);
            Assert.Contains("goldInfo\n    numberText \"" + (gold + 1000) + "\"", tree);

            // The slot product through the team screen's message: EquipSlot.BuyProduct.
            stored.Stone = 70;
            // The client's user info is updated after the stones are raised to 70 on the server,
            // so the slot purchase below starts from that balance.
            User.myInfo.UpdateDetailInfo(LobbyUIManager.LobbyState.Main, null, true);
            run.Run("frames 5");
            // The slot is bought through the same UI message the team screen sends, not through a
            // tap; 70 stones less its price leaves the 20 checked below.
            UIMessageManager.SendUIMessage(UIMessageID.BuySlot);
            run.Run("frames 5");
            // The slot count goes from the starting 5 to 6 both in the stored account and in the
            // client's equip slot.
            Assert.Equal(6, stored.SlotNumber);
            Assert.Equal(20, stored.Stone);
            Assert.Equal(6, User.myInfo.equipSlot.slotNumber);

            // A fresh run with the same prefs starts at the lobby; 150 frames let the login finish
            // and the store's notice popup appear.
            GameRun again = new GameRun(prefs);
            again.Host.Start("Lobby");
            string offer = again.Run("frames 150", "tree NoticePopup(Clone)");
            Assert.Contains("priceLabel \"1\"\n  buyButton (button)", offer);
        }

        [Fact]
        public void StoreProductIsGivenOnlyWhenBillingPaysWithItsReceipt()
        {
            // With billing not reporting payment, the stone product's buy shows a warning and the
            // 30 stones stay as they are.
            GameRun run = new GameRun();
            run.RegisterGuest("Penny");
            GameServer.Account stored = Stored("Penny");
            string tree = run.Run("click stoneShopButton", "frames 5", "click ProductObject0/buyButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("titleSprite [warning_text]", tree);
            Assert.Equal(30, stored.Stone);

            // The result stays null unless the callback runs, so Assert.False below fails when no
            // answer came at all.
            bool? forged = null;
            // An order id with empty receipt fields is sent directly, bypassing the screen; the
            // server must answer success false and give nothing.
            Wealth.BuyProduct(3, "order.forged", "", "", false, (status, result) => forged = result.GetBoolean("success"));
            run.Run("frames 5");
            Assert.False(forged);
            Assert.Equal(30, stored.Stone);

            // The paid flag is static, so it is reset in finally to keep it from leaking into
            // later tests even when a step throws.
            UM_InAppPurchaseManager.SetPaidForTests(true);
            try
            {
                tree = run.Run("click InfoPopup(Clone)/closeBtn", "frames 30", "click ProductObject0/buyButton", "frames 30", "tree LobbyUIManager/topMenuUI/jwelInfo");
            }
            finally { UM_InAppPurchaseManager.SetPaidForTests(false); }
            // The real purchase adds 50 stones to the 30 and marks the account as a store buyer.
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
            // An unknown code is answered with the refusal text in an InfoPopup.
            string refused = run.Run("click couponButton", "frames 5", "type inputText UNKNOWNCOUPON000", "click okButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"no such coupon\"", refused);

            // A valid code closes the input popup, and the gift arrives as a message rather than
            // as stones straight away.
            string tree = run.Run("click InfoPopup(Clone)/closeBtn", "frames 30", "type inputText WELCOMEGIFT00001", "click okButton", "frames 30", "tree");
            Assert.DoesNotContain("InputPopup(Clone)", tree);
            GameServer.MessageState gift = stored.Messages.Single(m => m.Text == "Coupon gift: 20 stones.");
            Assert.Equal(20, gift.TakeNumber);
            // The client's message dictionary is keyed by the server message Id, and the entry
            // carries the stone reward type.
            Assert.Equal(TakeType.stone, User.myInfo.messages[gift.Id].rewardType);

            string again = run.Run("click couponButton", "frames 5", "type inputText WELCOMEGIFT00001", "click okButton", "frames 5", "tree InfoPopup(Clone)");
            Assert.Contains("descLabel \"the coupon was used already\"", again);
            // A second use is refused, and Single confirms that no second gift message was stored.
            Assert.Single(stored.Messages, m => m.Text == gift.Text);
        }

        [Fact]
        public void EachWatchedAdGivesTheGoldTheServerAnswers()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Adam");
            int gold = Stored("Adam").Gold;
            // Each ad adds the amount the server answers, 200 here, so two views give the baseline
            // plus 400.
            string tree = run.Run("click adButton", "frames 30", "tree LobbyUIManager/topMenuUI/goldInfo");
            Assert.Equal(gold + 200, Stored("Adam").Gold);
            Assert.Contains("numberText \"" + (gold + 200) + "\"", tree);
            tree = run.Run("click adButton", "frames 30", "tree LobbyUIManager/topMenuUI/goldInfo");
            Assert.Equal(gold + 400, Stored("Adam").Gold);
            Assert.Contains("numberText \"" + (gold + 400) + "\"", tree);
        }

        [Fact]
        public void EfcRoundFromTheScreenIsWonThenResetFreeThenRefusedForWantOfStones()
        {
            GameRun locked = new GameRun();
            // RegisterGuest returns its own output, joined with the tree, and for a new user the
            // EFC button shows a lock icon.
            Assert.Contains("  efcButton (button)\n    lockIcon", locked.RegisterGuest("Eve") + locked.Run("tree LobbyUIManager"));

            // Past stage 25 (the --start setting), with two stones.
            GameServer.Server server = GameRun.StartVeteranServer();
            // Two stones are enough for nothing after the free reset, which the last step relies
            // on.
            server.StartState.Wealth.Stone = 2;
            // The season ends 6 h 59 min 30 s from now, and the label shows whole minutes, so the
            // hours and minutes are 6 and 59.
            server.SeasonEnd = System.DateTime.UtcNow.AddHours(7).AddSeconds(-30);
            GameRun run = new GameRun(null, server.BaseUrl + "/");
            run.RegisterGuest("Eve");
            // The veteran server holds only this one account, so Single needs no filter.
            GameServer.Account stored = server.Users.Single();
            string screen = run.Run("click efcButton", "frames 10", "tree LobbyUIManager/rankingUI");
            Assert.Contains("population \"" + string.Format(LangPack.Get("EFC_All_Participants"), 1) + "\"", screen);
            Assert.Contains("remainTime \"" + string.Format(LangPack.Get("remainTimeText2"), 6, 59) + "\"", screen);
            // Before any round is cleared the reset button is disabled.
            Assert.Contains("resetBtn (button, disabled)", screen);

            // The screen's start: the next round on the ready screen, its battle won, and back on the screen.
            PlayerPrefsManager.SetSeenSynopsys();
            // Plays one EFC round from the ranking screen: round 2001 is chosen, the server marks
            // EfcRound 1 while it is played, and the battle loop cycles the three create buttons
            // for at most 200 turns until the stage ends.
            System.Func<string> winRound = () =>
            {
                run.Run("click rankingUI/startButton", "frames 30");
                Assert.Equal(2001, Stage.selectStageData.stageID);
                run.Run("click startButton", "frames 300");
                Assert.Equal(1, stored.EfcRound);
                for (int i = 0; i < 200 && !StageManager.Instance.isEnd; i++) run.Run("click createButton" + i % 3, "click attackButton", "frames 15");
                Assert.True(StageManager.Instance.isWin);
                return run.Run("frames 150", "click resuleScreen/exitButton", "frames 300", "tree LobbyUIManager/rankingUI");
            };
            screen = winRound();
            // After the win, the cleared round is 1, the best is still 5, and EfcRound returns to
            // -1 because no round is in play.
            Assert.Equal(new[] { 1, 5, -1 }, new[] { stored.ClearRound, stored.MaximumClearRound, stored.EfcRound });
            // The clear time is formatted by the ranking UI's own converter, so the expected text
            // matches whatever format it uses.
            Assert.Contains("clearRound \"1\"\n  clearTime \"" + LobbyUIManager.Instance.rankingUI.ConvertMillisecondsToTime(stored.ClearTime) + "\"", screen);

            // The first reset costs nothing: the cleared round goes back to -1 and the reset count
            // becomes 1.
            screen = run.Run("click resetBtn", "frames 5", "click okBtn", "frames 10", "tree LobbyUIManager/rankingUI");
            Assert.Equal(new[] { -1, 1 }, new[] { stored.ClearRound, stored.EfcResetCount });
            Assert.Contains("clearRound \"-\"", screen);
            Assert.Contains("resetBtnImg [btn_round_reset_more]", screen);
            Assert.Contains("RankingObject0", screen);

            // A reset after that costs three stones: with two, the stone message.
            winRound();
            // After a second win, the next reset costs three stones, which the two held cannot
            // pay, so the shortage message appears.
            string refused = run.Run("click resetBtn", "frames 5", "tree InfoPopup(Clone)/descLabel");
            server.Stop();
            Assert.Contains("descLabel \"" + LangPack.Get("Shortagestone") + "\"", refused);
            // The refusal leaves the cleared round, the reset count and the two stones unchanged.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { stored.ClearRound, stored.EfcResetCount, stored.Stone });
        }
    }
}
