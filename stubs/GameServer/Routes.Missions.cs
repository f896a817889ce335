// Stands in for the game's server: the routes of missions and achievements (star rewards are the Star
// achievement's grades), the daily attendance check-in, the rewards they give, the events' notice pictures and the notice board.
using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The attendance reward of each day of the week, as the attendance popup's days show them.</summary>
        public static readonly string[] AttendanceTakeTypes = { "gold", "gold", "stone", "gold", "friendPoint", "gold", "stone" };
        public static readonly int[] AttendanceTakeValues = { 100, 200, 5, 300, 50, 500, 10 };

        partial void AddMissionsRoutes()
        {
            Route("/user/mission", MissionAccept);
            Route("/user/achievement", AchievementAccept);
            Route("/notice/event", NoticeImage);
            Route("/notice/listForApp", NoticeBoard);
        }

        /// <summary>
        /// The notice board (GET ?lang=), as MainNoticePopup's web view loads it: a plain HTML page listing the running
        /// events, one a line (the session's user's, or every user's when the view brings no session).
        /// </summary>
        Reply NoticeBoard(Request req)
        {
            DateTime now = DateTime.UtcNow;
            StringBuilder page = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Notices</title></head><body>\n<h1>Notices</h1>\n<ul>\n");
            foreach (EventState e in (req.User != null ? new[] { req.User } : accounts.Values.ToArray()).SelectMany(a => a.Events)
                .Where(e => e.Start <= now && now < e.End).GroupBy(e => e.Id).Select(g => g.First()).OrderBy(e => e.Id))
            {
                page.Append("<li>" + WebUtility.HtmlEncode(e.Type + " " + e.Value + " (" + e.Datas + "), " + e.Start.ToString("yyyy-MM-dd HH:mm") + " to " + e.End.ToString("yyyy-MM-dd HH:mm") + " UTC") + "</li>\n");
            }
            page.Append("</ul>\n</body></html>\n");
            return new Reply { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(page.ToString()) };
        }

        /// <summary>An event's notice picture (GET ?id=N), as the notice popup loads it: a blank 1x1 PNG.</summary>
        Reply NoticeImage(Request req)
        {
            return new Reply { ContentType = "image/png", Body = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==") };
        }

        /// <summary>
        /// URL_MISSION_ACCEPT {missionId, entities}: gives a cleared mission's reward and takes the mission
        /// off the list. 404 for an unknown mission, 400 while it is not cleared.
        /// </summary>
        Reply MissionAccept(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            int id = req.Body["missionId"] != null ? (int)req.Body["missionId"] : -1;
            MissionState m = a.Missions.FirstOrDefault(x => x.Id == id);
            if (m == null) return Reply.Json(Error(404, "no such mission"));
            if (MissionProgress(a, m) < m.Target) return Reply.Json(Error(400, "the mission is not cleared"));
            GiveMissionsReward(a, m.TakeType, m.TakeValue);
            a.Missions.Remove(m);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_ACHIEVEMENT_ACCEPT {type, grade, entities}: gives the reward of the achievement's grade once
        /// its goal is reached, and moves it to the next grade. 404 for an unknown type, 409 for a grade
        /// other than the stored one (taken already), 400 while the goal is not reached.
        /// </summary>
        Reply AchievementAccept(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account a = req.User;
            string type = (string)req.Body["type"];
            AchievementState s = a.Achievements.FirstOrDefault(x => x.Type == type);
            JObject row = Tables.Rows("achievements").FirstOrDefault(x => (string)x["type"] == type);
            if (s == null || row == null) return Reply.Json(Error(404, "no such achievement"));
            int[] goals = ((string)row["goal"]).Split('/').Select(int.Parse).ToArray();
            if (req.Body["grade"] == null || (int)req.Body["grade"] != s.Grade || s.Grade >= goals.Length) return Reply.Json(Error(409, "the reward was taken"));
            s.CurrentValue = AchievementProgress(a, type);
            if (s.CurrentValue < goals[s.Grade]) return Reply.Json(Error(400, "the goal is not reached"));
            GiveMissionsReward(a, ((string)row["rewardType"]).Split('/')[s.Grade], int.Parse(((string)row["rewardVal"]).Split('/')[s.Grade]));
            s.Grade++;
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// The attendance entity: the day's first asking checks the day in, counts it and gives its reward,
        /// and answers the days attended; any later asking that day answers -1 (nothing new to show).
        /// </summary>
        public static int AttendanceCheckIn(Account a)
        {
            if (a.AttendanceDay == DateTime.Now.Date) return -1;
            a.AttendanceDay = DateTime.Now.Date;
            a.Attendance = Math.Max(a.Attendance, 0) + 1;
            int day = (a.Attendance - 1) % 7;
            GiveMissionsReward(a, AttendanceTakeTypes[day], AttendanceTakeValues[day]);
            return a.Attendance;
        }

        // A mission's progress as the client reads it: term 0 counts the total record, any other term today's.
        static int MissionProgress(Account a, MissionState m)
        {
            if (m.Type == "efcRoundClear") return a.MaximumClearRound;
            string counter = m.Type == "reinfoceCount" ? "reinforceCount" : m.Type;
            int value;
            return a.Record[m.Term == 0 ? "total" : "today"].TryGetValue(counter, out value) ? value : 0;
        }

        /// <summary>An achievement type's progress, as User.CheckAchievementClear counts it (Star: the stages' stars).</summary>
        public static int AchievementProgress(Account a, string type)
        {
            Func<string, int> total = counter => a.Record["total"][counter];
            switch (type)
            {
                case "UnitMix": return total("reinforceCount");
                case "StageClear": return a.ClearStageId;
                case "StageWin": return total("winCount");
                case "StageLose": return total("loseCount");
                case "UserLV": return a.Level;
                case "GainGold": return total("obtainGold");
                case "BuyItem": return total("buyItemCount");
                case "TowerCaptuer": return total("captureCount");
                case "UnitRecu": return total("drawCount");
                case "Collect": return a.UnitCollects.Count;
                case "Star": return a.StageScores.Sum();
                default: return 0;
            }
        }

        // Gives a reward (TakeType names); gold also counts as obtained gold in the record.
        static void GiveMissionsReward(Account a, string takeType, int value)
        {
            switch (takeType)
            {
                case "gold":
                    a.Gold += value;
                    foreach (string period in Account.RecordPeriods) a.Record[period]["obtainGold"] += value;
                    break;
                case "stone": a.Stone += value; break;
                case "star": a.Star += value; break;
                case "friendPoint": a.FriendPoint += value; break;
                case "unit": a.AddUnit(value); break;
                case "item":
                    int held;
                    a.Items.TryGetValue(value, out held);
                    a.Items[value] = held + 1;
                    break;
            }
        }
    }
}
