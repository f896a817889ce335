// Stands in for the game's server: what a new user's stored account begins with, read from a JSON file at
// the server's start (`--start FILE`, e.g. start/veteran.json; a test sets Server.StartState). Each key left
// out keeps the built-in start (Account.Create):
// {"clearStageId":25, "stageScores":[3,...], "units":[{"unitId":23,"level":30,"reinforcement":4,"slot":0},...]
//  (they replace the built-in units; "slot" is the team slot's orderNumber, none outside the team),
//  "level":20, "exp":82200, "wealth":{"star","gold","stone","friendPoint","chargeTime"},
//  "record":{"total":{"playCount":40,...},"weekly":{...},"today":{...}}, "maximumClearRound":5, "maximumClearTime":3725000,
//  "missions":[{"id":4,"type":"playCount","term":1,"target":3,"takeType":"unit","takeValue":3}] (they replace the built-in missions),
//  "events":[{"id":1,"type":"goldBonus","value":2,"datas":"","start":"2026-12-01T00:00:00Z","end":"2027-01-01T00:00:00Z"}]}
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GameServer
{
    public class StartState
    {
        public class StartUnit
        {
            public int UnitId;
            public int Level = 1;
            public int Reinforcement;
            public int Slot = -1;
        }

        public class StartWealth
        {
            public int? Star;
            public int? Gold;
            public int? Stone;
            public int? FriendPoint;
            public int? ChargeTime;
        }

        public int? ClearStageId;
        public List<int> StageScores;
        public List<StartUnit> Units;
        public int? Level;
        public int? Exp;
        public StartWealth Wealth;
        public Dictionary<string, Dictionary<string, int>> Record;
        public int? MaximumClearRound;
        public long? MaximumClearTime;
        public List<MissionState> Missions;
        public List<EventState> Events;

        /// <summary>start/veteran.json beside the program: a user past stage 25 with a maxed pair, a Medic in the team, level 20 and wealth.</summary>
        public static string Veteran { get { return Path.Combine(AppContext.BaseDirectory, "start", "veteran.json"); } }

        public static StartState Load(string path)
        {
            return JsonConvert.DeserializeObject<StartState>(File.ReadAllText(path));
        }

        /// <summary>Gives a just created account what this start state names.</summary>
        public void ApplyTo(Account a, Tables tables)
        {
            if (ClearStageId.HasValue) a.ClearStageId = ClearStageId.Value;
            if (StageScores != null) a.StageScores = new List<int>(StageScores);
            if (Units != null)
            {
                a.Units.Clear();
                a.Slots = new int[a.Slots.Length];
                a.ProfileUnitId = -1;
                foreach (StartUnit u in Units)
                {
                    if (tables.Row("units", u.UnitId) == null) throw new InvalidDataException("start state: no unit " + u.UnitId);
                    OwnedUnit unit = a.AddUnit(u.UnitId);
                    unit.Level = u.Level;
                    unit.Reinforcement = u.Reinforcement;
                    if (u.Slot >= 0 && u.Slot < a.Slots.Length) a.Slots[u.Slot] = unit.Id;
                    if (a.ProfileUnitId == -1) a.ProfileUnitId = u.UnitId;
                }
            }
            if (Level.HasValue) a.Level = Level.Value;
            if (Exp.HasValue) a.Exp = Exp.Value;
            if (Wealth != null)
            {
                a.Star = Wealth.Star ?? a.Star;
                a.Gold = Wealth.Gold ?? a.Gold;
                a.Stone = Wealth.Stone ?? a.Stone;
                a.FriendPoint = Wealth.FriendPoint ?? a.FriendPoint;
                a.ChargeTime = Wealth.ChargeTime ?? a.ChargeTime;
            }
            if (Record != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, int>> period in Record)
                {
                    foreach (KeyValuePair<string, int> counter in period.Value) a.Record[period.Key][counter.Key] = counter.Value;
                }
            }
            if (MaximumClearRound.HasValue) a.MaximumClearRound = MaximumClearRound.Value;
            if (MaximumClearTime.HasValue) a.MaximumClearTime = MaximumClearTime.Value;
            if (Missions != null) a.Missions = new List<MissionState>(Missions);
            if (Events != null) a.Events.AddRange(Events);
        }
    }
}
