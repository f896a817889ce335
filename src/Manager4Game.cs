/*
 * Keeps one scene-surviving object that holds the signed-in user, runs sign-in and logout, and
 * relays interstitial ad events. SignIn stores a caller's callback in OnLogin, and onLoginSuccess
 * or onLoginFail clears it before invoking it, so it fires at most once. The user's id and type
 * are read through properties that fall back to empty or guest when no user is stored. In
 * ShowInterstitial, the open, store-callback and close steps run back to back, and the close step
 * reloads the next ad.
 */
using UnityEngine;
using System;

public class Manager4Game : SA_Singleton<Manager4Game>
{
    public class UserInfo
    {
        public string id;
        public string token;
        public string profileURL;
        public UserType userType;
    }

    /// <summary>
    /// A null user means not a member, even while isLogin is true.
    /// </summary>
    public UserInfo user;

    public string id
    {
        get {
            if (user != null)
                return user.id;
            return string.Empty;
        }
    }

    /// <summary>
    /// Differs from isLogin: the guest and google paths set isLogin true but leave user null, so
    /// isMember stays false.
    /// </summary>
    public bool isMember { get { return user != null; } }

    public UserType GetUserType
    {
        get
        {
            if (user != null)
                return user.userType;
            return UserType.guest;
        }
    }
    public bool isLogin { get; private set; }
    public System.Action<bool, string> OnLogin;
    public bool isVisible;

    void Awake()
    {
        // Keeps the user state alive across scene loads, such as the lobby load in onLogout.
        DontDestroyOnLoad(gameObject);
        isLogin = false;
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    public void SignIn(UserType loginType, System.Action<bool, string> callBack)
    {
        // Cleared first so that a failed or cancelled attempt leaves isLogin false.
        isLogin = false;
        OnLogin = callBack;

        switch (loginType)
        {
            case UserType.facebook:
                FBManager.Login((result) =>
                    {
                        // An SDK error is checked first, then a missing login is treated as a
                        // cancel; only after both pass is a user record built.
                        if (result.Error != null)
                        {
                            UnityEngine.Debug.Log("result.Error : " + result.Error);
                            onLoginFail(result.Error);
                        }
                        else if (!FB.IsLoggedIn)
                        {
                            onLoginFail("Login cancelled by Player");
                        }
                        else
                        {
                            UserInfo info = new UserInfo();
                            info.id = FB.UserId;
                            info.token = FB.AccessToken;
                            info.userType = UserType.facebook;
                            info.profileURL = string.Format("http://graph.facebook.com/{0}/picture?&height={1}&type=normal&width={1}", FB.UserId, 128);
                            onLoginSuccess(info);
                        }
                    });
                break;

            // Succeeds at once with a null user, so GetUserType then reports guest.
            case UserType.google:                                
                onLoginSuccess(null);
                break;

            case UserType.guest:
                onLoginSuccess(null);
                break;
        }
    }

    /// <summary>
    /// Signs out of the provider and drops the user, but invokes no callback and loads no scene;
    /// onLogout does the scene reset.
    /// </summary>
    public void Logout()
    {
        isLogin = false;
        if (user != null)
        {
            switch (user.userType)
            {
                case UserType.facebook:
                    FBManager.Logout();
                    break;

                default:
                    break;
            }
            user = null;
        }
    }

    public void onLogout(string result)
    {
        isVisible = false;

        // A guest only has isVisible cleared; only members get the reset and the lobby reload.
        if (isMember)
        {
            user = null;
            EFC.ResetInited();
            PlayerPrefsManager.ResetAlreadyLogin();
            UnityEngine.Resources.UnloadUnusedAssets();
            GC.Collect();
            SceneManager.LoadLobbySceneToTitle();
        }
    }

    public void onLoginSuccess(UserInfo userInfo)
    {
        user = userInfo;
        isLogin = true;

        if (OnLogin != null)
        {
            // Copying and clearing before the call lets the callback start a new SignIn without
            // its new OnLogin being erased.
            System.Action<bool, string> callback = OnLogin;
            OnLogin = null;
            callback(true, string.Empty);
        }
    }

    public void DebugLogin()
    {
        user = new UserInfo();
        user.id = "debugTest";
        user.token = "Test";
        user.profileURL = "http://cdn.example/images/avatars/2.png";
        isLogin = true;
    }

    public void onLoginFail(string errorResult)
    {
        isLogin = false;

        if (OnLogin != null)
        {
            System.Action<bool, string> callback = OnLogin;
            OnLogin = null;
            callback(false, errorResult);
        }
    }

    public void LoadInterstitial()
    {
        OnLoadInterstitial(string.Empty);
    }

    public bool isLoadInterstitial;

    public void ShowInterstitial(Action callBack)
    {
        // When no ad is loaded, only a load is requested and callBack is not stored for this call.
        if (isLoadInterstitial)
        {
            OnOpenInterstitial(string.Empty);

            // Open clears the loaded flag, then close runs the stored callback at once and
            // reloads, so isLoadInterstitial ends true again.
            InterstitialCallBack = callBack;

            OnCloseInterstitial(string.Empty);
        }
        else
        {
            LoadInterstitial();
        }
    }

    /// <summary>
    /// Static, so the pending callback is shared across all instances.
    /// </summary>
    private static System.Action InterstitialCallBack;

    public void OnLoadInterstitial(string result)
    {
        isLoadInterstitial = true;
    }

    public void OnOpenInterstitial(string result)
    {
        isLoadInterstitial = false;
    }

    public void OnCloseInterstitial(string result)
    {//전면 광고 x버튼을 누르면 나오는 함수 여기서 전면광고를 한번 더 호출합니다
        if (InterstitialCallBack != null)
        {
            // Cleared before the call for the same reason as in onLoginSuccess.
            Action callback = InterstitialCallBack;
            InterstitialCallBack = null;
            callback();
        }

        LoadInterstitial();
    }

    public void ShowBanner(TextAnchor anchor, int tagNum)
    {
        // Stays 81 when anchor matches none of the nine cases below.
        int anchorVal = 81;

        switch (anchor)
        {
            case TextAnchor.LowerCenter: anchorVal = 81; break;
            case TextAnchor.LowerLeft: anchorVal = 83; break;
            case TextAnchor.LowerRight: anchorVal = 85; break;

            case TextAnchor.MiddleCenter: anchorVal = 17; break;
            case TextAnchor.MiddleLeft: anchorVal = 19; break;
            case TextAnchor.MiddleRight: anchorVal = 21; break;

            case TextAnchor.UpperCenter: anchorVal = 49; break;
            case TextAnchor.UpperLeft: anchorVal = 51; break;
            case TextAnchor.UpperRight: anchorVal = 53; break;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                break;
        }
    }

    public void HideBanner()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                break;
        }
    }

    public void GetServerURL()
    {          
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                break;
        }
    }

    public void SetServerURL(string url)
    {
        UnityEngine.Debug.Log("URL : " + url);

        // Replaces the global base URL that Config exposes.
        Config.BASE_URL = url;
    }

}
