/// <summary>
/// The static settings of the running game: the server's base URL, the full URL of every server
/// route (GameConfig.Init copies them in, BASE_URL + path + VERSION_URL) and the build's version.
/// A BASE_URL set here before GameConfig.Init wins over GameConfig's inspector value.
/// </summary>
public static class Config
{
	public static string CURRENT_BUILD_ID;
	public static string CURRENT_GAME_VERSION;

	public static string BASE_URL;
	public static string URL_VERSION_CHECK;
	public static string URL_ENTITY;
	public static string URL_USER_REGISTER;
	public static string URL_USER_LOGIN;
	public static string URL_USER_UPDATE;
	public static string URL_USER_LOOUT;
	public static string URL_FRIEND_SOCIAL;
	public static string URL_FRIEND_SUGGEST;
	public static string URL_FRIEND_FIND;
	public static string URL_FRIEND_ADD;
	public static string URL_FRIEND_REQUEST;
	public static string URL_FRIEND_ACCEPT;
	public static string URL_FRIEND_DELETE;
	public static string URL_STAGE_START;
	public static string URL_STAGE_END;
	public static string URL_STAGE_REDRAW;
	public static string URL_AD_REWARD;
	public static string URL_SLOT_CHANGE;
	public static string URL_UNIT_REINFOCE;
	public static string URL_UNIT_COMBINE;
	public static string URL_UNIT_DRAW;
	public static string URL_TACTIC_UP;
	public static string URL_PRODUCT_BUY;
	public static string URL_PRODUCT_COUPON;
	public static string URL_UNIT_SELL;
	public static string URL_MESSAGE_ACCEPT;
	public static string URL_MESSAGE_ACCEPT_ALL;
	public static string URL_MESSAGE_FRIEND;
	public static string URL_USER_COLLECT;
	public static string URL_ACHIEVEMENT_ACCEPT;
	public static string URL_MISSION_ACCEPT;
	public static string URL_USER_INVITE;
	public static string URL_USER_SETUP;
	public static string URL_EFC_START;
	public static string URL_EFC_END;
	public static string URL_EFC_RESET;
	public static string URL_LOG;
}
