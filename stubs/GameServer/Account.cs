// Stands in for the game's server: one stored user (kept in memory) and the state a new user starts with.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>A unit the user owns (hasUnits) or a summon (hasSummons).</summary>
    public class OwnedUnit
    {
        public int Id;
        public int UnitId;
        public int Level = 1;
        public int Reinforcement;
        public int Exp;
    }

    public class AchievementState
    {
        public int Id;
        public string Type;
        public int Grade;
        public int CurrentValue;
    }

    public class MissionState
    {
        public int Id;
        public string Type;
        public int Term;
        public int Target;
        public string TakeType;
        public int TakeValue;
        public bool AcceptReward;
    }

    /// <summary>A running event (EventData): its type, value and datas (unit or product ids, comma-separated) and its times.</summary>
    public class EventState
    {
        public int Id;
        public string Type;
        public int Value;
        public string Datas = "0";
        public DateTime Start;
        public DateTime End;
    }

    public class MessageState
    {
        public int Id;
        public string Text;
        public string TextEng;
        public int SenderId = -1;
        public string TakeType;
        public int TakeId = -1;
        public int TakeNumber;
    }

    /// <summary>
    /// A stored user, keyed as register and login send it: "userType/username", or "userType/deviceId"
    /// when the username is empty (a guest).
    /// </summary>
    public class Account
    {
        /// <summary>The record counters (User.Record's RecordData keys), each kept for total, weekly and today.</summary>
        public static readonly string[] RecordKeys = { "playCount", "winCount", "loseCount", "efcPlayCount", "efcWinCount", "efcLoseCount", "captureCount", "reinforceCount", "buyItemCount", "obtainGold", "drawCount" };
        public static readonly string[] RecordPeriods = { "total", "weekly", "today" };
        /// <summary>TacticsObjectData.TacticsType's names, the keys of userTactic.</summary>
        public static readonly string[] TacticNames = { "energyCharge", "maxEnergy", "hitPoint", "attack", "leadership", "gatherGold", "gatherExp" };
        /// <summary>The level a new user starts at (the server's --level option).</summary>
        public static int StartLevel = 1;
        /// <summary>New users start with two running events (their notices) and a first day to attend (--notices).</summary>
        public static bool StartWithNotices;

        public int Id;
        public string Key;
        public string UserType;
        public string Username;
        public string DeviceId;
        public string Password;
        public string OsType;
        public string Lang;
        public string DeviceToken;
        public string ProfileUrl = string.Empty;
        public string FullName = string.Empty;
        public int Level = StartLevel;
        public int Exp;
        public bool Push = true;
        public int ProfileUnitId = -1;
        /// <summary>Days attended (-1 before the first), and the day of the last check-in.</summary>
        public int Attendance = -1;
        public DateTime AttendanceDay;
        public int NoticeCount;

        public int Star = 5;
        public int Gold = 1000;
        public int Stone = 30;
        public int FriendPoint = 200;
        /// <summary>Minutes for one star to refill.</summary>
        public int ChargeTime = 15;
        /// <summary>When the last star came (UTC); while the stars are full, the last time they were looked at.</summary>
        public DateTime StarChargedAt = DateTime.UtcNow;
        /// <summary>The last register or login (UTC), sent as lastUpdated.</summary>
        public DateTime LastLogin = DateTime.UtcNow;

        public int NextUnitId = 1;
        public List<OwnedUnit> Units = new List<OwnedUnit>();
        public List<OwnedUnit> Summons = new List<OwnedUnit>();
        /// <summary>Item id -> count held.</summary>
        public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
        /// <summary>The six unit slots by orderNumber: the owned unit's Id, 0 when empty.</summary>
        public int[] Slots = new int[6];
        /// <summary>How many of the slots are open.</summary>
        public int SlotNumber = 5;

        public int ClearStageId;
        public List<int> GmSuccessStageIds = new List<int>();
        public List<int> StageScores = new List<int>();
        /// <summary>The stage started and not yet ended (0 for none); the last won stage and the unit its reward gave.</summary>
        public int PlayingStageId;
        public int LastRewardStageId;
        public int LastRewardUnitId;
        public Dictionary<string, int> Tactics = new Dictionary<string, int>();
        /// <summary>Period ("total", "weekly", "today") -> counter -> value.</summary>
        public Dictionary<string, Dictionary<string, int>> Record = new Dictionary<string, Dictionary<string, int>>();
        public List<int> UnitCollects = new List<int>();
        public List<int> UserCollects = new List<int>();
        public List<AchievementState> Achievements = new List<AchievementState>();
        public List<MissionState> Missions = new List<MissionState>();
        public List<MessageState> Messages = new List<MessageState>();
        public List<EventState> Events = new List<EventState>();
        public List<int> Friends = new List<int>();
        public List<int> FriendRequests = new List<int>();
        /// <summary>Friend id -> when friendship points were last sent to that friend (UTC).</summary>
        public Dictionary<int, System.DateTime> FriendShipSent = new Dictionary<int, System.DateTime>();

        public int MaximumClearRound = -1;
        public long MaximumClearTime;
        public int ClearRound = -1;
        public long ClearTime;
        /// <summary>The challenge (EFC) round started and not yet ended, -1 when none; how often the rounds were reset.</summary>
        public int EfcRound = -1;
        public int EfcResetCount;
        /// <summary>The coupon numbers this user has used.</summary>
        public List<string> UsedCoupons = new List<string>();
        /// <summary>The store product offered (CRM) to this user, -1 none; whether it has bought from the store.</summary>
        public int CrmProductId = -1;
        public bool StoreBuyer;

        public static string MakeKey(string userType, string username, string deviceId)
        {
            return (userType ?? string.Empty) + "/" + (string.IsNullOrEmpty(username) ? deviceId ?? string.Empty : username);
        }

        /// <summary>A new user: a few units in the slots and a spare one, a summon, some items, the tables' achievements, three missions, two events and a welcome gift.</summary>
        public static Account Create(int id, string key, Tables tables)
        {
            Account a = new Account();
            a.Id = id;
            a.Key = key;
            foreach (string name in TacticNames) a.Tactics[name] = 1;
            foreach (string period in RecordPeriods)
            {
                Dictionary<string, int> counters = new Dictionary<string, int>();
                foreach (string counter in RecordKeys) counters[counter] = 0;
                a.Record[period] = counters;
            }

            int order = 0;
            foreach (int unitId in new int[] { 23, 24, 41 })
            {
                if (tables.Row("units", unitId) == null) continue;
                OwnedUnit unit = a.AddUnit(unitId);
                a.Slots[order++] = unit.Id;
                if (a.ProfileUnitId == -1) a.ProfileUnitId = unitId;
            }
            // A spare recruit outside the team, to level a unit up with or to sell.
            if (tables.Row("units", 23) != null) a.AddUnit(23);
            if (tables.Row("units", 4001) != null) a.Summons.Add(new OwnedUnit { Id = a.NextUnitId++, UnitId = 4001 });

            foreach (JObject item in tables.Rows("items")) a.Items[(int)item["id"]] = 0;
            a.Items[1] = 1;
            a.Items[2] = 2;

            foreach (JObject row in tables.Rows("achievements"))
            {
                a.Achievements.Add(new AchievementState { Id = (int)row["id"], Type = (string)row["type"] });
            }
            a.Missions.Add(new MissionState { Id = 1, Type = "playCount", Term = 1, Target = 3, TakeType = "gold", TakeValue = 300 });
            a.Missions.Add(new MissionState { Id = 2, Type = "winCount", Term = 0, Target = 5, TakeType = "stone", TakeValue = 5 });
            // Cleared by the first day's attendance reward.
            a.Missions.Add(new MissionState { Id = 3, Type = "obtainGold", Term = 1, Target = 100, TakeType = "stone", TakeValue = 3 });
            if (StartWithNotices)
            {
                // Two running events, each with its notice; the bonus stage names the unit it features.
                a.Events.Add(new EventState { Id = 1, Type = "goldBonus", Value = 2, Start = DateTime.UtcNow.AddDays(-1), End = DateTime.UtcNow.AddDays(7) });
                a.Events.Add(new EventState { Id = 2, Type = "bonusStage", Value = 1, Datas = "46", Start = DateTime.UtcNow.AddDays(-1), End = DateTime.UtcNow.AddDays(7) });
                a.NoticeCount = a.Events.Count;
            }
            else
            {
                // The day of registering is attended already: the attendance popup starts the next day.
                a.AttendanceDay = DateTime.Now.Date;
                a.Attendance = 0;
            }
            a.Messages.Add(new MessageState { Id = 1, Text = "Welcome, commander! A gift to start with.", TextEng = "Welcome, commander! A gift to start with.", TakeType = "stone", TakeNumber = 10 });
            return a;
        }

        /// <summary>The stars refill up to: the client's Wealth stops its countdown at 5.</summary>
        public const int MaxStar = 5;

        /// <summary>Adds a star for each ChargeTime minutes since the last one came, up to MaxStar; full stars restart the clock.</summary>
        public void ChargeStars(DateTime now)
        {
            if (Star >= MaxStar)
            {
                StarChargedAt = now;
                return;
            }
            int charged = (int)((now - StarChargedAt).TotalMinutes / ChargeTime);
            Star = Math.Min(MaxStar, Star + charged);
            StarChargedAt = Star >= MaxStar ? now : StarChargedAt.AddMinutes(charged * ChargeTime);
        }

        /// <summary>Milliseconds to the next star (a whole charge time while the stars are full).</summary>
        public long StarRemainTime(DateTime now)
        {
            return Star >= MaxStar ? ChargeTime * 60000L : (long)(StarChargedAt.AddMinutes(ChargeTime) - now).TotalMilliseconds;
        }

        /// <summary>Adds an owned unit (and marks it collected).</summary>
        public OwnedUnit AddUnit(int unitId)
        {
            OwnedUnit unit = new OwnedUnit { Id = NextUnitId++, UnitId = unitId };
            Units.Add(unit);
            if (!UnitCollects.Contains(unitId)) UnitCollects.Add(unitId);
            return unit;
        }

        public OwnedUnit FindUnit(int id)
        {
            foreach (OwnedUnit unit in Units)
            {
                if (unit.Id == id) return unit;
            }
            return null;
        }
    }
}
