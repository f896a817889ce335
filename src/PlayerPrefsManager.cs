/*
 * Static wrapper around Unity PlayerPrefs that keeps local settings in static fields: language,
 * music and sound-effect switches, login flag, user type, cookie, customer-service time, equip
 * slots and the unzip flag. GetPlayerPrefsData loads them in one pass and then sets isGetData.
 * Before that, most getters read PlayerPrefs directly with the same default; afterwards they
 * return the cached field. Setters write both PlayerPrefs and the field, so storage and cache stay
 * in step. RemovePlayerPrefs wipes storage, keeps the unzip flag, and reloads the cache from
 * defaults.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PlayerPrefsManager
{
	/// <summary>
	/// Cache gate. While false, getters fall back to PlayerPrefs reads. It is set true only at the
	/// end of GetPlayerPrefsData and cleared again by RemovePlayerPrefs.
	/// </summary>
	static bool isGetData = false;
	
	/// <summary>
	/// Three equip slots. SetEquipItemId always indexes this array, so a slot outside 0–2 throws
	/// IndexOutOfRangeException; GetEquipItemId does the same once data is loaded.
	/// </summary>
	static int[] equipItemId = new int[3];
	
	static int langType;
	static int musicOn;
	static int sfxOn;
	static int alreadyLogin;
	static int userType;
	
	static string cookie = string.Empty;
	
	//에픽 소환 관련 캐릭터 아이디
	static int equipSummonId;
	
	//고객센터 갱신 시간
	static DateTime showTimeForCRM;

	static bool isUnzipUnitAsset = false;
	/// <summary>
	/// Before the cache is loaded, this getter refreshes the field from PlayerPrefs and then
	/// returns it, whereas other getters return the PlayerPrefs value without touching their field.
	/// </summary>
	public static bool IsUnzipUnitAsset
	{
		get
		{
			if(isGetData == false)
				isUnzipUnitAsset = PlayerPrefs.GetInt("isUnzipUnitAsset", 0) == 1 ? true : false;
			return isUnzipUnitAsset;
		}

		set
		{
			PlayerPrefs.SetInt("isUnzipUnitAsset", value ? 1:0);
			isUnzipUnitAsset = value;
		}
	}

	//로컬에 저장된 PlayerPrefs 데이터를 한번에 가져옴	
	public static void GetPlayerPrefsData()
	{
		if(isGetData == false)
		{
			// With no stored key, the default is KOR when the device's system language is Korean,
			// otherwise ENG.
			langType = PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Korean ? (int)LangPack.LangType.KOR : (int)LangPack.LangType.ENG); //기본언어 로컬값으로
			musicOn = PlayerPrefs.GetInt("MusicOn", 1);
			sfxOn = PlayerPrefs.GetInt("SFXOn", 1);
			alreadyLogin = PlayerPrefs.GetInt("AlreadyLogin", 0);
			userType = PlayerPrefs.GetInt("userType", 0);
			cookie = PlayerPrefs.GetString("Cookie", string.Empty);
			// Stored as "yyyyMMddHHmmss" text and parsed with the invariant culture; a missing key
			// gives 1970-01-01 12:00:00, and a stored string in any other shape makes ParseExact
			// throw FormatException.
			showTimeForCRM = DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"),"yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
			isUnzipUnitAsset = PlayerPrefs.GetInt("isUnzipUnitAsset", 0) == 1 ? true : false;

			for(int i = 0; i < 3; ++i)
			{
				// Keys are "equipItemId0" to "equipItemId2"; -1 is returned for a slot with no
				// stored id.
				equipItemId[i] = PlayerPrefs.GetInt("equipItemId" + i, -1);
			}

			// Set last, so the loading block runs only once until RemovePlayerPrefs resets the
			// flag.
			isGetData = true;
		}
	}

	/// <summary>
	/// 언어설정
	/// 1 : 영어
	/// 2 : 한글
	/// </summary>
	public static int GetLang()
	{
		if(isGetData == true)
			return langType;
		else
			return PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Korean ? (int)LangPack.LangType.KOR : (int)LangPack.LangType.ENG);
	}

	/// <summary>
	/// 폰 언어가 한글인지 판별
	/// true : 한글
	/// false : 비 한글
	/// </summary>
	public static bool IsLangDefault()
	{
		if(isGetData == true)
			return langType == (int)LangPack.LangType.KOR;
		else
			return PlayerPrefs.GetInt("LangType", Application.systemLanguage == SystemLanguage.Korean ? (int)LangPack.LangType.KOR : (int)LangPack.LangType.ENG) == (int)LangPack.LangType.KOR;
	}
		
	public static void SetLangType(int lang){
		// GetLang and IsLangDefault see the new value either way: the field serves the cached path
		// and PlayerPrefs serves the uncached one.
		PlayerPrefs.SetInt("LangType", lang);
		langType = lang;
	}

	//고객센터 시간 갱신
	public static DateTime GetShowTimeForCRM()
	{
		if(isGetData == true)
			return showTimeForCRM;
		else
			return DateTime.ParseExact(PlayerPrefs.GetString("showTimeForCRM", "19700101120000"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}
	
	//고객센터시간 갱신
	public static void SetShowTimeForCRM(DateTime showTIme)
	{
		showTimeForCRM = showTIme;
		// Written in the same pattern that GetPlayerPrefsData and GetShowTimeForCRM parse.
		PlayerPrefs.SetString("showTimeForCRM", showTIme.ToString("yyyyMMddHHmmss"));
	}
	
	//장착된 아이템 아이디 가져옴
	public static int GetEquipItemId(int slotNumber)
	{
		if(isGetData == true)
			return equipItemId[slotNumber];
		else
			return PlayerPrefs.GetInt("equipItemId" + slotNumber, -1);
	}
	
	//장착 아이템 아이디 저장
	public static void SetEquipItemId(int slotNumber, int itemId){
		equipItemId[slotNumber] = itemId;
		PlayerPrefs.SetInt("equipItemId" + slotNumber, itemId);
	}

	public static void SetCookieInfo(string s){
		cookie = s;
		PlayerPrefs.SetString("Cookie", cookie);
	}
	
	public static string GetCookieInfo(){
		if(isGetData == true)
			return cookie;
		else
			return PlayerPrefs.GetString("Cookie", string.Empty);
	}

	public static bool isValidCookieInfo()
	{
		// A cookie counts as valid when it is not the empty string, which is also the default when
		// none is stored.
		return (string.Empty != GetCookieInfo() ? true : false);
	}

	public static bool IsOnMusic(){
		if(isGetData == true)
			return musicOn == 1 ? true : false;
		else
			return PlayerPrefs.GetInt("MusicOn", 1) == 1 ? true : false;
	}
	
	public static void SetMusicOn(bool isON){
		
		musicOn = isON ? 1 : 0;
		PlayerPrefs.SetInt("MusicOn", musicOn);
	}
	
	public static bool IsOnSFX(){
		if(isGetData == true)
			return sfxOn == 1 ? true : false;
		else
			return PlayerPrefs.GetInt("SFXOn", 1) == 1 ? true : false;
	}
		
	public static void SetSFXOn(bool isON){
		sfxOn = isON ? 1 : 0;
		PlayerPrefs.SetInt("SFXOn", sfxOn);
	}
	
	//로그인
	//로그인 여부 체크(1은 로그인 했고, 0은 로그인 하지 못함)
	public static bool IsAlreadyLogin(){
		if(isGetData == true)
			return alreadyLogin == 1 ? true : false;
		else
			return PlayerPrefs.GetInt("AlreadyLogin", 0) == 1 ? true : false;
	}
	
	//로그인 여부 체크타입(UserType)
	public static UserType GetUserType(){
		if(isGetData == true)
			return (UserType)userType;
		else
			return (UserType)PlayerPrefs.GetInt("userType", 0);
	}
	
	//이미 로그인 했는지 여부 (자동 로그인)
	public static void SetAlreadyLogin(){
		PlayerPrefs.SetInt("AlreadyLogin", 1);
		alreadyLogin = 1;
	}
	
	//이미 로그인 했는지 여부 해지
	public static void ResetAlreadyLogin(){
		PlayerPrefs.SetInt("AlreadyLogin", 0);
		alreadyLogin = 0;
	}
	
	/// <summary>
	/// Stores the user type and also sets AlreadyLogin to 1 in both storage and cache.
	/// </summary>
	public static void LoginSuccess(UserType type){
		userType = (int)type;
		PlayerPrefs.SetInt("userType", userType);
		SetAlreadyLogin();
	}
	
	//Whether the story (Synopsys) was already seen
	public static bool IsSeenSynopsys(){
		// Not cached: it always reads PlayerPrefs, and RemovePlayerPrefs clears it back to unseen.
		return PlayerPrefs.GetInt("SeenSynopsys", 0) == 1;
	}

	public static void SetSeenSynopsys(){
		PlayerPrefs.SetInt("SeenSynopsys", 1);
	}
	
	public static string GetUniqueID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static void RemovePlayerPrefs()
	{
		// DeleteAll clears every key. The next line reads the field, which still holds the old
		// value, and writes it back through the property setter, so the unzip flag survives the
		// wipe.
		PlayerPrefs.DeleteAll();
		//로그인 초기화 하더라도 이 값은 지우면 안됨 - 부분 압축 해제 관련 된 것이기 때문에
		IsUnzipUnitAsset = isUnzipUnitAsset;//로그인 기록 초기화하더라도, 로딩 가속화 창 다시 안 뜨게 하려고


		// Clearing the gate before reloading makes GetPlayerPrefsData run again, refilling the
		// cache with defaults because storage is now empty apart from the unzip flag.
		isGetData = false;
		GetPlayerPrefsData();
	}

}
