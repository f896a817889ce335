// Stands in for the game's server: the shop, coupon, ad reward and challenge (EFC) routes, URL_PRODUCT_BUY,
// URL_PRODUCT_COUPON, URL_AD_REWARD, URL_EFC_START, URL_EFC_END and URL_EFC_RESET, one method a route.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The known coupons (16 characters, as InputPopup takes them): number -> the message it sends and its reward.</summary>
        public static readonly Dictionary<string, MessageState> Coupons = new Dictionary<string, MessageState>
        {
            ["WELCOMEGIFT00001"] = new MessageState { Text = "Coupon gift: 20 stones.", TextEng = "Coupon gift: 20 stones.", TakeType = "stone", TakeNumber = 20 },
            ["GOLDENSUPPLY0002"] = new MessageState { Text = "Coupon gift: 1000 gold.", TextEng = "Coupon gift: 1000 gold.", TakeType = "gold", TakeNumber = 1000 },
        };

        /// <summary>The gold that a watched ad of each id gives.</summary>
        public static readonly Dictionary<string, int> AdRewardGold = new Dictionary<string, int> { ["rewardedVideo"] = 200 };

        partial void AddShopRoutes()
        {
            Route("/product/buy", ProductBuy);
            Route("/product/coupon", ProductCoupon);
            Route("/ad/reward", AdReward);
            Route("/efc/start", EfcStart);
            Route("/efc/end", EfcEnd);
            Route("/efc/reset", EfcReset);
            Route("/static/crm_offer", CrmOfferImage);
        }

        /// <summary>
        /// URL_PRODUCT_BUY {productId, receipt?, token?, fromCRM?, store?, entities}: takes the price (Wealth.WealthType
        /// priceType) and gives takePrice of the product type's goods: stars, gold, stones or unit slots. A store
        /// product (priceType -1) is given only for the receipt that the billing stand-in makes for its store id
        /// (data) when it is paid. A user who bought with game money is offered (CRM) the first store product until
        /// buying from the store. 402 unpaid, 403 short of money, 404 no such product, 409 nothing more to give.
        /// </summary>
        Reply ProductBuy(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            JObject product = Tables.Row("products", (int?)req.Body["productId"] ?? -1);
            if (product == null) return Reply.Json(Error(404, "no such product"));
            int type = (int)product["type"], priceType = (int)product["priceType"];
            int price = (int?)product["price"] ?? 0, take = (int?)product["takePrice"] ?? 0;

            if (priceType == -1)
            {
                string receipt = (string)req.Body["receipt"];
                if (receipt != "order." + product["data"] && receipt != "receipt." + product["data"]) return Reply.Json(Error(402, "the purchase is not paid"));
            }
            else if (ShopWealth(a, priceType) < price) return Reply.Json(Error(403, "not enough to pay the price"));
            if (type == 3 && a.SlotNumber + take > a.Slots.Length) return Reply.Json(Error(409, "every unit slot is open"));
            if (type > 3) return Reply.Json(Error(409, "this product is hired at the start of a battle"));

            if (priceType != -1) ShopAddWealth(a, priceType, -price);
            // The goods of the types Star, GameMoney and Cash are the wealth of the same number: stars, gold, stones.
            if (type == 3) a.SlotNumber += take;
            else ShopAddWealth(a, type, take);
            a.StoreBuyer |= priceType == -1;
            JObject store = Tables.Rows("products").FirstOrDefault(p => (int)p["priceType"] == -1);
            a.CrmProductId = a.StoreBuyer || store == null ? -1 : (int)store["id"];
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_PRODUCT_COUPON {number, entities}: a known coupon, once a user, sends its message holding its reward.
        /// 404 unknown, 409 already used.
        /// </summary>
        Reply ProductCoupon(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            string number = ((string)req.Body["number"] ?? string.Empty).Trim().ToUpperInvariant();
            MessageState coupon;
            if (!Coupons.TryGetValue(number, out coupon)) return Reply.Json(Error(404, "no such coupon"));
            if (req.User.UsedCoupons.Contains(number)) return Reply.Json(Error(409, "the coupon was used already"));

            req.User.UsedCoupons.Add(number);
            int id = req.User.Messages.Count == 0 ? 1 : req.User.Messages.Max(m => m.Id) + 1;
            req.User.Messages.Add(new MessageState { Id = id, Text = coupon.Text, TextEng = coupon.TextEng, TakeType = coupon.TakeType, TakeNumber = coupon.TakeNumber });
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_AD_REWARD {id, entities}: the gold of a watched ad of a known id. 404 unknown.</summary>
        Reply AdReward(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            int gold;
            if (!AdRewardGold.TryGetValue((string)req.Body["id"] ?? string.Empty, out gold)) return Reply.Json(Error(404, "no such ad"));
            ShopAddWealth(req.User, 1, gold);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_EFC_START {round, stageId, entities}: starts a challenge round, the one after the cleared round
        /// (clearRound + 1) of an EFC stage (2000 + round). The user takes part from then on (its rounds 0 at least).
        /// 400 another round, 404 no such stage.
        /// </summary>
        Reply EfcStart(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            int round = (int?)req.Body["round"] ?? -1;
            if (Tables.Row("stages", 2000 + round) == null) return Reply.Json(Error(404, "no such round"));
            int next = Math.Max(a.ClearRound, 0) + 1;
            if (round != next) return Reply.Json(Error(400, "round " + next + " is next"));

            a.EfcRound = round;
            a.ClearRound = Math.Max(a.ClearRound, 0);
            a.MaximumClearRound = Math.Max(a.MaximumClearRound, 0);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_EFC_END {round, stageId, clearTime (ms), success, captureCount, usedItems, gmSuccess, entities}: ends the
        /// started round. A win clears it (its time added to the run's), gives the stage's reward gold and keeps the
        /// best run (more rounds, or as many in less time); the used items are taken; the efc counters go up. 400 no
        /// such round started.
        /// </summary>
        Reply EfcEnd(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            int round = (int?)req.Body["round"] ?? -1;
            if (round < 0 || round != a.EfcRound) return Reply.Json(Error(400, "this round was not started"));
            bool win = (bool?)req.Body["success"] ?? false;

            a.EfcRound = -1;
            ShopCount(a, "efcPlayCount", 1);
            ShopCount(a, win ? "efcWinCount" : "efcLoseCount", 1);
            foreach (JToken item in req.Body["usedItems"] as JArray ?? new JArray())
            {
                if (a.Items.ContainsKey((int)item) && a.Items[(int)item] > 0) a.Items[(int)item]--;
            }
            if (win)
            {
                a.ClearRound = round;
                a.ClearTime += (long?)req.Body["clearTime"] ?? 0;
                if (a.ClearRound > a.MaximumClearRound || (a.ClearRound == a.MaximumClearRound && a.ClearTime < a.MaximumClearTime))
                {
                    a.MaximumClearRound = a.ClearRound;
                    a.MaximumClearTime = a.ClearTime;
                }
                ShopAddWealth(a, 1, (int?)Tables.Row("stages", 2000 + round)["rewardMoney"] ?? 0);
            }
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_EFC_RESET {entities}: back to round 1 (no round cleared); free the first time, 3 stones after that
        /// (as RankingUI asks). 400 nothing to reset, 403 short of stones.
        /// </summary>
        Reply EfcReset(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            if (a.ClearRound <= 0) return Reply.Json(Error(400, "no round was cleared"));
            int price = a.EfcResetCount > 0 ? 3 : 0;
            if (a.Stone < price) return Reply.Json(Error(403, "not enough stones"));

            a.Stone -= price;
            a.EfcResetCount++;
            a.ClearRound = -1;
            a.ClearTime = 0;
            return Reply.Json(Ok(req));
        }

        /// <summary>The CRM offer's image (GET): a 1x1 PNG.</summary>
        Reply CrmOfferImage(Request req)
        {
            return new Reply { ContentType = "image/png", Body = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==") };
        }

        // The wealth of a Wealth.WealthType (0 star, 1 gold, 2 stone, 3 friendPoint).
        static int ShopWealth(Account a, int wealthType)
        {
            return new[] { a.Star, a.Gold, a.Stone, a.FriendPoint }[wealthType];
        }

        // Adds to a wealth; gold gained counts as obtainGold.
        static void ShopAddWealth(Account a, int wealthType, int amount)
        {
            switch (wealthType)
            {
                case 0: a.Star += amount; break;
                case 1: a.Gold += amount; if (amount > 0) ShopCount(a, "obtainGold", amount); break;
                case 2: a.Stone += amount; break;
                case 3: a.FriendPoint += amount; break;
            }
        }

        // Adds to a record counter of every period.
        static void ShopCount(Account a, string counter, int amount)
        {
            foreach (string period in Account.RecordPeriods) a.Record[period][counter] += amount;
        }
    }
}
