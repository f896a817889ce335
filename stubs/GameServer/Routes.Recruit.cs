// Stands in for the game's server: the routes of recruiting (the slot machine draw), the collection
// rewards and the tactic upgrades.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Wealth.WealthType's names by value: the slot machine's priceType.</summary>
        static readonly string[] WealthNames = { "star", "gold", "stone", "friendPoint" };

        readonly Random drawRandom = new Random();

        partial void AddRecruitRoutes()
        {
            Route("/unit/draw", UnitDraw);
            Route("/user/collect", UserCollect);
            Route("/user/tacticUp", TacticUp);
        }

        /// <summary>
        /// URL_UNIT_DRAW {chip, isEvent, entities}: chip is a slotMachine row. Pays its price (priceType
        /// a Wealth.WealthType) and gives slotCount drawable units (ids below 500) of a grade from minGrade
        /// to maxGrade; "unitIds" lists them. 404 for an unknown chip, 400 without enough of the price's wealth.
        /// </summary>
        Reply UnitDraw(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            JObject slot = Tables.Row("slotMachine", (int?)req.Body["chip"] ?? -1);
            if (slot == null) return Reply.Json(Error(404, "no such recruit"));
            int priceType = (int)slot["priceType"], price = (int)slot["priceValue"];
            if (HeldOfType(a, priceType) < price) return Reply.Json(Error(400, "not enough " + WealthNames[priceType]));

            List<int> drawable = Tables.Rows("units").Where(u => (int)u["id"] < 500 && (int)u["grade"] >= (int)slot["minGrade"] && (int)u["grade"] <= (int)slot["maxGrade"]).Select(u => (int)u["id"]).ToList();
            if (drawable.Count == 0) return Reply.Json(Error(500, "no unit to draw"));
            GiveOfType(a, priceType, -price);
            JArray unitIds = new JArray();
            for (int i = 0; i < ((int?)slot["slotCount"] ?? 1); i++)
            {
                int unitId = drawable[drawRandom.Next(drawable.Count)];
                a.AddUnit(unitId);
                unitIds.Add(unitId);
            }
            foreach (string period in Account.RecordPeriods) a.Record[period]["drawCount"]++;

            JObject answer = Ok(req);
            answer["unitIds"] = unitIds;
            return Reply.Json(answer);
        }

        /// <summary>
        /// URL_USER_COLLECT {collectId, entities}: the reward of a collects row (rewardType a
        /// Wealth.WealthType), once, when every unit of it is collected. 404 for an unknown page, 409 for
        /// one already rewarded, 400 for an incomplete one.
        /// </summary>
        Reply UserCollect(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            int id = (int?)req.Body["collectId"] ?? -1;
            JObject page = Tables.Row("collects", id);
            if (page == null) return Reply.Json(Error(404, "no such collection"));
            if (a.UserCollects.Contains(id)) return Reply.Json(Error(409, "already rewarded"));
            if (((string)page["units"]).Split('/').Any(u => !a.UnitCollects.Contains(int.Parse(u)))) return Reply.Json(Error(400, "the collection is not complete"));
            a.UserCollects.Add(id);
            GiveOfType(a, (int)page["rewardType"], (int)page["rewardValue"]);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_TACTIC_UP {tactic, entities}: raises a userTactic (TacticsObjectData.TacticsType's name) one
        /// level for the gold the tactics row prices it at (the price of level L at index L-1). As the
        /// client does, the level stays below the row's price count and below (user level - 1) / 2 + 1.
        /// 404 for an unknown tactic, 400 at the top level or without enough gold.
        /// </summary>
        Reply TacticUp(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            string name = (string)req.Body["tactic"] ?? string.Empty;
            int index = Array.IndexOf(Account.TacticNames, name);
            if (index < 0) return Reply.Json(Error(404, "no such tactic"));
            string[] priceKeys = { "tacticEnergyChargePrice", "tacticMaxEnergyPrice", "tacticHpPrice", "tacticAttackPrice", "tacticLeadershipPrice", "tacticGatherGoldPrice", "tacticGatherExpPrice" };
            int[] prices = ((string)Tables.Rows("tactics")[0][priceKeys[index]]).Split('/').Select(int.Parse).ToArray();
            int level = a.Tactics[name];
            if (level >= prices.Length || level >= (a.Level - 1) / 2 + 1) return Reply.Json(Error(400, "the tactic is at its top level"));
            if (a.Gold < prices[level - 1]) return Reply.Json(Error(400, "not enough gold"));
            a.Gold -= prices[level - 1];
            a.Tactics[name] = level + 1;
            return Reply.Json(Ok(req));
        }

        static int HeldOfType(Account a, int type)
        {
            switch (type)
            {
                case 0: return a.Star;
                case 1: return a.Gold;
                case 2: return a.Stone;
                case 3: return a.FriendPoint;
                default: return 0;
            }
        }

        static void GiveOfType(Account a, int type, int amount)
        {
            switch (type)
            {
                case 0: a.Star += amount; break;
                case 1: a.Gold += amount; break;
                case 2: a.Stone += amount; break;
                case 3: a.FriendPoint += amount; break;
            }
        }
    }
}
