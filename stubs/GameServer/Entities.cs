// Stands in for the game's server: the entities an answer carries. A request's "entities" list holds
// entries built as Util.CreateEntityReq does: {"name", "id"?, "query"?, "fields"?}; each field is a name
// ("*" for the entity's plain fields, or a sub-entity such as "wealth") or such an entry again.
// The answer holds each asked entity under its name: the user's sub-entities inside the "user" object,
// plural names (hasUnits, messages, friends, ...) as lists, singular ones (wealth, unitSlot, ...) as objects.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Entities
    {
        readonly Server server;

        public Entities(Server server)
        {
            this.server = server;
        }

        /// <summary>Adds to answer every entity that the request's "entities" list names, for the user me.</summary>
        public void AddTo(JObject answer, Account me, JToken entities)
        {
            JArray list = entities as JArray;
            if (list == null) return;
            foreach (JToken entry in list)
            {
                JObject req = entry as JObject;
                string name = req != null ? (string)req["name"] : (string)entry;
                if (string.IsNullOrEmpty(name)) continue;
                JToken value = TopEntity(me, name, req);
                if (value != null) answer[name] = value;
            }
        }

        JToken TopEntity(Account me, string name, JObject req)
        {
            JArray fields = req != null ? req["fields"] as JArray : null;
            int id = req != null && req["id"] != null ? (int)req["id"] : -1;
            switch (name)
            {
                case "user":
                    return User(me, fields);
                case "friend":
                case "userInfo":
                    Account other = server.FindAccount(id);
                    return other == null ? null : name == "friend" ? Friend(me, other, fields) : User(other, fields);
                case "efc":
                    return Efc(me);
                case "ranking":
                    return Ranking();
                case "rewards":
                    return Rewards();
                default:
                    return Field(me, name, fields);
            }
        }

        /// <summary>A user (or friend) object with the asked fields; no list means "*".</summary>
        public JObject User(Account a, JArray fields)
        {
            JObject o = new JObject();
            IEnumerable<JToken> asked = fields != null ? fields : (IEnumerable<JToken>)new JToken[] { "*" };
            foreach (JToken f in asked)
            {
                JObject sub = f as JObject;
                string name = sub != null ? (string)sub["name"] : (string)f;
                if (string.IsNullOrEmpty(name)) continue;
                if (name == "*")
                {
                    foreach (KeyValuePair<string, JToken> pair in Plain(a)) o[pair.Key] = pair.Value;
                    continue;
                }
                JToken value = Field(a, name, sub != null ? sub["fields"] as JArray : null);
                if (value != null) o[name] = value;
            }
            // The attendance check-in may give a reward: the wealth is the one after it.
            if (o["wealth"] != null) o["wealth"] = Wealth(a);
            return o;
        }

        // The user's plain fields, those "*" gives.
        static JObject Plain(Account a)
        {
            return new JObject
            {
                ["id"] = a.Id,
                ["username"] = a.Username ?? string.Empty,
                ["fullName"] = a.FullName,
                ["level"] = a.Level,
                ["exp"] = a.Exp,
                ["userType"] = a.UserType,
                ["deviceId"] = a.DeviceId ?? string.Empty,
                ["profileUnitId"] = a.ProfileUnitId,
                ["profileURL"] = a.ProfileUrl ?? string.Empty,
                ["push"] = a.Push,
                ["maximumClearRound"] = a.MaximumClearRound,
                ["maximumClearTime"] = a.MaximumClearTime,
                ["clearRound"] = a.ClearRound,
                ["clearTime"] = a.ClearTime,
                ["lastUpdated"] = a.LastLogin.ToString("yyyyMMddHHmmss"),
            };
        }

        /// <summary>One named field or sub-entity of a user; null for a name it doesn't know.</summary>
        public JToken Field(Account a, string name, JArray fields)
        {
            switch (name)
            {
                case "wealth": return Wealth(a);
                case "unitSlot": return UnitSlot(a);
                case "hasUnits": return new JArray(a.Units.Select(Unit).ToArray());
                case "hasSummons": return new JArray(a.Summons.Select(Unit).ToArray());
                case "hasItems": return new JArray(a.Items.Select(p => Item(p.Key, p.Value)).ToArray());
                case "userStage": return Stage(a);
                case "userTactic": return Tactic(a);
                case "userRecord": return Record(a, fields);
                case "userAchievements": return new JArray(a.Achievements.Select(s => { s.CurrentValue = Server.AchievementProgress(a, s.Type); return Achievement(s); }).ToArray());
                case "hasMissions": return new JArray(a.Missions.Select(Mission).ToArray());
                case "messages": return new JArray(a.Messages.Select(Message).ToArray());
                case "events": return new JArray(a.Events.Select(Event).ToArray());
                case "crm": return new JObject { ["productId"] = a.CrmProductId, ["imgUrl"] = server.BaseUrl + "/static/crm_offer", ["imgUrlEng"] = server.BaseUrl + "/static/crm_offer", ["purchaseStep"] = 0, ["showDelayTerm"] = 48 };
                case "friends": return new JArray(a.Friends.Select(f => Friend(a, server.FindAccount(f), fields)).ToArray());
                case "friendsRequests":
                case "friendRequests": return Requests(a, fields);
                case "unitCollects": return new JArray(a.UnitCollects.ToArray());
                case "userCollects": return new JArray(a.UserCollects.ToArray());
                case "attendance": return Server.AttendanceCheckIn(a);
                case "noticeCount": return a.NoticeCount;
                default:
                    JToken plain;
                    return Plain(a).TryGetValue(name, out plain) ? plain : null;
            }
        }

        // A friend of me, with "lastFriendShip" (yyyyMMddHHmmss, UTC) once me has sent friendship points.
        JObject Friend(Account me, Account friend, JArray fields)
        {
            JObject o = User(friend, fields);
            System.DateTime sent;
            if (me.FriendShipSent.TryGetValue(friend.Id, out sent)) o["lastFriendShip"] = sent.ToString("yyyyMMddHHmmss");
            return o;
        }

        // The users asking me to be friends, each with the "requestId" that URL_FRIEND_ACCEPT takes (the asking user's id).
        JArray Requests(Account me, JArray fields)
        {
            JArray list = new JArray();
            foreach (int id in me.FriendRequests)
            {
                JObject o = User(server.FindAccount(id), fields);
                o["requestId"] = id;
                list.Add(o);
            }
            return list;
        }

        public static JObject Wealth(Account a)
        {
            return new JObject
            {
                ["star"] = a.Star,
                ["gold"] = a.Gold,
                ["stone"] = a.Stone,
                ["friendPoint"] = a.FriendPoint,
                ["chargeTime"] = a.ChargeTime,
                ["remainTimeStar"] = a.StarRemainTime(System.DateTime.UtcNow),
            };
        }

        public static JObject Unit(OwnedUnit u)
        {
            return new JObject
            {
                ["id"] = u.Id,
                ["unitId"] = u.UnitId,
                ["level"] = u.Level,
                ["reinforcement"] = u.Reinforcement,
                ["exp"] = u.Exp,
            };
        }

        public static JObject Item(int itemId, int count)
        {
            return new JObject { ["id"] = itemId, ["itemId"] = itemId, ["hasCount"] = count };
        }

        /// <summary>{"id","slotNumber","slots":[{"orderNumber","hasUnit":{unit}}]}, one entry a filled slot.</summary>
        public static JObject UnitSlot(Account a)
        {
            JArray slots = new JArray();
            for (int i = 0; i < a.Slots.Length; i++)
            {
                OwnedUnit unit = a.Slots[i] == 0 ? null : a.FindUnit(a.Slots[i]);
                if (unit != null) slots.Add(new JObject { ["orderNumber"] = i, ["hasUnit"] = Unit(unit) });
            }
            return new JObject { ["id"] = a.Id, ["slotNumber"] = a.SlotNumber, ["slots"] = slots };
        }

        public static JObject Stage(Account a)
        {
            return new JObject
            {
                ["clearStageId"] = a.ClearStageId,
                ["gmSuccessStageIds"] = new JArray(a.GmSuccessStageIds.ToArray()),
                ["stageScores"] = new JArray(a.StageScores.ToArray()),
            };
        }

        public static JObject Tactic(Account a)
        {
            JObject o = new JObject();
            foreach (string name in Account.TacticNames) o[name] = a.Tactics[name];
            return o;
        }

        /// <summary>{"total":{...},"weekly":{...},"today":{...}}, each with the asked counters ("*" or none: all).</summary>
        public static JObject Record(Account a, JArray fields)
        {
            List<string> names = fields == null ? null : fields.Where(f => f.Type == JTokenType.String).Select(f => (string)f).ToList();
            bool all = names == null || names.Count == 0 || names.Contains("*");
            JObject o = new JObject();
            foreach (string period in Account.RecordPeriods)
            {
                JObject counters = new JObject();
                foreach (KeyValuePair<string, int> pair in a.Record[period])
                {
                    if (all || names.Contains(pair.Key)) counters[pair.Key] = pair.Value;
                }
                o[period] = counters;
            }
            return o;
        }

        public static JObject Achievement(AchievementState s)
        {
            return new JObject { ["id"] = s.Id, ["type"] = s.Type, ["grade"] = s.Grade, ["currentValue"] = s.CurrentValue };
        }

        public static JObject Mission(MissionState m)
        {
            return new JObject
            {
                ["id"] = m.Id,
                ["type"] = m.Type,
                ["term"] = m.Term,
                ["target"] = m.Target,
                ["takeType"] = m.TakeType,
                ["takeValue"] = m.TakeValue,
                ["acceptReward"] = m.AcceptReward,
            };
        }

        public static JObject Event(EventState e)
        {
            return new JObject
            {
                ["id"] = e.Id,
                ["type"] = e.Type,
                ["value"] = e.Value,
                ["datas"] = e.Datas,
                ["startTime"] = e.Start.ToString("yyyyMMddHHmmss"),
                ["endTime"] = e.End.ToString("yyyyMMddHHmmss"),
            };
        }

        public static JObject Message(MessageState m)
        {
            return new JObject
            {
                ["id"] = m.Id,
                ["text"] = m.Text,
                ["textEng"] = m.TextEng,
                ["senderId"] = m.SenderId,
                ["takeType"] = m.TakeType,
                ["takeId"] = m.TakeId,
                ["takeNumber"] = m.TakeNumber,
            };
        }

        // The challenge (EFC) season: its start and end (UTC), the users who played it (those with a round, as the
        // ranking lists them) and how often this user reset the rounds.
        JObject Efc(Account me)
        {
            return new JObject
            {
                ["population"] = server.AllAccounts().Count(x => x.MaximumClearRound >= 0),
                ["resetCount"] = me.EfcResetCount,
                ["startTime"] = server.SeasonStart.ToString("yyyyMMddHHmmss"),
                ["endTime"] = server.SeasonEnd.ToString("yyyyMMddHHmmss"),
            };
        }

        // Every user with a challenge round, best first.
        JArray Ranking()
        {
            JArray list = new JArray();
            int rank = 1;
            foreach (Account a in server.AllAccounts().Where(x => x.MaximumClearRound >= 0)
                .OrderByDescending(x => x.MaximumClearRound).ThenBy(x => x.MaximumClearTime))
            {
                JObject o = Plain(a);
                o["rank"] = rank++;
                list.Add(o);
            }
            return list;
        }

        static JArray Rewards()
        {
            return new JArray
            {
                new JObject { ["startRank"] = 1, ["endRank"] = 1, ["takeType"] = "stone", ["takeValue"] = 50 },
                new JObject { ["startRank"] = 2, ["endRank"] = 10, ["takeType"] = "stone", ["takeValue"] = 20 },
                new JObject { ["startRank"] = 11, ["endRank"] = 100, ["takeType"] = "gold", ["takeValue"] = 500 },
            };
        }
    }
}
