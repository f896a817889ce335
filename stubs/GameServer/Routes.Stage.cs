// Stands in for the game's server: the stage routes (start, end and the reward redraw of a stage).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Stars a stage start costs.</summary>
        public const int StageStarCost = 1;
        /// <summary>Stones a reward redraw costs.</summary>
        public const int RedrawStoneCost = 5;
        /// <summary>The top user level: the client's PlayerInfoUI shows MAX from it.</summary>
        public const int MaxUserLevel = 99;
        // The game's own level table: GetDemandingExp(L) is the cumulative exp that finishes level L.
        static readonly global::User.FriendInfo UserLevels = new global::User.FriendInfo();

        partial void AddStageRoutes()
        {
            Route("/stage/start", StageStart);
            Route("/stage/end", StageEnd);
            Route("/stage/redraw", StageRedraw);
        }

        /// <summary>
        /// URL_STAGE_START {stageId, items?, hasSummonId?, friendId? | productId?, entities}: pays a star,
        /// takes one of each held item brought along (an item not held is bought for its price in gold)
        /// and a computer helper's price; counts the play. 404 for an unknown stage, 403 for a locked one,
        /// 402 without enough stars or gold.
        /// </summary>
        Reply StageStart(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            int stageId = (int?)req.Body["stageId"] ?? 0;
            if (Tables.Row("stages", stageId) == null) return Reply.Json(Error(404, "no such stage"));
            if (stageId <= 1000 && stageId > a.ClearStageId + 1) return Reply.Json(Error(403, "the stage is locked"));
            if (a.Star < StageStarCost) return Reply.Json(Error(402, "not enough stars"));

            int[] items = req.Body["items"] is JArray list ? list.Select(i => (int)i).ToArray() : new int[0];
            int gold = 0;
            foreach (int id in items)
            {
                JObject item = Tables.Row("items", id);
                if (item == null) return Reply.Json(Error(404, "no such item"));
                if (a.Items.GetValueOrDefault(id) < 1) gold += (int)item["price"];
            }
            JObject product = req.Body["productId"] != null ? Tables.Row("products", (int)req.Body["productId"]) : null;
            if (product != null && (int)product["priceType"] == 1) gold += (int)product["price"];
            if (a.Gold < gold) return Reply.Json(Error(402, "not enough gold"));

            a.Star -= StageStarCost;
            a.Gold -= gold;
            foreach (int id in items)
            {
                if (a.Items.GetValueOrDefault(id) > 0) a.Items[id]--;
                else Count(a, "buyItemCount", 1);
            }
            a.PlayingStageId = stageId;
            Count(a, "playCount", 1);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_STAGE_END {stageId, clearSecond, success, captureCount, usedItems, gmSuccess, entities}: ends
        /// the stage started last (400 otherwise). A win pays the stage's gold and exp (raising the level as
        /// far as the exp, kept cumulative, reaches in the game's level table), clears it, gives
        /// its first reward unit and scores it: a star for the win, one for taking every tower, one for
        /// a clear within the time limit (the best score is kept).
        /// </summary>
        Reply StageEnd(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            int stageId = (int?)req.Body["stageId"] ?? 0;
            JObject stage = Tables.Row("stages", stageId);
            if (stage == null || a.PlayingStageId != stageId) return Reply.Json(Error(400, "the stage was not started"));
            a.PlayingStageId = 0;

            bool win = (bool?)req.Body["success"] ?? false;
            int captures = (int?)req.Body["captureCount"] ?? 0;
            Count(a, win ? "winCount" : "loseCount", 1);
            Count(a, "captureCount", captures);
            a.LastRewardUnitId = 0;
            if (win)
            {
                int gold = (int)stage["rewardMoney"];
                a.Gold += gold;
                a.Exp += (int)stage["rewardExp"];
                while (a.Level < MaxUserLevel && a.Exp >= UserLevels.GetDemandingExp(a.Level)) a.Level++;
                Count(a, "obtainGold", gold);
                if (stageId <= 1000)
                {
                    a.ClearStageId = Math.Max(a.ClearStageId, stageId);
                    int score = 1 + (captures >= (int)stage["towerCount"] ? 1 : 0);
                    int limit = (int?)stage["clearLimitSecond"] ?? 0;
                    if (limit > 0 && ((int?)req.Body["clearSecond"] ?? int.MaxValue) <= limit) score++;
                    while (a.StageScores.Count < stageId) a.StageScores.Add(0);
                    a.StageScores[stageId - 1] = Math.Max(a.StageScores[stageId - 1], score);
                }
                if (((bool?)req.Body["gmSuccess"] ?? false) && !a.GmSuccessStageIds.Contains(stageId)) a.GmSuccessStageIds.Add(stageId);
                string[] rewards = (stage["rewardUnits"]?.ToString() ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (rewards.Length > 0 && Tables.Row("units", int.Parse(rewards[0])) != null)
                {
                    a.LastRewardStageId = stageId;
                    a.LastRewardUnitId = a.AddUnit(int.Parse(rewards[0])).Id;
                }
            }
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_STAGE_REDRAW {stageId, entities}: for stones, trades the unit the last won stage gave for
        /// the next of that stage's reward units. 400 without such a reward, 402 without the stones.
        /// </summary>
        Reply StageRedraw(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            int stageId = (int?)req.Body["stageId"] ?? 0;
            OwnedUnit last = a.FindUnit(a.LastRewardUnitId);
            if (last == null || a.LastRewardStageId != stageId) return Reply.Json(Error(400, "no reward to redraw"));
            if (a.Stone < RedrawStoneCost) return Reply.Json(Error(402, "not enough stones"));

            JToken cell = Tables.Row("stages", stageId)["rewardUnits"];
            int[] rewards = cell.ToString().Split('/', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            int next = rewards[(Array.IndexOf(rewards, last.UnitId) + 1) % rewards.Length];
            a.Stone -= RedrawStoneCost;
            a.Units.Remove(last);
            a.LastRewardUnitId = a.AddUnit(next).Id;
            return Reply.Json(Ok(req));
        }

        static void Count(Account a, string counter, int value)
        {
            foreach (string period in Account.RecordPeriods) a.Record[period][counter] += value;
        }
    }
}
