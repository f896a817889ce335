/*
 * Wraps the Facebook SDK calls behind one static busy flag: each request returns at once while
 * another is running, sets process, and clears it in the SDK callback. Setting process also
 * toggles input on the NGUI cameras. Initialize logs in when already logged in or forced, Login
 * initializes first when needed, and GettaggableFriends fills the shared friends list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBManager {
    /// <summary>
    /// Each entry holds id, username, fullName, level and exp keys, built by GettaggableFriends.
    /// </summary>
    public static List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();

    private static bool m_process = false;
    public static bool process {
        get {
            return m_process;
        }
        set {
            // Turning busy off always updates the cameras, but turning it on only does so when no
            // scene change or loading screen is active. Mouse input is disabled either way, while
            // keyboard, controller and touch follow the inverse of the flag.
            if (!value || (!SceneManager.isProcess && !Loading.isEnable)) {
                foreach (var item in UICamera.list) {
                    if (item != null) {
                        item.useKeyboard = !value;
                        item.useMouse = false;
                        item.useController = !value;
                        item.useTouch = !value;
                    }
                }
            }
            m_process = value;
        }
    }

    
    #region Call API

    public static void Initialize(Action<FBResult> Callback, bool force = false) {
        // A call made while busy returns without invoking its callback.
        if (process) { return; }
        process = true;
        FB.Init(() => {
            process = false;
            // Login passes force when the SDK was not yet initialized, so the login flow continues
            // once init completes.
            if (FB.IsLoggedIn || force) {
                Login(Callback);
            } else {
                if (Callback != null) {
                    Callback(new FBResult(string.Empty));
                }
            }
        }, OnHideUnity);
    }
    /// <summary>
    /// Pauses the game with timeScale 0 while the SDK hides Unity and restores 1 when it is shown
    /// again.
    /// </summary>
    static void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    public static void Login(Action<FBResult> Callback) {
        if (process) { return; }
        if (FB.IsInitialized) {
            process = true;
            if (FB.IsLoggedIn) {
                process = false;
                Callback(new FBResult(string.Empty));
            } else {
                FB.Login("public_profile, user_friends", (result) => {
                    process = false;
                    Callback(result);
                });
            }
        } else {
            // Initialize's callback reaches Login again with process already cleared, so the busy
            // check passes the second time.
            Initialize(Callback, true);
        }
    }
    public static void GetFaceBookInfo(Action<FBResult> Callback) {
        if (process) { return; }
        process = true;
        FB.API("/v2.0/me", Facebook.HttpMethod.GET, (result) => {
            process = false;
            if (result != null) {
                Callback(result);
            }
        });
    }

    public static void GetFriends(Action<FBResult> Callback) {
        if (process) { return; }
        process = true;
        FB.API("/v2.3/me/friends?limit=100", Facebook.HttpMethod.GET, (result) => {
            process = false;
            if (Callback != null) {
                Callback(result);
            }
        });
    }

    public static void Logout() {
        if (FB.IsLoggedIn) {
            FB.Logout();
        }
    }

    public static void InviteFriend(string inviteMessage, string[] inviteIds, Action<FBResult> Callback) {
        if (!FB.IsLoggedIn) { return; }
        if (process) { return; }
        process = true;
        FB.AppRequest(inviteMessage, inviteIds, null, null, null, string.Empty, string.Empty, (result) => {
            process = false;
            Callback(result);
        });
    }
    #endregion

    public static void GetFaceBookAPI(string api, Action<FBResult> Callback) {
        if (process) { return; }
        process = true;
        FB.API("/v2.0/" + api, Facebook.HttpMethod.GET, (result) => {
            process = false;
            Callback(result);
        });
    }

    /// <summary>
    /// Replaces the contents of the shared friends list on every successful call.
    /// </summary>
    public static void GettaggableFriends(Action<FBResult> Callback) {
        GetFaceBookAPI("me/taggable_friends", (result) => {
            if (result.Error == null) {
                JSONObject resultJson = new JSONObject(result.Text);
                List<JSONObject> friendsDataList = resultJson.GetJSONList("data");
                friends.Clear();
                
                // Example: the third entry in data gets id 3 and level 3, its Facebook id as
                // username, its name as fullName and exp 10.
                for (int i = 0; i < friendsDataList.Count; i++) {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("id", i + 1);
                    data.Add("username", friendsDataList[i].GetString("id"));
                    data.Add("fullName", friendsDataList[i].GetString("name"));
                    data.Add("level", i + 1);
                    data.Add("exp", 10);
                    friends.Add(data);
                }
            }
            // The callback runs even on error, and friends then keeps its previous contents.
            Callback(result);
        });
    }
}
