/*
 * Holds static state for an EFC event: its population, reset count, time window, reward tiers and
 * a ranking keyed by user id. UpdateEFCData applies whichever of the efc, rewards and ranking
 * sections a server reply contains, and marks the data inited when the efc section arrives.
 * Rankings reuse the local user object and the user records held by OtherUserManager, and drop
 * users missing from the latest list. EFCReset only sends the reset request and passes the raw
 * reply to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class EFC
{
    /// <summary>
    /// One reward tier covering ranks startRank to endRank; a missing bound reads as -1 and a
    /// missing takeType falls back to stone.
    /// </summary>
    public class Reward
    {
        public int startRank;
        public int endRank;
        public TakeType takeType;
        public int takeValue;

        public Reward (JSONObject data = null)
        {
            if (data != null)
                Init(data);
        }

        public void Init(JSONObject data)
        {
            startRank = data.GetInt("startRank", -1);
            endRank = data.GetInt("endRank", -1);
            takeType = Util.Parse<TakeType>(data.GetString("takeType", "stone"));
            takeValue = data.GetInt("takeValue", 0);
        }
    }

    public static bool isInited { get; private set; }
    public static int population;
    public static int resetCount;
    public static DateTime startTime;
    public static DateTime endTime;
    public static List<Reward> rewards;
    public static Dictionary<int, User.FriendInfo> ranking;


    /// <summary>
    /// True while the current Timef.time lies before startTime or after endTime, that is, outside
    /// the event window.
    /// </summary>
    public static bool isCalc
    {
        get { return startTime > Timef.time || endTime < Timef.time; }
    }

    public static void UpdateRewards(List<JSONObject> rewardDatas)
    {
        if (rewards == null)
        {
            rewards = new List<Reward>();
        }

        // The list object is reused and refilled, so any reference to it taken earlier sees the
        // new tiers.
        rewards.Clear();
        foreach (var rewardData in rewardDatas)
        {
            rewards.Add(new Reward(rewardData));
        }
    }

    public static void UpdateRankings(List<JSONObject> rankingDatas)
    {
        if (ranking == null)
        {
            ranking = new Dictionary<int, User.FriendInfo>();
        }

        //gone delete
        List<int> staleUserIds = new List<int>(ranking.Keys);

        foreach (var rankingData in rankingDatas)
        {
            if (rankingData.Get("id") == null)
                continue;

            int otherId = rankingData.GetInt("id");
            if (staleUserIds.Contains(otherId))
            {
                staleUserIds.Remove(otherId);
            }

            // With no local user nothing is added or refreshed, though the ids in the data still
            // count as present.
            if (User.myInfo != null)
            {
                if (User.myInfo.id == otherId)
                {
                    // The local user is updated in place and stored by reference, so the ranking
                    // entry and User.myInfo are the same object.
                    User.myInfo.Update(rankingData);
                    if (!ranking.ContainsKey(otherId))
                    {
                        ranking.Add(otherId, User.myInfo);
                    }
                    else if (ranking[otherId] != User.myInfo)
                    {
                        ranking[otherId] = User.myInfo;
                    }
                }
                else
                {
                    // The stored value is what OtherUserManager holds for the id after the update,
                    // not the returned object itself.
                    User.FriendInfo user = OtherUserManager.UpdateUserData(rankingData);
                    if (!ranking.ContainsKey(user.id))
                    {
                        ranking.Add(user.id, OtherUserManager.GetUserData(user.id));
                    }
                    else if (ranking[user.id] != user)
                    {
                        ranking[user.id] = OtherUserManager.GetUserData(user.id);
                    }
                }
            }
        }

        foreach (var userId in staleUserIds)
        {
            ranking.Remove(userId);
            // Removed users are also dropped from OtherUserManager.
            OtherUserManager.RemoveUserData(userId);
        }
    }

    public static void UpdateEFCData(JSONObject data)
    {
        if (data.Get("efc") != null)
        {
            JSONObject efcData = data.GetJSONObject("efc");
            population = efcData.GetInt("population");
            resetCount = efcData.GetInt("resetCount");

            // Times use the yyyyMMddHHmmss form with the invariant culture; a missing start
            // defaults to now and a missing end to seven hours from now.
            startTime = System.DateTime.ParseExact(efcData.GetString("startTime", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            endTime = System.DateTime.ParseExact(efcData.GetString("endTime", Timef.time.AddHours(7).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            // Only the efc section sets isInited; a reply with rewards or ranking alone does not.
            isInited = true;
        }

        if (data.Get("rewards") != null)
        {
            UpdateRewards(data.GetJSONList("rewards"));
        }

        if (data.Get("ranking") != null)
        {
            UpdateRankings(data.GetJSONList("ranking"));
        }
    }

    public static void EFCReset(JSON.CallbackJSON callBack)
    {
        List<Dictionary<string, object>> datas = new List<Dictionary<string, object>>();
        // Asks for the user with all fields and wealth, plus the efc, ranking and rewards
        // entities.
        datas.Add(Util.CreateEntityReq("user", -1, new object[] { "*", "wealth" }));
        datas.Add(Util.CreateEntityReq("efc", -1, new object[] { "*" }));
        datas.Add(Util.CreateEntityReq("ranking", -1, new object[] { "*" }));
        datas.Add(Util.CreateEntityReq("rewards", -1, new object[] { "*" }));

        JSON.post(Config.URL_EFC_RESET,
                    new Dictionary<string, object>() 
                    { 
                        {"entities", datas }
                    },
                    (HttpManager.HttpStatus httpStatus, JSONObject data)
                    =>
                    {
                        // The reply is passed on for any HTTP status and is not applied here;
                        // feeding it to UpdateEFCData or handling a failure is left to the caller.
                        if (callBack != null)
                        {
                            callBack(httpStatus, data);
                        }
                    }
        );
    }

    public static void ResetInited()
    {
        isInited = false;
    }
}
