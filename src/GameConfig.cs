/*
 * Runs one-time game startup when the component wakes: it registers a tamper callback, starts the
 * analytics, ad and sound systems, can wipe saved preferences, and publishes build data and full
 * server addresses into the static Config class. Each address is built as the effective base
 * address, then a path fragment from this component, then VERSION_URL. A static flag makes the
 * work run once per process, even if several GameConfig objects wake or Init is called again.
 */
using UnityEngine;
using Toast.Analytics;
using ChartboostSDK;
using UnityEngine.Advertisements;

public class GameConfig : MonoBehaviour
{
	/// <summary>
	/// Appended after every path, the version-check path included; a null or empty value adds
	/// nothing, since string concatenation treats null as empty.
	/// </summary>
	public string VERSION_URL;
	public string CURRENT_GAME_VERSION;
	public bool removeData;

	public string BUILD_ID = "0000";
	// evaluation
	public string BASE_URL = "http://ek-test.game-server.example:8080/EarthKeeper";
	/// <summary>
	/// Each URL_ field is only a path fragment: Init joins the effective base, the fragment and
	/// VERSION_URL, and stores the result in the Config member of the same name, for all 37 fields.
	/// </summary>
	public string URL_VERSION_CHECK = "/static/versions";
	public string URL_ENTITY = "/entity";
	public string URL_USER_REGISTER = "/user/register";
	public string URL_USER_LOGIN = "/user/login";
	public string URL_USER_UPDATE = "/user/update";
	public string URL_USER_LOOUT = "/user/logout";
	public string URL_FRIEND_SOCIAL = "/friend/social";
	public string URL_FRIEND_SUGGEST = "/friend/suggest";
	public string URL_FRIEND_FIND = "/friend/find";
	public string URL_FRIEND_ADD = "/friend/add";
	public string URL_FRIEND_REQUEST = "/friend/request";
	public string URL_FRIEND_ACCEPT = "/friend/accept";
	public string URL_FRIEND_DELETE = "/friend/delete";
	public string URL_STAGE_START = "/stage/start";
	public string URL_STAGE_END = "/stage/end";
	public string URL_STAGE_REDRAW = "/stage/redraw";
	public string URL_AD_REWARD = "/ad/reward";
	public string URL_SLOT_CHANGE = "/user/slot";
	public string URL_UNIT_REINFOCE = "/unit/reinforce";
	public string URL_UNIT_COMBINE = "/unit/combine";
	public string URL_UNIT_DRAW = "/unit/draw";
	public string URL_TACTIC_UP = "/user/tacticUp";
	public string URL_PRODUCT_BUY = "/product/buy";
	public string URL_PRODUCT_COUPON = "/product/coupon";
	public string URL_UNIT_SELL = "/unit/sell";
	public string URL_MESSAGE_ACCEPT = "/message/accept";
	public string URL_MESSAGE_ACCEPT_ALL = "/message/acceptAll";
	public string URL_MESSAGE_FRIEND = "/message/friend";
	public string URL_USER_COLLECT = "/user/collect";
	public string URL_ACHIEVEMENT_ACCEPT = "/user/achievement";
	public string URL_MISSION_ACCEPT = "/user/mission";
	public string URL_USER_INVITE = "/message/invite";
	public string URL_USER_SETUP = "/user/setup";
	public string URL_EFC_START = "/efc/start";
	public string URL_EFC_END = "/efc/end";
	public string URL_EFC_RESET = "/efc/reset";
	public string URL_LOG = "/log";

	/// <summary>
	/// Static, so every GameConfig shares it and it outlives scene loads; a later instance's Awake
	/// finds it set and skips all of Init.
	/// </summary>
	static bool mInited = false;

	void Awake()
	{
		Init();
	}
	
	public void Init()
	{
		if(!mInited)
		{
			// The tamper notice is registered before any secure value is set, so that each value
			// keeps its check bytes from its first Set.
			SGuard.NotifyEvent.SetCallback(OnFalsification);

			GameObject game_analytics = new GameObject("GameAnalytics");
			GameAnalyticsUnityPluginController analyticsController = game_analytics.AddComponent<GameAnalyticsUnityPluginController>();
			analyticsController.Awake();

			// The wipe comes before PlayerPrefsManager.GetPlayerPrefsData below, so that read sees
			// an empty store; clearing the flag changes only this component's field.
			if(removeData)
			{
				PlayerPrefs.DeleteAll();
				removeData = false;
			}
			
			Config.CURRENT_BUILD_ID =  BUILD_ID;			
			Config.CURRENT_GAME_VERSION = CURRENT_GAME_VERSION;

			// A non-empty Config.BASE_URL set earlier wins and overwrites the inspector value;
			// otherwise the inspector value is published. Either way, the local BASE_URL used in
			// the joins below is the effective base.
			if (Config.BASE_URL != null && Config.BASE_URL != string.Empty)
			{
				BASE_URL = Config.BASE_URL;
			}
			else
			{
				Config.BASE_URL = BASE_URL;
			}

			// Example: with base B, URL_ENTITY "/entity" and VERSION_URL "/v2", Config.URL_ENTITY
			// becomes B + "/entity/v2".
			Config.URL_ENTITY = BASE_URL + URL_ENTITY + VERSION_URL;
			Config.URL_USER_REGISTER = BASE_URL + URL_USER_REGISTER + VERSION_URL;
			Config.URL_USER_LOGIN = BASE_URL + URL_USER_LOGIN + VERSION_URL;
			Config.URL_USER_UPDATE = BASE_URL + URL_USER_UPDATE + VERSION_URL;
			Config.URL_USER_LOOUT = BASE_URL + URL_USER_LOOUT + VERSION_URL;
			Config.URL_FRIEND_SOCIAL = BASE_URL + URL_FRIEND_SOCIAL + VERSION_URL;
			Config.URL_FRIEND_SUGGEST = BASE_URL + URL_FRIEND_SUGGEST + VERSION_URL;
			Config.URL_FRIEND_FIND = BASE_URL + URL_FRIEND_FIND + VERSION_URL;
			Config.URL_FRIEND_ADD = BASE_URL + URL_FRIEND_ADD + VERSION_URL;
			Config.URL_FRIEND_REQUEST = BASE_URL + URL_FRIEND_REQUEST + VERSION_URL;
			Config.URL_FRIEND_ACCEPT = BASE_URL + URL_FRIEND_ACCEPT + VERSION_URL;
			Config.URL_FRIEND_DELETE = BASE_URL + URL_FRIEND_DELETE + VERSION_URL;
			Config.URL_STAGE_START = BASE_URL + URL_STAGE_START + VERSION_URL;
			Config.URL_STAGE_END = BASE_URL + URL_STAGE_END + VERSION_URL;
			Config.URL_STAGE_REDRAW = BASE_URL + URL_STAGE_REDRAW + VERSION_URL;
            Config.URL_AD_REWARD = BASE_URL + URL_AD_REWARD + VERSION_URL;
			Config.URL_VERSION_CHECK = BASE_URL +  URL_VERSION_CHECK + VERSION_URL;
			Config.URL_SLOT_CHANGE = BASE_URL + URL_SLOT_CHANGE + VERSION_URL;
			Config.URL_UNIT_REINFOCE = BASE_URL + URL_UNIT_REINFOCE + VERSION_URL;
			Config.URL_UNIT_COMBINE = BASE_URL + URL_UNIT_COMBINE + VERSION_URL;
			Config.URL_UNIT_DRAW = BASE_URL + URL_UNIT_DRAW + VERSION_URL;
			Config.URL_TACTIC_UP = BASE_URL + URL_TACTIC_UP + VERSION_URL;
			Config.URL_PRODUCT_BUY = BASE_URL + URL_PRODUCT_BUY + VERSION_URL;
			Config.URL_PRODUCT_COUPON = BASE_URL + URL_PRODUCT_COUPON + VERSION_URL;
			Config.URL_UNIT_SELL = BASE_URL + URL_UNIT_SELL + VERSION_URL;
			Config.URL_MESSAGE_ACCEPT = BASE_URL + URL_MESSAGE_ACCEPT + VERSION_URL;
			Config.URL_MESSAGE_ACCEPT_ALL = BASE_URL + URL_MESSAGE_ACCEPT_ALL + VERSION_URL;
			Config.URL_MESSAGE_FRIEND = BASE_URL + URL_MESSAGE_FRIEND + VERSION_URL;
			Config.URL_ACHIEVEMENT_ACCEPT = BASE_URL + URL_ACHIEVEMENT_ACCEPT + VERSION_URL;
			Config.URL_MISSION_ACCEPT = BASE_URL + URL_MISSION_ACCEPT + VERSION_URL;
			Config.URL_USER_COLLECT = BASE_URL + URL_USER_COLLECT + VERSION_URL;
			Config.URL_LOG = BASE_URL + URL_LOG + VERSION_URL;
			Config.URL_USER_INVITE = BASE_URL + URL_USER_INVITE + VERSION_URL;
			Config.URL_USER_SETUP = BASE_URL + URL_USER_SETUP + VERSION_URL;
			Config.URL_EFC_START = BASE_URL + URL_EFC_START + VERSION_URL;
			Config.URL_EFC_END = BASE_URL + URL_EFC_END + VERSION_URL;
			Config.URL_EFC_RESET = BASE_URL + URL_EFC_RESET + VERSION_URL;

			PlayerPrefsManager.GetPlayerPrefsData();
			SceneManager.LoadAtlasTexture(SceneManager.SceneType.Lobby);

            SoundManager.instance.init();
            
            BackGroundCamera.CreateObject();
            
			// Interstitial caching is set up on the iPhone player only; every other platform skips
			// it.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Chartboost.setShouldPauseClickForConfirmation(false);
				Chartboost.setAutoCacheAds(true);
				Chartboost.cacheInterstitial(CBLocation.Default);
			}
			
			// The flag is set before the ads and analytics calls, so if either of them throws,
			// Init does not run its body again.
			mInited = true;
			
			// Every platform other than the iPhone player, the editor included, takes the second
			// initialization.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Advertisement.Initialize("UNITY_ADS_GAME_ID_IOS");
			}
			else
			{
				Advertisement.Initialize("UNITY_ADS_GAME_ID_ANDROID");
			}
			// The analytics SDK starts last, after the controller object made at the top of Init
			// exists.
			GameAnalytics.initializeSdk("GAME_ANALYTICS_APP_KEY", "GAME_ANALYTICS_SECRET", "1.0", false);
			GameAnalytics.traceActivation();
		}
	}

	/// <summary>
	/// A secure value was changed from outside: a warning, and the game quits once it is closed.
	/// </summary>
	static void OnFalsification()
	{
		// The callback is assigned before the popup is shown, so it is in place whenever the popup
		// closes.
		InfoPopup.callBack = Application.Quit;
		InfoPopup.ShowWarningPopup(LangPack.Get("FalsificationWarning"));
	}
}
