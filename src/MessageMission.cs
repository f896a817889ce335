/*
 * Models inbox messages and missions sent by the server, and wraps the HTTP calls that claim their
 * rewards. Message and Mission each fill their fields from a JSONObject in two ways: Init applies
 * defaults for missing keys, and Update changes only the keys that are present. Each static
 * request method posts to a Config URL, usually with an entity request built by
 * Util.CreateEntityReq that names the fields the reply should carry. The reply handler then shows
 * a warning popup with the server's error message on failure, or a connection error popup when the
 * HTTP status is not Ok. Whether the caller's callback runs depends on the method and the outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A message entity holding localized text, a sender id, a creation time and the reward type it
/// grants.
/// </summary>
public class Message : Entity
{
    /// <summary>
    /// Both text fields stay null for a Message built without data; Init sets them to empty strings
    /// when their keys are absent.
    /// </summary>
    private string text_default = null;
    private string text_en = null;
    /// <summary>
    /// Reads the language setting on every access, so the returned text follows a language change
    /// without re-parsing the message.
    /// </summary>
    public string text
    {
        get
        {
            if (PlayerPrefsManager.IsLangDefault())
            {
                return text_default;
            }
            else
            {
                return text_en;
            }
        }
    }
    public int senderId { get; set; }
    public System.DateTime dateCreated { get; set; }
    public TakeType rewardType;
    /// <summary>
    /// Passing null to the base constructor and calling Init only when data is given means a
    /// Message built without data keeps null text, zero ids and a default DateTime until Init or
    /// Update runs.
    /// </summary>
    public Message(JSONObject data = null) : base(null)
    {
        if(data != null)
        {
            Init(data);
        }
    }

    public override void Init(JSONObject data)
    {
        // Missing keys fall back to -1 for ids, empty strings for text and the reward type parsed
        // from "none".
        id = data.GetInt("id", -1);
        text_default = data.GetString("text", string.Empty);
        text_en = data.GetString("textEng", string.Empty);
        senderId = data.GetInt("senderId", -1);
        // When dateCreated is missing, the current Timef.time is formatted as yyyyMMddHHmmss and
        // parsed back, so the message counts as created now, truncated to the second; a present
        // value in any other format makes ParseExact throw.
        dateCreated = System.DateTime.ParseExact(data.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        rewardType = Util.Parse<TakeType>(data.GetString("takeType", "none"));
    }
    /// <summary>
    /// Unlike Init, fields whose key is absent keep their current values, so a partial payload
    /// merges into the existing message.
    /// </summary>
    public override void Update(JSONObject data)
    {
        if (data.Get("id") != null)
        {
            id = data.GetInt("id");
        }
        if (data.Get("text") != null)
        {
            text_default = data.GetString("text");
        }
        if (data.Get("textEng") != null)
        {
            text_en = data.GetString("textEng");
        }
        if (data.Get("senderId") != null)
        {
            senderId = data.GetInt("senderId", -1);
        }
        if (data.Get("dateCreated") != null)
        {
            dateCreated = System.DateTime.ParseExact(data.GetString("dateCreated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }
        if (data.Get("takeType") != null)
        {
            rewardType = Util.Parse<TakeType>(data.GetString("takeType"));
        }
    }
    /// <summary>
    /// Returns the milliseconds left in the seven days after dateCreated; dividing Ticks by 10000
    /// turns 100-nanosecond ticks into milliseconds. Example: a message created 2 days before
    /// Timef.time has 5 days left, 432,000,000 ms; the value goes negative once the seven days have
    /// passed.
    /// </summary>
    public long RemainMessageTime()
    {
        return (dateCreated.AddDays(7)).Ticks / 10000 - Timef.time.Ticks / 10000;
    }

    /// <summary>
    /// Claims one message's reward, asking the reply to include the user's id, messages, wealth and
    /// hasMissions. The callback is skipped when friendPointOver is set and on connection failure,
    /// but it receives the reply when the server reports failure.
    /// </summary>
    public static void AsseptMessage(int messageId, JSON.CallbackJSON callBack = null)
    {
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth", "hasMissions" }));

        JSON.post(Config.URL_MESSAGE_ACCEPT, new Dictionary<string, object> {
             { "messageId", messageId },
             {"entities", entities},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    TakeType reward = Util.Parse<TakeType>(data.GetString("takeType"));
                    int rewardId = data.GetInt("takeId");
                    int rewardNumber = data.GetInt("takeNumber");

                    // When this flag is set, a warning popup replaces the normal reward handling
                    // and the callback does not run.
                    bool friendPointOver = data.GetBoolean("friendPointOver");

                    if (!friendPointOver)
                    {
                        // Unit, item and gold rewards start a second entity request, and that
                        // request's result, not the accept reply, goes to the callback; star,
                        // stone and friendPoint pass the accept reply straight through. A TakeType
                        // with no case here calls back nothing.
                        switch (reward)
                        {
                            case TakeType.unit:
                                User.RequestEntity("user", -1, new object[] { "id", "hasUnits", "unitCollects" }, null, (HttpManager.HttpStatus httpStatus2, JSONObject entityReqResult) =>
                                {
                                    if (callBack != null)
                                    {
                                        callBack(httpStatus2, entityReqResult);
                                    }
                                });
                                break;
                            case TakeType.item:
                                User.RequestEntity("hasItems", -1, null, null, (HttpManager.HttpStatus httpStatus2, JSONObject entityReqResult) =>
                                {
                                    if (callBack != null)
                                    {
                                        callBack(httpStatus2, entityReqResult);
                                    }
                                });
                                break;
                            case TakeType.gold:
                                User.RequestEntity("userRecord", -1, new object[] { "obtainGold" }, null, (HttpManager.HttpStatus httpStatus2, JSONObject entityReqResult) =>
                                {
                                    if (callBack != null)
                                    {
                                        callBack(httpStatus2, entityReqResult);
                                    }
                                });
                                break;
                            case TakeType.star:
                            case TakeType.stone:
                            case TakeType.friendPoint:
                                if (callBack != null)
                                {
                                    callBack(httpStatus, data);
                                }
                                break;
                        }
                    }
                    else
                    {
                        InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"), true);
                    }
                }
                else
                {
                    // The error may arrive as a single object or as a list; only the first list
                    // entry's message is used, and an empty list leaves the popup text empty.
                    string str = string.Empty;
                    if (data.GetJSONObject("error") != null)
                    {
                        str = data.GetJSONObject("error").GetString("message");
                    }
                    else if (data.GetJSONList("error") != null)
                    {
                        List<JSONObject> lst = data.GetJSONList("error");
                        if (lst.Count > 0)
                        {
                            str = lst[0].GetString("message");
                        }
                    }
                    InfoPopup.ShowWarningPopup(str, true);
                    if (callBack != null)
                    {
                        callBack(httpStatus, data);
                    }
                }
            }
            else
            {
                ConnectErrorPopup.Show(string.Empty);
            }
        });
    }


    /// <summary>
    /// Claims all messages in one request whose entity list also covers items, units, unitCollects
    /// and userRecord, so no follow-up request per reward type is made. Unlike AsseptMessage, the
    /// callback runs on both success and server failure, and friendPointOver only adds a popup.
    /// </summary>
    public static void AsseptAllMessage(JSON.CallbackJSON callBack = null)
    {
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth", "hasItems", "hasUnits", "unitCollects", "userRecord", "hasMissions" }));

        JSON.post(Config.URL_MESSAGE_ACCEPT_ALL, new Dictionary<string, object> {
             {"entities", entities},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                // The scan stops at the first take with friendPointOver, so one popup appears
                // however many takes hit the limit; without a takes key the flag stays false.
                bool friendPointOver = false;
                if (data.Get("takes") != null)
                {
                    List<JSONObject> takes = data.GetJSONList("takes");
                    for (int i = 0; i < takes.Count; i++)
                    {
                        friendPointOver = takes[i].GetBoolean("friendPointOver");
                        if (friendPointOver)
                        {
                            break;
                        }
                    }
                }

                // This check comes before the success check and does not depend on it, so the
                // popup can appear even on a failed reply.
                if (friendPointOver)
                {
                    InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"), true);
                }
                if (success)
                {
                    if (callBack != null)
                    {
                        callBack(httpStatus, data);
                    }
                }
                else
                {
                    string str = string.Empty;
                    if (data.GetJSONObject("error") != null)
                    {
                        str = data.GetJSONObject("error").GetString("message");
                    }
                    else if (data.GetJSONList("error") != null)
                    {
                        List<JSONObject> lst = data.GetJSONList("error");
                        if (lst.Count > 0)
                        {
                            str = lst[0].GetString("message");
                        }
                    }
                    InfoPopup.ShowWarningPopup(str, true);
                    if (callBack != null)
                    {
                        callBack(httpStatus, data);
                    }
                }
            }
            else
            {
                ConnectErrorPopup.Show(string.Empty);
            }
        });
    }

    /// <summary>
    /// Sends friend points to one friend and asks the reply for the user's id, messages and wealth
    /// and the friend's id and lastFriendShip. The callback runs only on success without
    /// friendPointOver; a server failure shows the error popup but, unlike the claim methods, does
    /// not call back.
    /// </summary>
    public static void SendFP(User.FriendInfo friend, JSON.CallbackJSON callBack = null)
    {
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "messages", "wealth" }));
        entities.Add(Util.CreateEntityReq("friend", friend.id, new object[] { "id", "lastFriendShip" }));

        JSON.post(Config.URL_MESSAGE_FRIEND, new Dictionary<string, object> {
             { "friendId", friend.id },
             {"entities", entities},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    bool friendPointOver = data.GetBoolean("friendPointOver");
                    if (friendPointOver)
                    {
                        InfoPopup.ShowWarningPopup(LangPack.Get("friendPointOver"), true);
                    }
                    else
                    {
                        if (callBack != null)
                        {
                            callBack(httpStatus, data);
                        }
                    }
                }
                else
                {
                    string str = string.Empty;
                    if (data.GetJSONObject("error") != null)
                    {
                        str = data.GetJSONObject("error").GetString("message");
                    }
                    else if (data.GetJSONList("error") != null)
                    {
                        List<JSONObject> lst = data.GetJSONList("error");
                        if (lst.Count > 0)
                        {
                            str = lst[0].GetString("message");
                        }
                    }
                    InfoPopup.ShowWarningPopup(str, true);
                }
            }
            else
            {
                ConnectErrorPopup.Show(string.Empty);
            }
        });
    }
}

/// <summary>
/// A mission entity holding its kind, term, target count, reward and whether the reward was
/// accepted, plus a local clear flag.
/// </summary>
public class Mission : Entity
{
    #region const & enum
    public enum MissionType
    {
        playCount,
        winCount,
        loseCount,
        efcPlayCount,
        efcWinCount,
        efcLoseCount,
        captureCount,
        reinfoceCount,
        obtainGold,
        buyItemCount,
        drawCount,
        efcRoundClear,
    }

    #endregion

    /// <summary>
    /// These five values live in SGuard.CSecureVar&lt;int&gt; and are read or written only through
    /// the properties below; enum values are stored as their int and booleans as 1 or 0.
    /// </summary>
    protected SGuard.CSecureVar<int> se_type = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_term = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_target = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_acceptReward = new SGuard.CSecureVar<int>();
    protected SGuard.CSecureVar<int> se_clear = new SGuard.CSecureVar<int>();

    public MissionType type
    {
        get
        {
            return (MissionType)se_type.Get();
        }
        protected set
        {
            se_type.Set((int)value);
        }
    }
    public int term
    {
        get
        {
            return se_term.Get();
        }
        protected set
        {
            se_term.Set(value);
        }
    }
    public int target
    {
        get
        {
            return se_target.Get();
        }
        protected set
        {
            se_target.Set(value);
        }
    }
    public TakeType takeType;
    public int takeValue = 0;
    public bool acceptReward
    {
        get
        {
            // Only a stored 1 reads as true; any other int reads as false.
            return se_acceptReward.Get() == 1;
        }
        protected set
        {
            se_acceptReward.Set(value ? 1 : 0);
        }
    }
    /// <summary>
    /// Unlike the other secure properties, clear has a public setter, so code outside the class can
    /// mark a mission cleared; Init and Update set it back to false.
    /// </summary>
    public bool clear
    {
        get
        {
            return se_clear.Get() == 1;
        }
        set
        {
            se_clear.Set(value ? 1 : 0);
        }
    }

    public System.DateTime lastUpdated;
    public Mission(JSONObject data = null) : base(null)
    {
        if (data != null)
        {
            Init(data);
        }
    }

    /// <summary>
    /// With every key missing, this yields a playCount mission with term and target 0, a gold
    /// reward of 0, not accepted and last updated now; clear is always reset to false.
    /// </summary>
    public override void Init(JSONObject data)
    {
        id = data.GetInt("id", -1);
        type = Util.Parse<MissionType>(data.GetString("type", MissionType.playCount.ToString()));
        term = data.GetInt("term", 0);
        target = data.GetInt("target", 0);
        takeType = Util.Parse<TakeType>(data.GetString("takeType", TakeType.gold.ToString()));
        takeValue = data.GetInt("takeValue", 0);
        acceptReward = data.GetBoolean("acceptReward", false);
        lastUpdated = System.DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        clear = false;
    }

    /// <summary>
    /// Saves the old id and lastUpdated so that, after applying only the keys present, clear is
    /// reset when either one changed. Example: a payload with a newer lastUpdated for the same id
    /// resets the flag, while one that changes only target keeps it.
    /// </summary>
    public override void Update(JSONObject data)
    {
        System.DateTime prevLastUpdated = lastUpdated;
        int prevId = id;

        if (data.Get("id") != null)
        {
            id = data.GetInt("id");
        }
        if (data.Get("type") != null)
        {
            type = Util.Parse<MissionType>(data.GetString("type", MissionType.playCount.ToString()));
        }
        if (data.Get("term") != null)
        {
            term = data.GetInt("term");
        }
        if (data.Get("target") != null)
        {
            target = data.GetInt("target");
        }
        if (data.Get("takeType") != null)
        {
            takeType = Util.Parse<TakeType>(data.GetString("takeType"));
        }
        if (data.Get("takeValue") != null)
        {
            takeValue = data.GetInt("takeValue");
        }
        if (data.Get("acceptReward") != null)
        {
            acceptReward = data.GetBoolean("acceptReward");
        }
        if (data.Get("lastUpdated") != null)
        {
            lastUpdated = System.DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        if (prevLastUpdated != lastUpdated || prevId != id)
        {
            clear = false;
        }
    }


    /// <summary>
    /// Claims a mission's reward. On success it logs MissionAccept with the type and reward of the
    /// passed Mission object, not of the reply, and calls User.myInfo.GetClearMissions when a user
    /// is loaded, all before the callback. The callback also runs after the error popup on server
    /// failure, but not on connection failure.
    /// </summary>
    public static void AsseptReward(Mission mission, JSON.CallbackJSON callBack = null)
    {
        var entities = new List<Dictionary<string, object>>();
        entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasMissions", "hasUnits" }));

        JSON.post(Config.URL_MISSION_ACCEPT, new Dictionary<string, object> {
             { "missionId", mission.id },
             {"entities", entities},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    SendLog.Send(SendLog.LogType.MissionAccept, new Dictionary<string, string>() 
                    {
                        {"missionType", mission.type.ToString()},
                        {"takeType", mission.takeType.ToString()},
                        {"takeValue", mission.takeValue.ToString()},
                    });

                    if(User.myInfo != null)
                    {
                        User.myInfo.GetClearMissions();
                    }

                    if(callBack != null)
                    {
                        callBack(httpStatus, data);
                    }
                }
                else
                {
                    string str = string.Empty;
                    if(data.GetJSONObject("error") != null)
                    {
                        str = data.GetJSONObject("error").GetString("message");
                    }
                    else if(data.GetJSONList("error") != null)
                    {
                        List<JSONObject> lst = data.GetJSONList("error");
                        if(lst.Count > 0)
                        {
                            str = lst[0].GetString("message");
                        }
                    }
                    InfoPopup.ShowWarningPopup(str, true);
                    if (callBack != null)
                    {
                        callBack(httpStatus, data);
                    }
                }
            }
            else
            {
                ConnectErrorPopup.Show(string.Empty);
            }
        });
    }
}
