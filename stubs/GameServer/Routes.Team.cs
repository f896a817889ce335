// Stands in for the game's server: the my-team routes (team slots, reinforce, combine, sell). Each applies
// its change to the stored user as the client's Unit and EquipSlot calls describe it and then read it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The game's own table of cumulative exp a grade needs to finish each level (Unit.demandingExp).
        static readonly int[][] DemandingExp = (int[][])typeof(global::Unit).GetField("demandingExp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new global::Unit(new JSONObject("{}")));
        static readonly Random Dice = new Random();

        partial void AddTeamRoutes()
        {
            Route("/user/slot", SlotChange);
            Route("/unit/reinforce", UnitReinforce);
            Route("/unit/combine", UnitCombine);
            Route("/unit/sell", UnitSell);
        }

        /// <summary>
        /// URL_SLOT_CHANGE {slots:[{orderNumber, hasUnitId?}], entities}: puts each owned unit in its open
        /// slot (taking it out of the slot it was in), or empties the slot when hasUnitId is left out.
        /// </summary>
        Reply SlotChange(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            JArray slots = req.Body["slots"] as JArray;
            if (slots == null || slots.Count == 0) return Reply.Json(Error(400, "no slot given"));
            foreach (JToken s in slots)
            {
                int order = (int?)s["orderNumber"] ?? -1;
                if (order < 0 || order >= a.SlotNumber) return Reply.Json(Error(400, "the slot is not open"));
                if (s["hasUnitId"] != null && a.FindUnit((int)s["hasUnitId"]) == null) return Reply.Json(Error(404, "no such unit"));
            }
            foreach (JToken s in slots)
            {
                int id = s["hasUnitId"] != null ? (int)s["hasUnitId"] : 0;
                if (id != 0) a.Slots = a.Slots.Select(x => x == id ? 0 : x).ToArray();
                a.Slots[(int)s["orderNumber"]] = id;
            }
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_UNIT_REINFOCE {targetHasUnitId, useHasUnitId, entities}: the material unit is used up; the
        /// target gains its mix exp (Unit.GetMixExp) and the levels that exp reaches, up to its maximum
        /// level, for 100 + 150 gold a level above 1; its reinforcement rises (up to 4) with the chance
        /// Unit.GetReinforcementRate gives.
        /// </summary>
        Reply UnitReinforce(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            OwnedUnit target = a.FindUnit((int?)req.Body["targetHasUnitId"] ?? 0);
            OwnedUnit use = a.FindUnit((int?)req.Body["useHasUnitId"] ?? 0);
            if (target == null || use == null || target == use) return Reply.Json(Error(404, "no such unit"));
            if (a.Slots.Contains(use.Id)) return Reply.Json(Error(400, "the material is in the team"));
            JObject t = Tables.Row("units", target.UnitId), u = Tables.Row("units", use.UnitId);
            int grade = (int)t["grade"], useGrade = (int)u["grade"];
            int maxLevel = MaxLevel(t, target.Reinforcement);
            if (target.Level >= maxLevel) return Reply.Json(Error(400, "the unit is at its maximum level"));
            int price = 100 + 150 * (target.Level - 1);
            if (a.Gold < price) return Reply.Json(Error(400, "not enough gold"));

            int rate = target.UnitId == use.UnitId || (string)u["type"] == "SupportM" ? 100 : grade > useGrade ? 0 : Math.Min(25 + 25 * (1 + useGrade - grade), 100);
            a.Gold -= price;
            target.Exp += MixExp(u, use.Exp, grade);
            while (target.Level < maxLevel && target.Exp >= DemandingExp[Math.Clamp(grade - 1, 0, 5)][Math.Clamp(target.Level - 1, 0, 79)]) target.Level++;
            if (target.Reinforcement < 4 && Dice.Next(100) < rate) target.Reinforcement++;
            RemoveUnit(a, use);
            foreach (string period in Account.RecordPeriods) a.Record[period]["reinforceCount"]++;
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_UNIT_COMBINE {hasUnitId1, hasUnitId2, entities}: two units of one grade, both at their maximum
        /// level with 4 reinforcements, become one new unit of the next grade ("takeUnit").
        /// </summary>
        Reply UnitCombine(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            OwnedUnit first = a.FindUnit((int?)req.Body["hasUnitId1"] ?? 0);
            OwnedUnit second = a.FindUnit((int?)req.Body["hasUnitId2"] ?? 0);
            if (first == null || second == null || first == second) return Reply.Json(Error(404, "no such unit"));
            JObject f = Tables.Row("units", first.UnitId), s = Tables.Row("units", second.UnitId);
            int grade = (int)f["grade"];
            if ((int)s["grade"] != grade) return Reply.Json(Error(400, "the units are not of one grade"));
            if (!MaxedOut(f, first) || !MaxedOut(s, second)) return Reply.Json(Error(400, "a unit is not at its maximum level"));
            JObject next = Tables.Rows("units").Where(r => (int)r["id"] < 1000 && (int)r["grade"] == grade + 1).OrderBy(r => (int)r["id"]).FirstOrDefault();
            if (next == null) return Reply.Json(Error(400, "no unit of the next grade"));

            int order = Array.IndexOf(a.Slots, first.Id);
            RemoveUnit(a, first);
            RemoveUnit(a, second);
            OwnedUnit made = a.AddUnit((int)next["id"]);
            if (order >= 0) a.Slots[order] = made.Id;
            JObject answer = Ok(req);
            answer["takeUnit"] = Entities.Unit(made);
            return Reply.Json(answer);
        }

        /// <summary>
        /// URL_UNIT_SELL {hasUnitId: id or [ids], entities}: the units, none of them in the team, are sold
        /// for Unit.GetSellPrice gold each ("rewardGold"); at least one unit stays.
        /// </summary>
        Reply UnitSell(Request req)
        {
            Account a = req.User;
            if (a == null) return NotLoggedIn();
            JToken ids = req.Body["hasUnitId"];
            List<OwnedUnit> sold = new List<OwnedUnit>();
            foreach (JToken id in ids is JArray ? (IEnumerable<JToken>)ids : ids == null ? new JToken[0] : new[] { ids })
            {
                OwnedUnit unit = a.FindUnit((int)id);
                if (unit == null) return Reply.Json(Error(404, "no such unit"));
                if (a.Slots.Contains(unit.Id)) return Reply.Json(Error(400, "the unit is in the team"));
                if (!sold.Contains(unit)) sold.Add(unit);
            }
            if (sold.Count == 0) return Reply.Json(Error(400, "no unit to sell"));
            if (a.Units.Count - sold.Count < 1) return Reply.Json(Error(400, "at least one unit stays"));

            int gold = 0;
            foreach (OwnedUnit unit in sold)
            {
                gold += SellPrice((int)Tables.Row("units", unit.UnitId)["grade"], unit.Level);
                RemoveUnit(a, unit);
            }
            a.Gold += gold;
            foreach (string period in Account.RecordPeriods) a.Record[period]["obtainGold"] += gold;
            JObject answer = Ok(req);
            answer["rewardGold"] = gold;
            return Reply.Json(answer);
        }

        // Unit.GetMaxLevel: support units stay at 1; others 10 a grade and 5 a reinforcement.
        static int MaxLevel(JObject row, int reinforcement)
        {
            string type = (string)row["type"];
            return type == "SupportL" || type == "SupportM" ? 1 : 10 * (int)row["grade"] + 5 * reinforcement;
        }

        static bool MaxedOut(JObject row, OwnedUnit unit)
        {
            return unit.Reinforcement >= 4 && unit.Level == MaxLevel(row, unit.Reinforcement);
        }

        // Unit.GetMixExp: the exp a material of that row gives a unit of grade baseGrade.
        static int MixExp(JObject row, int exp, int baseGrade)
        {
            int grade = (int)row["grade"];
            int[] table = (string)row["type"] == "SupportL" ? new[] { 6000, 12000, 30000, 70000, 100000, 250000 } : new[] { 1000, 2000, 6000, 15000, 30000, 60000 };
            return (grade >= 1 && grade <= 6 ? table[grade - 1] : 0) + (int)Math.Floor(exp * (0.9f - (0.1f * Math.Max(0, baseGrade - grade))));
        }

        // Unit.GetSellPrice.
        static int SellPrice(int grade, int level)
        {
            float basePrice = grade >= 1 && grade <= 6 ? new float[] { 100, 150, 200, 300, 400, 500 }[grade - 1] : 100;
            float addPrice = grade == 6 ? 1.2f : grade >= 1 && grade <= 5 ? 1.1f : 1f;
            return (int)Math.Floor(basePrice + addPrice * basePrice * (level - 1));
        }

        static void RemoveUnit(Account a, OwnedUnit unit)
        {
            a.Units.Remove(unit);
            a.Slots = a.Slots.Select(x => x == unit.Id ? 0 : x).ToArray();
        }
    }
}
