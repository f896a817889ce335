/*
 * Caches other players' FriendInfo objects by user id and keeps three lists built from server
 * replies: suggested users, Facebook friends and nickname search results. A shared reference count
 * lets several lists hold one FriendInfo. UpdateUserData creates or updates the cached object,
 * each list takes a reference through GetUserData, and RemoveUserData releases it and drops the
 * object once no reference is left. The request methods post to the server, replace a list
 * wholesale from the users in the reply, then call back; the suggestion and Facebook lists reuse a
 * result fetched within the last minute.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherUserManager  {
    #region Cache User
    /// <summary>
    /// Maps a user id to its cached entry; an entry stays until RemoveUserData drops its refCount
    /// below 1.
    /// </summary>
    private static Dictionary<int, OtherUserData> _otherUserDatas = new Dictionary<int, OtherUserData>();
    public class OtherUserData
    {
        public User.FriendInfo userData;
        /// <summary>
        /// Counts the references taken through GetUserData; a new entry starts at 0.
        /// </summary>
        public int refCount;
    }

    /// <summary>
    /// Returns null when data has no id. An existing entry is updated in place, so every list
    /// holding that FriendInfo sees the new values; a new entry starts with refCount 0 and is
    /// counted only after a GetUserData call.
    /// </summary>
    public static User.FriendInfo UpdateUserData(JSONObject data)
    {
        if (data.Get("id") == null)
            return null;

        int thisUserId = data.GetInt("id");
        if (_otherUserDatas.ContainsKey(thisUserId))
        {
            _otherUserDatas[thisUserId].userData.Update(data);
        }
        else
        {
            OtherUserData otherUserData = new OtherUserData();
            otherUserData.refCount = 0;
            otherUserData.userData = new User.FriendInfo(data);
            _otherUserDatas.Add(thisUserId, otherUserData);
        }

        return _otherUserDatas[thisUserId].userData;
    }

    /// <summary>
    /// Each successful call adds one reference, which a later RemoveUserData must release. An id
    /// that is not cached returns null and counts nothing.
    /// </summary>
    public static User.FriendInfo GetUserData(int id)
    {
        if (!_otherUserDatas.ContainsKey(id) || _otherUserDatas[id].userData == null)
            return null;

        _otherUserDatas[id].refCount++;
        return _otherUserDatas[id].userData;
    }

    /// <summary>
    /// Example: a user held by the suggestion and Facebook lists has refCount 2; dropping one list
    /// leaves 1 and keeps the entry, and dropping the other reaches 0 and removes it.
    /// </summary>
    public static void RemoveUserData(int id)
    {
        if (!_otherUserDatas.ContainsKey(id))
            return;

        _otherUserDatas[id].refCount--;
        if (_otherUserDatas[id].refCount < 1)
        {
            _otherUserDatas.Remove(id);
        }
    }

    #endregion

    #region 추천친구 정보 관리

    protected static Dictionary<int, User.FriendInfo> m_randomUsers = new Dictionary<int, User.FriendInfo>();
    public static Dictionary<int, User.FriendInfo> randomUsers
    {
        get { return m_randomUsers; }
    }

    /// <summary>
    /// Time of the last successful suggestion fetch; the default DateTime lies far in the past, so
    /// it never falls within the reuse window until a fetch succeeds.
    /// </summary>
    private static System.DateTime randomRefreshTime = new System.DateTime();

    /// <summary>
    /// data must carry an id: without one, UpdateUserData returns null and reading user.id throws.
    /// A reference is taken only when the user is missing from the list or mapped to a different
    /// object, so updating a listed user again does not raise refCount.
    /// </summary>
    public static void UpdateRandomUser(JSONObject data)
    {
        var user = UpdateUserData(data);

        if (!m_randomUsers.ContainsKey(user.id))
        {
            m_randomUsers.Add(user.id, GetUserData(user.id));
        }
        else if(m_randomUsers[user.id] != user)
        {
            m_randomUsers[user.id] = GetUserData(user.id);
        }
    }

    /// <summary>
    /// Makes the list match datas exactly. Every current key starts in removeKeys and each id seen
    /// in datas is taken out; the keys left are dropped from the list and release their cache
    /// reference. An empty datas empties the list, and a duplicate id updates the same entry twice
    /// without a second reference.
    /// </summary>
    public static void UpdateRandomUsers(List<JSONObject> datas)
    {
        List<int> removeKeys = new List<int>(m_randomUsers.Keys);

        foreach (var data in datas)
        {
            if (data.Get("id") == null)
                continue;

            int id = data.GetInt("id");
            removeKeys.Remove(id);

            if (data != null)
            {
                UpdateRandomUser(data);
            }
        }

        foreach (var removeKey in removeKeys)
        {
            m_randomUsers.Remove(removeKey);
            RemoveUserData(removeKey);
        }
    }
    #endregion
    
    #region Facebook 친구 정보 관리
    protected static Dictionary<int, User.FriendInfo> m_facebookFriends = new Dictionary<int, User.FriendInfo>();
    public static Dictionary<int, User.FriendInfo> facebookFriends
    {
        get { return m_facebookFriends; }
    }

    private static System.DateTime facebookFriendRefreshTime = new System.DateTime();

    /// <summary>
    /// Uses the same reference rule as UpdateRandomUser, applied to the Facebook friend list.
    /// </summary>
    public static void UpdateFacebookFriend(JSONObject data)
    {
        var user = UpdateUserData(data);

        if (!m_facebookFriends.ContainsKey(user.id))
        {
            m_facebookFriends.Add(user.id, GetUserData(user.id));
        }
        else if (m_facebookFriends[user.id] != user)
        {
            m_facebookFriends[user.id] = GetUserData(user.id);
        }
    }

    /// <summary>
    /// Replaces the Facebook list the same way UpdateRandomUsers replaces the suggestion list.
    /// </summary>
    public static void UpdateFacebookFriends(List<JSONObject> datas)
    {
        List<int> removeKeys = new List<int>(m_facebookFriends.Keys);

        foreach (var data in datas)
        {
            if (data.Get("id") == null)
                continue;

            int id = data.GetInt("id");
            removeKeys.Remove(id);

            if (data != null)
            {
                UpdateFacebookFriend(data);
            }
        }

        foreach (var removeKey in removeKeys)
        {
            m_facebookFriends.Remove(removeKey);
            RemoveUserData(removeKey);
        }
    }
    #endregion

    #region 친구 닉네임 검색결과 정보 관리
    protected static Dictionary<int, User.FriendInfo> m_findUsers = new Dictionary<int, User.FriendInfo>();
    public static Dictionary<int, User.FriendInfo> findUsers
    {
        get { return m_findUsers; }
    }

    /// <summary>
    /// Uses the same reference rule as UpdateRandomUser, applied to the search result list.
    /// </summary>
    public static void UpdateFindUser(JSONObject data)
    {
        var user = UpdateUserData(data);

        if (!m_findUsers.ContainsKey(user.id))
        {
            m_findUsers.Add(user.id, GetUserData(user.id));
        }
        else if (m_findUsers[user.id] != user)
        {
            m_findUsers[user.id] = GetUserData(user.id);
        }
    }

    /// <summary>
    /// Replaces the search results the same way UpdateRandomUsers does, so a new search drops users
    /// missing from the earlier results.
    /// </summary>
    public static void UpdateFindUsers(List<JSONObject> datas)
    {
        List<int> removeKeys = new List<int>(m_findUsers.Keys);

        foreach (var data in datas)
        {
            if (data.Get("id") == null)
                continue;

            int id = data.GetInt("id");
            removeKeys.Remove(id);

            if (data != null)
            {
                UpdateFindUser(data);
            }
        }

        foreach (var removeKey in removeKeys)
        {
            m_findUsers.Remove(removeKey);
            RemoveUserData(removeKey);
        }
    }
    #endregion

    #region request
    /// <summary>
    /// Calls back at once without a request when at least one suggestion is held and the last
    /// successful fetch was at most 60,000 ms ago, with both times turned from ticks into
    /// milliseconds. Example: a fetch 45 seconds earlier reuses the list, while one 61 seconds
    /// earlier sends a new request.
    /// </summary>
    public static void GetRandomUser(System.Action callBack)
    {
        if(m_randomUsers.Count >= 1 && (Timef.time.Ticks/10000 - randomRefreshTime.Ticks/10000) <= 1*60*1000)
        {
            if(callBack != null)
            {
                callBack();
            }
            return;
        }

        var entities = new List<Dictionary<string, object>>();
        // Nests a friendRequests entity request with the field list "*" inside the user request.
        entities.Add(Util.CreateEntityReq("user", -1, new object[] {
            "id",
            Util.CreateEntityReq("friendRequests", -1, new object[] { "*" }),
        }));

        JSON.post(Config.URL_FRIEND_SUGGEST, new Dictionary<string, object> {
             {"entities", entities},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    // The refresh time is set on any successful reply, even one without users,
                    // which leaves the list unchanged but restarts the one-minute reuse window.
                    randomRefreshTime = Timef.time;
                    if (data.Get("users") != null)
                    {
                        UpdateRandomUsers(data.GetJSONList("users"));
                    }

                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                else
                {
                    // On a server failure only the popup appears; callBack is not invoked.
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
                // On a connection failure with an empty list, the popup offers retry, which
                // repeats the whole call, or cancel, which calls back with the list still empty; a
                // non-empty list calls back at once with the older data.
                if(m_randomUsers.Count < 1)
                {
                    ConnectErrorPopup.ShowRetryPopup(() =>
                    {
                        GetRandomUser(callBack);
                    }, () =>
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                    });
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Works like GetRandomUser but posts the given Facebook ids with the facebook user type. The
    /// one-minute check ignores fbIds, so a different id list within that minute still returns the
    /// cached friends; a retry resends the same fbIds.
    /// </summary>
    public static void GetFacebookFriendUser(List<string> fbIds, System.Action callBack)
    {
        if (m_facebookFriends.Count >= 1 && (Timef.time.Ticks / 10000 - facebookFriendRefreshTime.Ticks / 10000) <= 1 * 60 * 1000)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }

        JSON.post(Config.URL_FRIEND_SOCIAL, new Dictionary<string, object> {
             { "userType", UserType.facebook.ToString() },
             {"friends", fbIds.ToArray()},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    facebookFriendRefreshTime = Timef.time;
                    if (data.Get("users") != null)
                    {
                        UpdateFacebookFriends(data.GetJSONList("users"));
                    }

                    if (callBack != null)
                    {
                        callBack();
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
                if (m_facebookFriends.Count < 1)
                {
                    ConnectErrorPopup.ShowRetryPopup(() =>
                    {
                        GetFacebookFriendUser(fbIds, callBack);
                    }, () =>
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                    });
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Always sends a request, because search results are never reused, and a connection failure
    /// always offers retry or cancel, whatever findUsers holds.
    /// </summary>
    public static void GetSearchUser(string nickName, System.Action callBack)
    {
        JSON.post(Config.URL_FRIEND_FIND, new Dictionary<string, object> {
             {"name", nickName},
        }, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool success = data.GetBoolean("success");
                int status = data.GetInt("status");
                if (success)
                {
                    if (data.Get("users") != null)
                    {
                        UpdateFindUsers(data.GetJSONList("users"));
                    }
                    
                    if (callBack != null)
                    {
                        callBack();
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
                ConnectErrorPopup.ShowRetryPopup(() =>
                {
                    GetSearchUser(nickName, callBack);
                }, () =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                });
            }
        });
    }
    #endregion
}
