// Stand-in for the Facebook Unity SDK (outside code): FB, FBResult, the FacebookDelegate/InitDelegate/HideUnityDelegate
// delegates and Facebook.HttpMethod. A local sign-in service: Login signs in the user named by FB_STANDIN_USER
// ("id:name", default "1000001:Local Player"); FB_STANDIN_PICTURE is the profile picture URL (default empty);
// FB_STANDIN_FRIENDS lists friends as comma-separated "id:name" (default none). Callbacks are answered at once.
// A user's picture URL on the social network's host ("/ID/picture?...") is answered from FB_STANDIN_PICTURE
// (through WWW.OffsiteUrl; with no picture set, that host is not reached).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = string.Empty;
    public static string AccessToken { get; private set; } = string.Empty;
    static string userName = string.Empty;

    static FB()
    {
        WWW.OffsiteUrl = Picture;
    }

    /// <summary>FB_STANDIN_PICTURE for a user's picture URL ("/ID/picture"), else null.</summary>
    static string Picture(Uri url)
    {
        string[] path = url.AbsolutePath.Trim('/').Split('/');
        string picture = Setting("FB_STANDIN_PICTURE", string.Empty);
        return path.Length == 2 && path[1] == "picture" && picture.Length > 0 ? picture : null;
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        IsInitialized = true;
        if (onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        string[] user = Split(Setting("FB_STANDIN_USER", "1000001:Local Player"));
        UserId = user[0];
        userName = user[1];
        AccessToken = "standin-token-" + UserId;
        IsLoggedIn = true;
        Debug.Log("[facebook] logged in " + UserId + " (" + userName + ") scope: " + scope);
        if (callback != null)
            callback(new FBResult("{\"is_logged_in\":true,\"user_id\":" + Quote(UserId) + ",\"access_token\":" + Quote(AccessToken) + "}"));
    }

    public static void Logout()
    {
        Debug.Log("[facebook] logged out " + UserId);
        IsLoggedIn = false;
        UserId = string.Empty;
        userName = string.Empty;
        AccessToken = string.Empty;
    }

    /// <summary>Answers "me" with the signed-in user and any "…friends" edge with the FB_STANDIN_FRIENDS list.</summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        Debug.Log("[facebook] API " + method + " " + query);
        FBResult result;
        string path = query.Split('?')[0].Trim('/');
        if (path.StartsWith("v") && path.Contains("/") && char.IsDigit(path[1]))
            path = path.Substring(path.IndexOf('/') + 1);
        if (!IsLoggedIn)
            result = new FBResult(string.Empty, "An active access token must be used to query information about the current user.");
        else if (path == "me")
            result = new FBResult("{\"id\":" + Quote(UserId) + ",\"name\":" + Quote(userName)
                + ",\"picture\":{\"data\":{\"url\":" + Quote(Setting("FB_STANDIN_PICTURE", string.Empty)) + "}}}");
        else if (path.StartsWith("me/") && path.EndsWith("friends"))
            result = new FBResult("{\"data\":[" + FriendsJson() + "]}");
        else
            result = new FBResult(string.Empty, "Unsupported query: " + query);
        if (callback != null) callback(result);
    }

    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, FacebookDelegate callback)
    {
        string ids = to == null ? string.Empty : string.Join(",", to);
        Debug.Log("[facebook] app request to [" + ids + "]: " + message);
        StringBuilder sb = new StringBuilder("{\"request\":\"standin-request\",\"to\":[");
        if (to != null)
            for (int i = 0; i < to.Length; i++) sb.Append(i > 0 ? "," : "").Append(Quote(to[i]));
        sb.Append("]}");
        if (callback != null) callback(new FBResult(sb.ToString()));
    }

    static string FriendsJson()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string entry in Setting("FB_STANDIN_FRIENDS", string.Empty).Split(','))
        {
            if (entry.Trim().Length == 0) continue;
            string[] friend = Split(entry.Trim());
            if (sb.Length > 0) sb.Append(',');
            sb.Append("{\"id\":").Append(Quote(friend[0])).Append(",\"name\":").Append(Quote(friend[1])).Append('}');
        }
        return sb.ToString();
    }

    static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return value ?? fallback;
    }

    /// <summary>"id:name" as {id, name}; the name is empty without a colon.</summary>
    static string[] Split(string idAndName)
    {
        int colon = idAndName.IndexOf(':');
        if (colon < 0) return new[] { idAndName, string.Empty };
        return new[] { idAndName.Substring(0, colon), idAndName.Substring(colon + 1) };
    }

    static string Quote(string s)
    {
        StringBuilder sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
