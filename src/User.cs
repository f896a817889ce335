/*
 * Holds the signed-in player's state in the static myInfo and wraps the server calls that read or
 * change it. Request methods build a query dictionary, usually with an entities list made by
 * Util.CreateEntityReq that names the user fields wanted back. They post it through JSON.post and
 * pass the reply to the caller's callback, some adding logging, error popups or retry. JSON
 * payloads given to UpdateMyInfo create myInfo from the "user" object, then each sub-entity goes
 * to UserInfo or to a friend's FriendInfo by matching user id. FriendInfo holds the profile, equip
 * slot, tactic and stage that any player shows. UserInfo extends it with missions, achievements,
 * events, collections, wealth, messages, owned units, summons, items and friend lists, plus
 * timestamp checks that decide when to fetch again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SGuard;

public class User {
	
	/// <summary>
	/// Member names double as JSON keys through ToString(), and their order matters: UpdateMyInfo
	/// walks every member from userAchievement up to, but not including, outOfIndex, so a member
	/// added before outOfIndex joins that walk.
	/// </summary>
	public enum EntityName{
		user = 0,
		friends,
		friend,
		hasUnits,
		hasUnit,
		userAchievement,
		unitSlot,
		score,
		userStage,
		tactic,
		wealth,
		message,
		hasMissions,
		hasMission,

		/// <summary>
		/// End marker for the loop in UpdateMyInfo; it has to stay the last member.
		/// </summary>
		outOfIndex,
	}

	// The size of a profile picture that GetImgURL is asked for.
	public enum Image_Type{
		FacePhoto = 0,
	}
	
	#region User Methods
	
	#region User Private Members
	static Dictionary<string, int> tempCallFunctionByEntity;
	static Dictionary<string, int> tempAddDataFunctionByEntity;
	private static JSON.CallbackJSON requestCallBack;
	#endregion
	
	#region User Public Properties
	///User's Information
	public static UserInfo myInfo { get; private set; }
	#endregion

	
	#region User Public Methods
	
	/// <summary>
	/// Builds the six-entry respawn table for battle, one entry per unit slot index. In normal play
	/// each equipped non-summon slot gets a RespawnInfo with the unit's delay time and an energy
	/// cost from CommanderTable, scaled by the player's leadership tactic level; empty slots give
	/// null. When Synopsys.showSynopsys is set, a fixed line-up is used with the leadership level
	/// held at 20, and myInfo is not read at all.
	/// </summary>
	public static RespawnInfo[] GetRespawnInfos(){
		
		// The length 6 drives both loops; the normal branch reads unitSlots[i] for each index, so
		// the equip slot array must hold at least six entries.
		RespawnInfo[] respawnInfos = new RespawnInfo[6];
		
		if(!Synopsys.showSynopsys){
			for(int i=0; i < respawnInfos.Length; i++){
				if(myInfo.equipSlot.unitSlots[i]!=null ){
					RespawnInfo respawnInfo = null;
					// A summon unit in a slot yields a null entry even though the slot is filled,
					// so callers see the same null as for an empty slot.
					if(myInfo.equipSlot.unitSlots[i].unitData.unitType!=UnitData.UnitType.Summon){
						respawnInfo = new RespawnInfo(myInfo.equipSlot.unitSlots[i], myInfo.equipSlot.unitSlots[i].GetDelayTime(), CommanderTable.baseCommanderData.GetCalcUnitSpendEnergyForLeadershipLv(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.leadership), myInfo.equipSlot.unitSlots[i].GetSpendResource()));
					}
					respawnInfos[i] = respawnInfo;
				}else{
					respawnInfos[i] = null;
				}
			}
		}else{
			// Fixed six-unit line-up used only in synopsys mode, independent of the player's own
			// slots.
			Unit[] tempNoSummon = new Unit[]{new Unit(-1, 47, 50, 4, 0),new Unit(-1, 23, 50, 4, 0),new Unit(-1, 24, 50, 4, 0),new Unit(-1, 48, 50, 4, 0),new Unit(-1, 46, 50, 4, 0),new Unit(-1, 41, 50, 4, 0)};
			for(int i=0; i < respawnInfos.Length; i++){
				// The length check guards against this array being shorter than six; any index
				// past its end gets null.
				if(i < tempNoSummon.Length && tempNoSummon[i]!=null ){
					// Cost is computed as for a real slot, but with leadership level 20 in place
					// of the player's tactic level.
					respawnInfos[i] = new RespawnInfo(tempNoSummon[i], tempNoSummon[i].GetDelayTime(), CommanderTable.baseCommanderData.GetCalcUnitSpendEnergyForLeadershipLv(20, tempNoSummon[i].GetSpendResource()));
				}else{
					respawnInfos[i] = null;
				}
			}
		}
		
		return respawnInfos;
	}
	
	/// <summary>
	/// Gets the base camp object data.
	/// </summary>
	/// <returns>
	/// 현재 아군 거점 정보
	/// </returns>
	public static BaseCampObjectData GetBaseCampObjectData()
	{
		// A fresh object is filled on each call; nothing is cached between calls.
		BaseCampObjectData baseCampObjectData = new BaseCampObjectData(); 
		
		// In synopsys mode every stat uses TaticAttackPrice.Length as its level; otherwise each
		// stat reads the player's own tactic level.
		if(Synopsys.showSynopsys){
			// The seventh argument is max energy divided by the energy charged per tick; with a
			// max of 100 and 5 per tick it would be 20.
			baseCampObjectData.SetBaseData(CommanderTable.baseCommanderData.GetHitPointForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length), CommanderTable.baseCommanderData.GetAttackForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length), CommanderTable.baseCommanderData.GetSpecialAttackForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length), CommanderTable.baseCommanderData.attackAreaRange, CommanderTable.baseCommanderData.specialAttackAreaRange, 
				                               CommanderTable.baseCommanderData.GetMaxEnergyForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length), CommanderTable.baseCommanderData.GetMaxEnergyForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length)/CommanderTable.baseCommanderData.GetChargeEnergyForTickForLevel(CommanderTable.baseCommanderData.TaticAttackPrice.Length), CommanderTable.baseCommanderData.attackMaxCnt, CommanderTable.baseCommanderData.attackChargeTime);
		}else{
			// Attack and special attack are both looked up with the attack tactic level; the
			// energy ratio takes maxEnergy for the numerator and energyCharge for the denominator.
			baseCampObjectData.SetBaseData(CommanderTable.baseCommanderData.GetHitPointForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.hitPoint)), CommanderTable.baseCommanderData.GetAttackForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.attack)), CommanderTable.baseCommanderData.GetSpecialAttackForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.attack)), CommanderTable.baseCommanderData.attackAreaRange, CommanderTable.baseCommanderData.specialAttackAreaRange, 
				                               CommanderTable.baseCommanderData.GetMaxEnergyForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.maxEnergy)), CommanderTable.baseCommanderData.GetMaxEnergyForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.maxEnergy))/CommanderTable.baseCommanderData.GetChargeEnergyForTickForLevel(myInfo.tactic.GetTacticLevel(TacticsObjectData.TacticsType.energyCharge)), CommanderTable.baseCommanderData.attackMaxCnt, CommanderTable.baseCommanderData.attackChargeTime);
		}
		
		return baseCampObjectData;
	}
	
	/// <summary>
	/// Merges a server reply into the local model. The "user" object is applied first because it is
	/// the only step that can create myInfo; the later steps for userRecord, friends,
	/// friendRequests and friend are skipped while myInfo is still null. userInfo goes to
	/// OtherUserManager whatever myInfo holds. Last, each EntityName key from userAchievement
	/// onward goes to CheckSubData, which reads myInfo.id, so those keys need myInfo to exist.
	/// </summary>
	public static void UpdateMyInfo(JSONObject data){
		if(data.Get("user")!=null){
			// A later reply updates the existing object in place, so references held elsewhere
			// keep pointing at the live object.
			if(myInfo!=null){
				myInfo.Update(data.GetJSONObject("user"));
			}else{
				myInfo = new UserInfo(data.GetJSONObject("user"));
			}
		}

		// After the record changes, missions and achievements are re-evaluated so their clear
		// flags and pending-clear queues follow the new counts.
		if(data.Get("userRecord")!=null && myInfo!=null){
			myInfo.userRecord.Update(data.GetJSONObject("userRecord"));
			myInfo.CheckClearMissions();
			myInfo.CheckAchievementsClear();
		}

		if(data.Get("friends")!=null && myInfo!=null){
			myInfo.UpdateFriends(data.GetJSONList("friends"));
		}

		if(data.Get("friendRequests")!=null && myInfo!=null){
			myInfo.UpdateFriendRequests(data.GetJSONList("friendRequests"));
		}

		if(data.Get("friend")!=null && myInfo!=null){
			myInfo.UpdateFriend(data.GetJSONObject("friend"));
		}

		// Data of another player goes to OtherUserManager, not to myInfo.
		if(data.Get("userInfo")!=null){
			OtherUserManager.UpdateUserData(data.GetJSONObject("userInfo"));
		}

		// With the current enum this checks userAchievement, unitSlot, score, userStage, tactic,
		// wealth, message, hasMissions and hasMission, in that order.
		for(EntityName entityName = EntityName.userAchievement; entityName < EntityName.outOfIndex; entityName++){
			CheckSubData(entityName.ToString(), data);
		}
	}
	
	/// <summary>
	/// Reads one named entity from a reply and routes it to UpdateSubData together with the id of
	/// the user it belongs to. A userId in the payload decides the owner; without one the owner is
	/// the signed-in player. For a list, only the first element's userId is read and the whole list
	/// is attributed to that user; an empty list is ignored.
	/// </summary>
	public static void CheckSubData(string entityName, JSONObject data){
		if(data.Get(entityName)!=null){
			// A key ending in 's' (a plural name: hasMissions) is read as a list, any other key as a
			// single JSON object. The key's spelling decides the shape the payload must have.
			if(entityName[entityName.Length -1] != 's'){
				JSONObject entityData = data.GetJSONObject(entityName);
				
				int userId = -1;
				if(entityData.Get("userId") == null){//유저데이터에 포함됨.
					userId = myInfo.id;
				}else{
					userId = entityData.GetInt("userId");
				}

				if(entityData!=null){
					UpdateSubData(entityName, userId, entityData);
				}	
			}else{
				List<JSONObject> entityDatas = data.GetJSONList(entityName);
				if(entityDatas!=null && entityDatas.Count > 0){
					int userId = -1;
					if(entityDatas[0].Get("userId") == null){//유저데이터에 포함됨.
						userId = myInfo.id;
					}else{
						userId = entityDatas[0].GetInt("userId");
					}
					UpdateSubData(entityName, userId, null, entityDatas);
				}
			}
		}
	}
	
	/// <summary>
	/// Dispatches one entity by its key name. When userId is the player's own id the full set of
	/// keys applies: singular keys use entityData and plural keys use entityDatas, so a key must
	/// arrive in the matching parameter. For a user in myInfo.friends only unitSlot, userStage,
	/// userTactic and userRecord are applied. Any other user id, or a key with no case, is ignored
	/// without notice.
	/// </summary>
	public static void UpdateSubData(string entityName, int userId, JSONObject entityData = null, List<JSONObject> entityDatas = null){
		if(myInfo.id == userId){
			switch(entityName){
				case "userAchievement":myInfo.UpdateAchievement(entityData);break;
				case "userAchievements":myInfo.UpdateAchievements(entityDatas);break;
				case "event":myInfo.UpdateEvent(entityData);break;
				case "events":myInfo.UpdateEvents(entityDatas);break;
				case "unitSlot":myInfo.UpdateEquipSlot(entityData);break;
				case "userStage":myInfo.UpdateStage(entityData);break;
				case "userTactic":myInfo.UpdateTactic(entityData);break;
				case "wealth":myInfo.UpdateWealth(entityData);break;
				case "message":myInfo.UpdateMessage(entityData);break;
				case "messages":myInfo.UpdateMessages(entityDatas);break;
				case "hasUnit":myInfo.UpdatehasUnit(entityData);break;
				case "hasItem":myInfo.UpdatehasItem(entityData);break;
				case "hasItems":myInfo.UpdatehasItems(entityDatas);break;
				case "hasSummon":myInfo.UpdatehasSummon(entityData);break;
				case "hasSummons":myInfo.UpdatehasSummons(entityDatas);break;
				case "hasMission":myInfo.UpdateMission(entityData);break;
				case "hasMissions":myInfo.UpdateMissions(entityDatas);break;
				case "hasUnits":myInfo.UpdatehasUnits(entityDatas);break;
				// Same record refresh as in UpdateMyInfo: the record is merged first, then
				// missions and achievements are re-evaluated against it.
				case "userRecord":
					myInfo.userRecord.Update(entityData);
					myInfo.CheckClearMissions();
					myInfo.CheckAchievementsClear();
					break;
			}
		}else if(myInfo.friends.ContainsKey(userId)){
			switch(entityName){
				case "unitSlot":myInfo.friends[userId].UpdateEquipSlot(entityData);break;
				case "userStage":myInfo.friends[userId].UpdateStage(entityData);break;
				case "userTactic":myInfo.friends[userId].UpdateTactic(entityData);break;
				case "userRecord":myInfo.friends[userId].userRecord.Update(entityData);break;
			}
		}
		
	}
	
	/// <summary>
	/// Sends the push-notification switch to the user setup endpoint and asks for the user entity
	/// with all fields ("*") in the reply. The reply goes to callBack unchanged, with no popup or
	/// retry; a null callBack just drops it.
	/// </summary>
	public static void PushSetting(bool isOn, JSON.CallbackJSON callBack){
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*"}));

		string URLAddress = Config.URL_USER_SETUP;

		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("push", isOn);
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
	}

	/// <summary>
	/// Same request shape as PushSetting, with a "lang" value in place of "push". Nothing here
	/// applies the reply to myInfo.
	/// </summary>
	public static void LangSetting(string lang, JSON.CallbackJSON callBack){

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*"}));
		
		string URLAddress = Config.URL_USER_SETUP;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("lang", lang);
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
	}
	
	/// <summary>
	/// Registers this device as a user. Members send their account token as the password and others
	/// send the device id, so for guests the device id appears in both fields. The OS type is fixed
	/// to "android". No entities list is sent and the reply goes straight to callBack.
	/// </summary>
	public static void Register(JSON.CallbackJSON callBack){
		
		string deviceId = PlayerPrefsManager.GetUniqueID();
		string userType = Manager4Game.Instance.GetUserType.ToString();
		string username = Manager4Game.Instance.id;

		string osType = string.Empty;
		osType = "android";
		
		string lang = LangPack.langCode.ToString();

		string URLAddress = Config.URL_USER_REGISTER;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userType", userType);
		query.Add("username", username);
		query.Add("deviceId", deviceId);
		query.Add("password", Manager4Game.Instance.isMember ? Manager4Game.Instance.user.token : deviceId);
		query.Add("osType", osType);
		query.Add("lang", lang);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
		
	}

	/// <summary>
	/// Changes the display name; only the fullName field of the user entity is requested back, and
	/// the reply is passed on without being merged here.
	/// </summary>
	public static void UpdateName(string name, JSON.CallbackJSON callBack){
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"fullName"}));

		string URLAddress = Config.URL_USER_UPDATE;

		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("fullName", name);
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
	}

	/// <summary>
	/// Claims an ad reward by id, asking for all user fields plus wealth and userAchievements
	/// (EntityName.userAchievement with an "s" appended) in the reply.
	/// </summary>
	public static void RequestADReward(string id, JSON.CallbackJSON callBack){
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", User.EntityName.wealth.ToString(), User.EntityName.userAchievement + "s"}));

		string URLAddress = Config.URL_AD_REWARD;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("id", id);
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
	}

	/// <summary>
	/// Posts to the stage redraw endpoint for the current Stage.selectStageData, which must be set,
	/// and asks for all user fields, wealth, userAchievements, hasItems and unitCollects back.
	/// </summary>
	public static void RetryResult(JSON.CallbackJSON callBack){
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", User.EntityName.wealth.ToString(), User.EntityName.userAchievement + "s", "hasItems", "unitCollects"}));

		string URLAddress = Config.URL_STAGE_REDRAW;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("stageId", Stage.selectStageData.stageID);
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
			if(callBack!=null){
				callBack(httpStatus, result);
			}
		}));
	}

	/// <summary>
	/// Logs in with the same credentials as Login. Compared with Login it sends no entities or
	/// profileURL, leaves EFC and the refresh stamps untouched and logs nothing.
	/// </summary>
	public static void RetryAuth(JSON.CallbackJSON callBack){
	
		string deviceId = PlayerPrefsManager.GetUniqueID();
		string userType = Manager4Game.Instance.GetUserType.ToString();
		string username = Manager4Game.Instance.id;

		string osType = string.Empty;
		osType = "android";
		string lang = LangPack.langCode.ToString();

		string URLAddress = Config.URL_USER_LOGIN;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userType", userType);
		query.Add("username", username);
		query.Add("deviceId", deviceId);
		query.Add("osType", osType);
		query.Add("currentVersion", Config.CURRENT_GAME_VERSION);
		query.Add("deviceToken", PushManager.deviceToken );
		query.Add("password", Manager4Game.Instance.isMember ? Manager4Game.Instance.user.token : deviceId);
		query.Add("lang", lang );
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(callBack!=null){
				callBack(httpStatus, data);
			}
		}));
	}
	
	/// <summary>
	/// Signs in and asks for all user fields plus unitSlot and hasUnits. EFC.ResetInited runs at
	/// request time, before the post, not on success. When the reply arrives, myInfo's per-lobby
	/// refresh stamps are cleared first whatever the status, so every lobby screen fetches again; a
	/// successful OK reply also logs a Login event. callBack always receives the reply last.
	/// </summary>
	public static void Login(JSON.CallbackJSON callBack){
		
		string deviceId = PlayerPrefsManager.GetUniqueID();
		string userType = Manager4Game.Instance.GetUserType.ToString();
		string username = Manager4Game.Instance.id;

		string osType = string.Empty;
		osType = "android";
		
		string lang = LangPack.langCode.ToString();

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", "unitSlot", "hasUnits"}));

		EFC.ResetInited();

		string URLAddress = Config.URL_USER_LOGIN;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userType", userType);
		query.Add("username", username);
		query.Add("deviceId", deviceId);
		query.Add("osType", osType);
		query.Add("currentVersion", Config.CURRENT_GAME_VERSION);
		query.Add("deviceToken", PushManager.deviceToken );
		query.Add("password", Manager4Game.Instance.isMember ? Manager4Game.Instance.user.token : deviceId);
		query.Add("profileURL",  Manager4Game.Instance.isMember ? Manager4Game.Instance.user.profileURL : string.Empty);
		query.Add("lang", lang );
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			// Runs before the status checks, so even a failed login drops the refresh stamps of an
			// existing myInfo.
			if(myInfo!=null){myInfo.ClearUpdateTimes();}
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					#region LOG
					SendLog.LogType logType = SendLog.LogType.Login;
					Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
					itemsInfo.Add("userID", Manager4Game.Instance.id);
					itemsInfo.Add("clientID", Config.CURRENT_BUILD_ID);
					itemsInfo.Add("osType", osType);
					// myInfo.fullname is read here, so myInfo must already be set when a
					// successful reply arrives; nothing in this callback creates it.
					itemsInfo.Add("userName", myInfo.fullname);
					SendLog.Send(logType, itemsInfo);
					#endregion
				}

			}

			if(callBack!=null){
				callBack(httpStatus, data);
			}
		}));
	}

	/// <summary>
	/// Clears myInfo before the request goes out, so code reading User.myInfo sees null from this
	/// point on whatever the server answers. On a successful OK reply the session is torn down in
	/// order: game manager logout, EFC reset, stored login flag reset, unused assets unloaded, a
	/// garbage collection, then the title scene. A failed reply shows the server message in a
	/// warning popup and a transport failure shows the connection error popup; no retry is offered.
	/// </summary>
	public static void Logout(){

		myInfo = null;

		#region loby.js 호출 부분

		string URLAddress = Config.URL_USER_LOOUT;

		Dictionary<string, object> query = new Dictionary<string, object>();
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus == HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					Manager4Game.Instance.Logout();
					EFC.ResetInited();
					PlayerPrefsManager.ResetAlreadyLogin();
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
					SceneManager.LoadLobbySceneToTitle();
				}else{
					// The error text comes from an "error" object's message, else from the first
					// entry of an "error" list; with neither, it stays empty and the popup shows
					// an empty string.
					string errorMessage = string.Empty;
					if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					InfoPopup.ShowWarningPopup(errorMessage);
				}
			}else{
				ConnectErrorPopup.Show();
			}
		}));
		#endregion
	}
	
	#region LOG GameStart

	/// <summary>
	/// Starts the selected stage and asks for the fields battle needs. Stage ids above 2000 go to
	/// the EFC start endpoint with round = stageId % 2000, so 2007 gives round 7; lower ids use the
	/// normal stage endpoint. The query carries the equipped item ids (left out when there are
	/// none), the equipped summon, and either a friend helper or a product helper. After any reply
	/// isNewSummon is cleared, and an OK status logs a GameStart event even when success is false.
	/// </summary>
	public static void GameStart(JSON.CallbackJSON callBack = null)
	{
		Dictionary<string, object> query = new Dictionary<string, object>();
		
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		// rq collects the field list for the user entity; plain strings and nested CreateEntityReq
		// dictionaries can be mixed in it.
		List<object> rq = new List<object>();
		rq.Add("*");
		rq.Add("wealth");
		rq.Add("hasItems");
		rq.Add("hasSummons");

		string URLAddress = Config.URL_STAGE_START;
		if(Stage.selectStageData.stageID > 2000){
			URLAddress = Config.URL_EFC_START;
			query.Add("round", Stage.selectStageData.stageID%2000);
		}


		query.Add("stageId", Stage.selectStageData.stageID);
		List<int> items = new List<int>();
		// Empty item slots are skipped, so the id list keeps slot order but not slot positions.
		foreach(Item iData in myInfo.equipSlot.itemSlots){
			if(iData!=null){items.Add(iData.itemId);}
		}
		
		if(items.Count > 0){
			query.Add("items", items.ToArray());
		}
		
		
		if(myInfo.equipSlot.summonSlot!=null){
			query.Add("hasSummonId", myInfo.equipSlot.summonSlot.id);
		}
		
		if(myInfo.equipSlot.helperSlot!=null){
			// A FriendInfo helper sends friendId and also requests that friend's data with
			// userStage; any other helper is cast to ProductData, so helperSlot may hold only one
			// of these two types.
			if(myInfo.equipSlot.helperSlot is FriendInfo){
				query.Add("friendId", ((FriendInfo)myInfo.equipSlot.helperSlot).id);
				rq.Add(Util.CreateEntityReq(User.EntityName.friend.ToString(), ((FriendInfo)myInfo.equipSlot.helperSlot).id, new object[]{"*", User.EntityName.userStage.ToString()}));
			}else{
				query.Add("productId", ((ProductData)myInfo.equipSlot.helperSlot).id);
			}
		}


		// userRecord is requested as a nested entity limited to its buyItemCount field.
		rq.Add(Util.CreateEntityReq("userRecord", -1, new object[]{"buyItemCount"}));

		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, rq.ToArray()));
		query.Add("entities", entities);
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				#region LOG
				System.Text.StringBuilder equipSlot = new System.Text.StringBuilder();
				// The log lists unit ids in slot order with -1 for an empty slot, for example
				// "23,-1,47".
				for(int i=0; i < myInfo.equipSlot.unitSlots.Length; i++){
					if(i!=0){equipSlot.Append(",");}
					equipSlot.Append(myInfo.equipSlot.unitSlots[i]!=null ? myInfo.equipSlot.unitSlots[i].unitID : -1);
				}
				
				System.Text.StringBuilder selectItem = new System.Text.StringBuilder();
				for(int i=0; i < items.Count; i++){
					if(i!=0){selectItem.Append(",");}
					selectItem.Append(items[i]);
				}
				
				SendLog.LogType logType = SendLog.LogType.GameStart;
				Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
				itemsInfo.Add("userID", Manager4Game.Instance.id);
				itemsInfo.Add("equipSlot", equipSlot.ToString());
				itemsInfo.Add("selectItem", selectItem.ToString());
				itemsInfo.Add("isEFC", Stage.selectStageData.stageID > 2000 ? "true" : "false");
				itemsInfo.Add("stageID", Stage.selectStageData.stageID.ToString());
				itemsInfo.Add("useSummon", myInfo.equipSlot.summonSlot!=null ? myInfo.equipSlot.summonSlot.unitID.ToString() : "-1");
				// Whether a friend or a product helper was used is read from the query keys set
				// above, so the log matches what was actually sent.
				itemsInfo.Add("useFriendID", query.ContainsKey("friendId") ? ((FriendInfo)myInfo.equipSlot.helperSlot).id.ToString() : "-1");
				itemsInfo.Add("useNPCProductID", query.ContainsKey("productId") ? ((ProductData)myInfo.equipSlot.helperSlot).id.ToString() : "-1");
				SendLog.Send(logType, itemsInfo);
				#endregion
				
			}
			
			// Runs for any reply, success or not, as long as myInfo still exists.
			if(myInfo!=null){myInfo.isNewSummon = false;}

			if(callBack!=null){
				callBack(httpStatus, data);
			}
		}));
	}
	#endregion
	#region LOG GameEnd
	/// <summary>
	/// Reports the end of the selected stage. A win asks for userAchievements and the winCount
	/// record field; a loss leaves out achievements and asks for loseCount instead. For EFC stages
	/// (id above 2000) the raw clearTime and the round are sent, the efc entity is requested, and
	/// the EFC lobby stamp is dropped so that screen fetches again. Other stages send clearSecond,
	/// the time rounded up to whole seconds.
	/// </summary>
	public static void GameEnd(bool isWin, int captureCount,  int[] usedItems, bool gmSuccess, long clearTime, JSON.CallbackJSON callBack = null){
		

		List<Dictionary<string, object>>entities = new List<Dictionary<string, object>>();
		if(isWin){
			entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", "wealth", User.EntityName.userAchievement+"s", User.EntityName.unitSlot.ToString(), "hasItems", "hasSummons", User.EntityName.userStage.ToString(), "unitCollects", Util.CreateEntityReq("userRecord", -1, new object[]{"playCount", "winCount", "captureCount", "obtainGold"})}));
		}else{
			entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", "wealth", User.EntityName.unitSlot.ToString(), "hasItems", "hasSummons", User.EntityName.userStage.ToString(), "unitCollects", Util.CreateEntityReq("userRecord", -1, new object[]{"playCount", "loseCount", "captureCount", "obtainGold"})}));
		}
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("stageId", Stage.selectStageData.stageID);

		string URLAddress = Config.URL_STAGE_END;
		if(Stage.selectStageData.stageID > 2000){
			URLAddress = Config.URL_EFC_END;
			query.Add("round", Stage.selectStageData.stageID%2000);
			query.Add("clearTime", clearTime);

			entities.Add(Util.CreateEntityReq("efc", -1, new object[]{"*"}));
			// Dropping the stamp makes UpdateDetailInfo(LobbyState.EFC) treat the next visit as a
			// first visit and fetch at once.
			myInfo.ResetUpdateTimes(LobbyUIManager.LobbyState.EFC);
		}else{
			// clearTime is treated as milliseconds: 61500 becomes 61.5 and rounds up to 62, while
			// an exact 60000 stays 60.
			query.Add("clearSecond", Mathf.CeilToInt((float)clearTime/1000f));
		}

		query.Add("success", isWin);
		query.Add("captureCount", captureCount);
		query.Add("usedItems", usedItems);
		query.Add("gmSuccess", gmSuccess);
		query.Add("entities", entities);

		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				#region LOG
				System.Text.StringBuilder usedItemsInfo = new System.Text.StringBuilder();
				// usedItems is read inside the callback, so it must not be null; the log joins its
				// ids with commas.
				for(int i=0; i < usedItems.Length; i++){
					if(i!=0){usedItemsInfo.Append(",");}
					usedItemsInfo.Append(usedItems[i]);
				}
				
				
				SendLog.LogType logType = SendLog.LogType.GameEnd;
				Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
				itemsInfo.Add("userID", Manager4Game.Instance.id);
				itemsInfo.Add("isEFC", Stage.selectStageData.stageID > 2000 ? "true" : "false");
				itemsInfo.Add("stageID", Stage.selectStageData.stageID.ToString());
				itemsInfo.Add("useItem", usedItemsInfo.ToString());
				itemsInfo.Add("gmSuccess", gmSuccess ? "true" : "false");
				itemsInfo.Add("captureCount", captureCount.ToString());
				itemsInfo.Add("stageClear", isWin ? "true" : "false");
				SendLog.Send(logType, itemsInfo);
				#endregion
				
			}
			
			if(callBack!=null){
				callBack(httpStatus, data);
			}
		}));
	}
	#endregion
	
	/// <summary>
	/// Generic fetch of the given entity list. On an OK reply with success the callback gets the
	/// reply; with success false a warning popup shows the server message and the callback still
	/// gets the reply. On a transport failure a retry popup either resends the same list through
	/// this method or, on cancel, hands the failed status to the callback. Each attempt calls the
	/// callback at most once.
	/// </summary>
	public static void RequestEntity(List<Dictionary<string, object>> entities, JSON.CallbackJSON callBack = null){
		string URLAddress = Config.URL_ENTITY;
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("entities", entities);

		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					string errorMessage = string.Empty;
					if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					RequestEntity(entities, callBack);
				},()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));
	}

	/// <summary>
	/// Same request as RequestEntity, but with no way out: a server-side failure and a transport
	/// failure both end in a retry popup with no cancel action, and the callback runs only after a
	/// successful reply. A caller waiting on the callback therefore waits until the request
	/// succeeds.
	/// </summary>
	public static void RequestEntity_NotCancel(List<Dictionary<string, object>> entities, JSON.CallbackJSON callBack = null){
		string URLAddress = Config.URL_ENTITY;
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("entities", entities);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{					
					string errorMessage = string.Empty;
					if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					InfoPopup.ShowWarningPopup(errorMessage);
					// The warning is shown first and then the retry popup, so a rejected request
					// is sent again unchanged on retry.
					ConnectErrorPopup.ShowRetryPopup(()=>{
						RequestEntity_NotCancel(entities, callBack);
					});
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					RequestEntity_NotCancel(entities, callBack);
				});
			}
		}));
	}

	/// <summary>
	/// Single-entity variant: builds one entity from name, id, field list and an extra query
	/// through Util.CreateEntityReq, posts it to the entity endpoint and follows the same success,
	/// failure and retry rules as the list version. A retry rebuilds the request from the same
	/// arguments.
	/// </summary>
	public static void RequestEntity(string entityName, int id, object[] fieldName, Dictionary<string, object>query, JSON.CallbackJSON callBack = null){
		List<Dictionary<string, object>>entities = new List<Dictionary<string, object>>();
		
		entities.Add(Util.CreateEntityReq(entityName, id, fieldName, query));
		
		string URLAddress = Config.URL_ENTITY;
		Dictionary<string, object> requestBody = new Dictionary<string, object>();
		requestBody.Add("entities", entities);
		
		JSON.post(URLAddress, requestBody, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					
					string errorMessage = string.Empty;
					if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					RequestEntity(entityName, id, fieldName, query, callBack);
				},()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));
	}

	/// <summary>
	/// Removes a friend and asks for the refreshed friends list (each friend with userStage) and
	/// friendRequests. The error text prefers a localized LangPack entry named "ErrorMessage" plus
	/// the status code, so status 403 looks up "ErrorMessage403", and falls back to the server's
	/// error object or list. On success a FriendDelete event is logged and requested is set on the
	/// given FriendInfo.
	/// </summary>
	public static void DeleteFriend(FriendInfo user, JSON.CallbackJSON callBack = null){

		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"id", Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}), Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"})}));

		string URLAddress = Config.URL_FRIEND_DELETE;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userId", user.id);
		query.Add("entities", entities);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					#region FriendShipLOG
					SendLog.LogType logType = SendLog.LogType.FriendDelete;
					Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
					itemsInfo.Add("userID", Manager4Game.Instance.id);
					itemsInfo.Add("friendID", user.id.ToString());
					SendLog.Send(logType, itemsInfo);
					#endregion
					user.requested = true;
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					string errorMessage = string.Empty;
					if(LangPack.ContainsKey(string.Format("ErrorMessage{0}",statusCode))){
						errorMessage = LangPack.Get(string.Format("ErrorMessage{0}",statusCode));
					}else if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					DeleteFriend(user, callBack);
				}, ()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));
	}

	/// <summary>
	/// Sends a friend request for user.id. No entities are requested, so the local friend lists are
	/// not refreshed from this reply. Success logs a FriendRequest event and marks the target as
	/// requested; errors and retry follow the same rules as DeleteFriend.
	/// </summary>
	public static void RequestFriend(FriendInfo user, JSON.CallbackJSON callBack = null){

		string URLAddress = Config.URL_FRIEND_REQUEST;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userId", user.id);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					#region FriendShipLOG
					SendLog.LogType logType = SendLog.LogType.FriendRequest;
					Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
					itemsInfo.Add("userID", Manager4Game.Instance.id);
					itemsInfo.Add("friendID", user.id.ToString());
					SendLog.Send(logType, itemsInfo);
					#endregion
					user.requested = true;
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					string errorMessage = string.Empty;
					if(LangPack.ContainsKey(string.Format("ErrorMessage{0}",statusCode))){
						errorMessage = LangPack.Get(string.Format("ErrorMessage{0}",statusCode));
					}else if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					RequestFriend(user, callBack);
				}, ()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));
	}

	/// <summary>
	/// Adds user as a friend and requests the same refreshed friends and friendRequests lists as
	/// DeleteFriend. Unlike the other friend calls it sends no log; success sets requested on the
	/// given object.
	/// </summary>
	public static void AddFriend(FriendInfo user, JSON.CallbackJSON callBack = null){
		
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"id", Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}), Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"})}));

		string URLAddress = Config.URL_FRIEND_ADD;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("userId", user.id);
		query.Add("entities", entities);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					user.requested = true;
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					string errorMessage = string.Empty;
					if(LangPack.ContainsKey(string.Format("ErrorMessage{0}",statusCode))){
						errorMessage = LangPack.Get(string.Format("ErrorMessage{0}",statusCode));
					}else if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					AddFriend(user, callBack);
				}, ()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));

	}

	/// <summary>
	/// Answers a pending request by user.requestId rather than by user id. Accepting asks for both
	/// the friends list and friendRequests back; declining asks only for friendRequests. In both
	/// cases a successful reply logs FriendAccept with the other user's id.
	/// </summary>
	public static void AcceptFriendRequest(FriendInfo user, bool accept, JSON.CallbackJSON callBack = null){
		
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		if(accept)
			entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"id", Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}), Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"})}));
		else
			entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"id", Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"})}));

		string URLAddress = Config.URL_FRIEND_ACCEPT;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("requestId", user.requestId);
		query.Add("accept", accept);
		query.Add("entities", entities);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(httpStatus==HttpManager.HttpStatus.Ok){
				bool success = data.GetBoolean("success");
				int statusCode = data.GetInt("status");
				if(success){
					#region FriendShipLOG
					SendLog.LogType logType = SendLog.LogType.FriendAccept;
					Dictionary<string, string> itemsInfo = new Dictionary<string, string>();
					itemsInfo.Add("userID", Manager4Game.Instance.id);
					itemsInfo.Add("friendID", user.id.ToString());
					SendLog.Send(logType, itemsInfo);
					#endregion
					user.requested = true;
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}else{
					string errorMessage = string.Empty;
					if(LangPack.ContainsKey(string.Format("ErrorMessage{0}",statusCode))){
						errorMessage = LangPack.Get(string.Format("ErrorMessage{0}",statusCode));
					}else if(data.GetJSONObject("error")!=null ){
						errorMessage = data.GetJSONObject("error").GetString("message");
					}else if(data.GetJSONList("error")!=null){
						List<JSONObject> errors = data.GetJSONList("error");
						if(errors.Count > 0){
							errorMessage = errors[0].GetString("message");
						}
					}
					
					InfoPopup.ShowWarningPopup(errorMessage);
					if(callBack!=null){
						callBack(httpStatus, data);
					}
				}
			}else{
				ConnectErrorPopup.ShowRetryPopup(()=>{
					AcceptFriendRequest(user, accept, callBack);
				}, ()=>{
					if(callBack != null){
						callBack(httpStatus, data);
					}
				});
			}
		}));
	}
	/// <summary>
	/// Claims the reward of a collection group by collectId and asks for wealth, hasItems,
	/// unitCollects and userCollects. The reply is passed through with no popup or retry.
	/// </summary>
	public static void RequestCollectReward(int collectId, JSON.CallbackJSON callBack = null){
		List<Dictionary<string, object>>entities = new List<Dictionary<string, object>>();
		
		entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"id", "wealth", "hasItems", "unitCollects", "userCollects"}));

		string URLAddress = Config.URL_USER_COLLECT;
		
		Dictionary<string, object> query = new Dictionary<string, object>();
		query.Add("collectId", collectId);
		query.Add("entities", entities);
		
		JSON.post(URLAddress, query, ((HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if(callBack!=null){
				callBack(httpStatus, data);
			}
		}));
	}

	#endregion
	#endregion

	#region User SubClass

	#region FriendInfo SubClass
	/// <summary>
	/// Profile and battle setup of any player, built from or merged with a server JSON object. Init
	/// sets every field from the payload, with a default for each missing key; Update overwrites
	/// only the fields whose key is present. Both end in SubDataUpdate, which routes nested
	/// unitSlot, userStage and userTactic objects to their holders. UserInfo derives from this
	/// class and overrides Init, Update, SubDataUpdate, UpdateEquipSlot and UpdateDetailInfo.
	/// </summary>
	[Serializable]
	public class FriendInfo : Entity{
		/// <summary>
		/// Set to true by the friend request, add, accept and delete calls after a successful
		/// reply, and read from a payload's "requested" key.
		/// </summary>
		public bool requested = false;
		#region 남의 정보를 보기 위한 정보 강화 
		protected int m_maximumClearRound;//보스 클리어 라운드 수, -1은 보스 미도전, 0은 보스 도전 중, 10 이상은 보스 클리어
		protected long m_maximumClearTime;//보스 클리어 시간
		
		public int localRanking;//지역에서 내 순위
		public Record userRecord = new Record();//4.유닛 생산 수와 성공 수 / 5.스테이지 도전 수와 승리 횟수 / 6.EFC 월드 도전 수와 보스 도전 횟수 / 7.유닛 강화시도 횟수와 획득한 초안 개수 / 25.아이템구매 개수 / 50.스테이지에서 획득한 초안 개수
		public CRM crm = new CRM();
		#endregion

		/// <summary>
		/// The level is stored in a CSecureVar and read and written only through the level
		/// property.
		/// </summary>
		protected CSecureVar<int> se_level = new CSecureVar<int>();

		/// <summary>
		/// These holders start as empty objects, so the Update methods below normally take their
		/// merge branch.
		/// </summary>
		protected EquipSlot m_unitSlot = new EquipSlot();
		protected Tactic m_tactic = new Tactic();
		protected Stage m_stage = new Stage();

		/// <summary>
		/// With null data the object keeps its field defaults until Init or Update is called.
		/// </summary>
		public FriendInfo(JSONObject data = null):base(){
			if(data!=null){
				Init(data);
			}
		}
		#region FriendInfo Public Properties
		public int id { get; protected set;}
		public string username { get; protected set;}

		public string vkId { get; protected set;}
		public string vkPhoto { get; protected set;}
		
		public string fullname {get; protected set;}
		/// <summary>
		/// Returns fullname cut to maxLength characters plus "..." when it is longer; maxLength 5
		/// turns "Commander" into "Comma...". A maxLength of zero or below returns the name
		/// unchanged.
		/// </summary>
		public string GetUserName(int maxLength = -1){
			if(maxLength > 0){
				StringBuilder userName = new StringBuilder();
				userName.Append(this.fullname);
				
				if(userName.Length > maxLength){
					userName.Remove(maxLength, userName.Length - maxLength);
					userName.Append("...");
				}
				return userName.ToString();
			}
			return fullname;
		}

		public int level {
			get{
				return se_level.Get();
			}
			protected set{
				se_level.Set(value);
			}
		}
		
		public int exp { get; protected set; }
		public UserType userType{ get; protected set;}

		public int profileUnitId { get; protected set; }
		public string profileURL { get; protected set; }

		public string deviceId { get; protected set;}
		public DateTime lastUpdated { get; protected set; }
		public DateTime lastCall { get; protected set; }
		public DateTime lastFriendShip { get; protected set; }
		public DateTime lastDetailInfoUpdated { get; protected set; }
		
		public int maximumClearRound {
			get{
				return m_maximumClearRound;
			}
			protected set{
				m_maximumClearRound = value;
			}
		}
		
		public long maximumClearTime{
			get{
				return m_maximumClearTime;
			}
			protected set{
				m_maximumClearTime = value;
			}
		}
		public int rank { get; protected set; }
		public int requestId { get; protected set; }
		
		public EquipSlot equipSlot{
			get{
				return m_unitSlot;
			}
		}
		/// <summary>
		/// Builds the slot from data only when it is null and otherwise merges data into the
		/// existing object; UserInfo overrides this to pass its owned units along.
		/// </summary>
		public virtual void UpdateEquipSlot(JSONObject data){
			if(m_unitSlot == null){
				m_unitSlot = new EquipSlot(data);
			}else{
				m_unitSlot.Update(data);
			}
		}
		
		public Tactic tactic{
			get{
				return m_tactic;
			}
		}
		public virtual void UpdateTactic(JSONObject data){
			if(m_tactic == null){
				m_tactic.Init(data);
			}else{
				m_tactic.Update(data);
			}
		}
		
		public Stage stage{
			get{
				return m_stage;
			}
		}
		public virtual void UpdateStage(JSONObject data){
			if(m_stage == null){
				m_stage = new Stage(data);
			}else{
				m_stage.Update(data);
			}
		}
		
		/// <summary>
		/// Loads the thumbnail of the unit chosen as profile picture from the character texture
		/// bundle, by that unit's model and skin. When UnitTable.GetUnitData gives null, as for the
		/// default profileUnitId of -1, the default photo texture is loaded instead.
		/// </summary>
		public Texture2D GetProfilTexture(){
			Texture2D texture = null;
			UnitData uData = UnitTable.GetUnitData(profileUnitId);
			if(uData!=null){
				texture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}",uData.model, uData.skin));				
			}else{
				texture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, "UITexture/photo_default");
			}
			return texture;
		}
		
		/// <summary>
		/// Facebook graph URLs asking for the large picture are rewritten to ask for a 128 by 128
		/// normal picture; any other URL is returned as it is. profileURL must not be null here,
		/// and Init defaults it to an empty string.
		/// </summary>
		public string GetImgURL(int size = 0){
			if(profileURL.Contains("http://graph.facebook.com/")){
				return profileURL.Replace("picture?type=large","picture?&height=128&type=normal&width=128");
			}else{ 
				return profileURL;
			}
		}
		#endregion
		
		#region FriendInfo Public Methods
		/// <summary>
		/// Full initialization: every field is set, using the default shown whenever a key is
		/// missing. Dates are parsed as yyyyMMddHHmmss in the invariant culture. Missing lastCall
		/// and lastFriendShip default to one and twenty-four hours before Timef.time, which makes
		/// RemainCallTime and RemainFriendPointTime start at about zero.
		/// </summary>
		public override void Init(JSONObject data){
			id = data.GetInt("id", -1);
			username = data.GetString("username", string.Empty);
			fullname = data.GetString("fullName", string.Empty);
			vkId = data.GetString("vkId", string.Empty);
			vkPhoto = data.GetString("vkPhoto", string.Empty);
			level = data.GetInt("level", 1);
			exp = data.GetInt("exp", 0);
			userType = Util.Parse<UserType>(data.GetString("userType", UserType.guest.ToString())); 
			// A missing deviceId takes this device's own id.
			deviceId = data.GetString("deviceId", PlayerPrefsManager.GetUniqueID());

			profileUnitId = data.GetInt("profileUnitId", -1);
			profileURL = data.GetString("profileURL", string.Empty);
			
			lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			lastCall = DateTime.ParseExact(data.GetString("lastCall", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip", Timef.time.AddHours(-24).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			maximumClearRound = data.GetInt("maximumClearRound", -1);
			maximumClearTime = data.GetLong("maximumClearTime");
			rank = data.GetInt("rank", -1);
			requestId = data.GetInt("requestId", -1);
			requested = data.GetBoolean("requested", false);
			
			// Set an hour back so the first UpdateDetailInfo finds it older than five minutes and
			// fetches.
			lastDetailInfoUpdated = Timef.time.AddHours(-1);;
			SubDataUpdate(data);
		}
		
		/// <summary>
		/// Partial merge: each field changes only when its key is present, so a reply carrying a
		/// few fields leaves the rest as they were. Date keys are parsed with the same format as in
		/// Init.
		/// </summary>
		public override void Update(JSONObject data){
			if(data.Get("id")!=null){
				id = data.GetInt("id");
			}
			
			if(data.Get("username")!=null){
				username = data.GetString("username");
			}
			
			if(data.Get("fullName")!=null){
				fullname = data.GetString("fullName");
			}
			
			if(data.Get("vkId")!=null){
				vkId = data.GetString("vkId", string.Empty);
			}
			
			if(data.Get("vkPhoto")!=null){
				vkPhoto = data.GetString("vkPhoto", string.Empty);
			}

			if(data.Get("profileURL")!=null){
				profileURL = data.GetString("profileURL");
			}

			if(data.Get("level")!=null){
				level = data.GetInt("level");
			}
			
			if(data.Get("exp")!=null){
				exp = data.GetInt("exp");
			}

			if(data.Get("deviceId")!=null){
				deviceId = data.GetString("deviceId");
			}

			if(data.Get("lastUpdated")!=null){
				lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			
			if(data.Get("lastCall")!=null){
				lastCall = DateTime.ParseExact(data.GetString("lastCall", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			
			if(data.Get("lastFriendShip")!=null){
				lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip", Timef.time.AddHours(-24).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}

			if(data.Get("userType")!=null){
				userType = Util.Parse<UserType>(data.GetString("userType"));
			}

			if(data.Get("maximumClearRound")!=null){
				maximumClearRound = data.GetInt("maximumClearRound", -1);
			}
			
			if(data.Get("maximumClearTime")!=null){
				maximumClearTime = data.GetLong("maximumClearTime");
			}
			
			if(data.Get("rank")!=null){
				rank = data.GetInt("rank", -1);
			}

			if(data.Get("requestId")!=null){
				requestId = data.GetInt("requestId", -1);
			}

			if(data.Get("requested")!=null){
				requested = data.GetBoolean("requested", false);
			}
			
			SubDataUpdate(data);
		}

		/// <summary>
		/// Handles the nested entities a user object can carry; FriendInfo knows only slot, stage
		/// and tactic, and UserInfo overrides this with its full list.
		/// </summary>
		protected virtual void SubDataUpdate(JSONObject data){
			if(data.Get(EntityName.unitSlot.ToString())!=null){
				UpdateEquipSlot(data.GetJSONObject(EntityName.unitSlot.ToString()));
			}
			
			if(data.Get(EntityName.userStage.ToString())!=null){
				UpdateStage(data.GetJSONObject(EntityName.userStage.ToString()));
			}
			
			if(data.Get("userTactic")!=null){
				UpdateTactic(data.GetJSONObject("userTactic"));
			}
		}
		
		/// <summary>
		/// Fetches this player's stage and unit slot when forced, when the slot holds no units, or
		/// when more than five minutes have passed. Ticks/10000 turns ticks into milliseconds, so
		/// the limit is 5 * 60 * 1000 = 300000 ms. A user found in myInfo.friends is requested as
		/// "friend", anyone else as "userInfo". Only the timestamp is moved here, and only on
		/// success; the reply itself is not merged in this method. When no fetch is needed the
		/// callback gets true at once.
		/// </summary>
		public virtual void UpdateDetailInfo(Action<bool> callBack = null, bool isforced = false){
			
			if(isforced || m_unitSlot.isUnitSlotEmpty() || Timef.time.Ticks/10000 - lastDetailInfoUpdated.Ticks/10000 > 5 * 60 * 1000//5분 이상 경과시
			){
				
				User.RequestEntity((User.myInfo != null && User.myInfo.friends.ContainsKey(id)) ? User.EntityName.friend.ToString() : "userInfo", id, new object[]{"id", User.EntityName.userStage.ToString(), User.EntityName.unitSlot.ToString()}, null,(
				(HttpManager.HttpStatus httpStatus, JSONObject result) => {
					if(httpStatus == HttpManager.HttpStatus.Ok){
						bool success = result.GetBoolean("success");
						int statusCode = result.GetInt("status");
						if(success){
							lastDetailInfoUpdated = Timef.time;
						}
						if(callBack != null){
							callBack(success);
						}
					}else{
						if(callBack != null){
							callBack(false);
						}
					}
				}));
			}else if(callBack != null){
				callBack(true);
				
			}
		}

		/// <summary>
		/// Milliseconds until one hour after lastCall, negative once that hour has passed; with
		/// lastCall at 10:00 and Timef.time at 10:20 it returns 2,400,000.
		/// </summary>
		public long RemainCallTime(){
			return (lastCall.AddHours(1).Ticks/10000) - (Timef.time.Ticks/10000);
		}
		/// <summary>
		/// Same as RemainCallTime with a 24-hour window from lastFriendShip; 23 hours after it, the
		/// result is 3,600,000.
		/// </summary>
		public long RemainFriendPointTime(){
			return (lastFriendShip.AddHours(24).Ticks/10000) - (Timef.time.Ticks/10000);
		}
		
		
		/// <summary>
		/// Experience thresholds indexed by level - 1, rising from each entry to the next;
		/// GetDemandingExp clamps the index, so levels past the end reuse the last entry.
		/// </summary>
		int[] demandingExp = new int[]{1000,
			2030,
			3130,
			4360,
			5770,
			7410,
			9330,
			11580,
			14220,
			17290,
			20840,
			24920,
			29570,
			34850,
			40800,
			47470,
			54900,
			63140,
			72240,
			82230,
			93160,
			105070,
			118000,
			131990,
			147070,
			163290,
			180670,
			199260,
			219090,
			240180,
			262570,
			286290,
			311370,
			337830,
			365700,
			395010,
			425770,
			458010,
			491740,
			526980,
			563750,
			602070,
			641940,
			683380,
			726400,
			771010,
			817210,
			865010,
			914410,
			965410,
			1018010,
			1072210,
			1128010,
			1185400,
			1244380,
			1304940,
			1367070,
			1430750,
			1495980,
			1562740,
			1631010,
			1700770,
			1772010,
			1844700,
			1918830,
			1994370,
			2071290,
			2149570,
			2229180,
			2310090,
			2392260,
			2475670,
			2560290,
			2646070,
			2732990,
			2821000,
			2910070,
			3000160,
			3091230,
			3183240,
			3276140,
			3369900,
			3464470,
			3559800,
			3655850,
			3752570,
			3849920,
			3947840,
			4046290,
			4145220,
			4244580,
			4344330,
			4444410,
			4544770,
			4645360,
			4746130,
			4847030,
			4948000,
			5049000};
		
		/// <summary>
		/// Progress toward the next level, computed from the current exp and level.
		/// </summary>
		public float GetCurrentExpPercent()
		{
			return GetExpPercent(exp, level);
		}
		
		/// <summary>
		/// Fraction of the way from the previous level's threshold to this level's, clamped to
		/// 0..1. For level 2 with 1515 exp: prev = 1000 and next = 2030, so (1515 - 1000) / 1030 =
		/// 0.5. Level 1 starts from 0, so 500 exp gives 500 / 1000 = 0.5.
		/// </summary>
		public float GetExpPercent(float targetExp, int targetLevel)
		{
			float prevExp = 0f;
			float nextExp = GetDemandingExp(targetLevel);

			if (targetLevel > 1) {
				prevExp = GetDemandingExp(targetLevel - 1);
			}
			
			return Mathf.Clamp((targetExp - prevExp) / (nextExp - prevExp), 0f, 1f);

		}
		
		/// <summary>
		/// Returns 0 below level 1, otherwise demandingExp[level - 1] with the index clamped to the
		/// table; level 1 gives 1000 and level 3 gives 3130.
		/// </summary>
		public float GetDemandingExp(int targetLevel)
		{
			if (targetLevel < 1) {
				return 0;
			}
			targetLevel = Mathf.Clamp(targetLevel - 1, 0, demandingExp.Length - 1);
			return demandingExp[targetLevel];


		}
		#endregion
	}
	#endregion

	#region UserInfo SubClass
	/// <summary>
	/// Model of the signed-in player, held in User.myInfo. Beyond FriendInfo it keeps dictionaries
	/// of missions, achievements, events, messages, owned units, summons, items, friends and friend
	/// requests; list payloads replace them, dropping entries not listed. Mission and achievement
	/// checks fill pending-clear queues that GetClearMissions and GetClearAchievements drain.
	/// Refresh methods compare stored timestamps with Timef.time to decide whether to ask the
	/// server again.
	/// </summary>
	[Serializable]
	public class UserInfo : FriendInfo {
		/// <summary>
		/// Time of the last successful UpdateInfo refresh, first set in Init.
		/// </summary>
		DateTime lastInfoUpdateTime;
		public bool push;
		protected int m_clearRound;
		protected long m_clearTime;
		public int noticeCount = 0;
		
		protected Dictionary<int, Mission> m_mission = new Dictionary<int, Mission>();
		/// <summary>
		/// Missions that just turned clear and wait for GetClearMissions. A mission enters only on
		/// its change from not cleared to cleared, and it leaves when it stops being clear, when it
		/// is removed, or when the queue is drained.
		/// </summary>
		List<Mission> clearMissions = new List<Mission>();

		protected Dictionary<AchievementData.AchievementType, Achievement> m_achievements = new Dictionary<AchievementData.AchievementType, Achievement>();
		/// <summary>
		/// Same kind of queue for achievements, drained by GetClearAchievements.
		/// </summary>
		List<Achievement> clearAchievements = new List<Achievement>();
		
		protected Dictionary<int, EventData> m_events = new Dictionary<int, EventData>();
		
		
		/// <summary>
		/// Raised when a newly seen own collect id (1000 or below) arrives; clearing it also resets
		/// the new flag of each of those ids.
		/// </summary>
		bool m_isNewCollect;
		bool m_isNewEnemyCollect;

		/// <summary>
		/// Collected unit ids mapped to a "new" flag; ids above 1000 drive isNewEnemyCollect, the
		/// rest drive isNewCollect.
		/// </summary>
		public Dictionary<int, bool> unitCollectIds = new Dictionary<int, bool>();
		CSecureVar<int> se_unitCollectId = new CSecureVar<int>();//컬렉션된 아군 유닛 총 개수
		
		/// <summary>
		/// Collection group ids that isCompleteCollect skips; replaced as a whole when a payload
		/// carries userCollects.
		/// </summary>
		public List<int> userCollectIds = new List<int>();
		
		protected Wealth m_wealth = new Wealth();
		
		protected Dictionary<int, Message> m_message = new Dictionary<int, Message>();
		
		protected Dictionary<int, Unit> m_hasUnits = new Dictionary<int, Unit>();
		protected Dictionary<int, Unit> m_hasSummons = new Dictionary<int, Unit>();
		
		protected Dictionary<int, Item> m_hasItems = new Dictionary<int, Item>();
		bool m_isNewUnit;
		bool m_isNewSummon;
		/// <summary>
		/// Stays -1 until a payload carries attendance.
		/// </summary>
		public int attendance = -1;
		protected Dictionary<int, FriendInfo> m_friends = new Dictionary<int, FriendInfo>();
		protected Dictionary<int, FriendInfo> m_friendRequests = new Dictionary<int, FriendInfo>();

		/// <summary>
		/// Time of the last successful refresh for each lobby screen, used by
		/// UpdateDetailInfo(LobbyState). A missing entry means that screen fetches on its next
		/// visit; Login clears all entries and GameEnd drops the EFC one.
		/// </summary>
		Dictionary<LobbyUIManager.LobbyState, DateTime> mUpdateInfoTimes = new Dictionary<LobbyUIManager.LobbyState, DateTime>();
		/// <summary>
		/// Init runs whether or not data is given, unlike in FriendInfo's constructor; UpdateMyInfo
		/// passes the "user" object.
		/// </summary>
		public UserInfo(JSONObject data = null):base(){
			Init(data);
		}
		
		#region maxClear
		public int clearRound {
			get{
				return m_clearRound;
			}
			protected set{
				m_clearRound = value;
			}
		}
		
		public long clearTime{
			get{
				return m_clearTime;
			}
			protected set{
				m_clearTime = value;
			}
		}
		#endregion
		
		#region 미션
		public Dictionary<int, Mission> hasmissions{
			get{
				return m_mission;
			}
		}
		
		/// <summary>
		/// Reads the record counter that matches the mission type, using the all-time total when
		/// term is 0 and today's count otherwise; efcRoundClear compares against maximumClearRound
		/// instead. The mission is clear when current &gt;= target, so a target of 5 with 5 plays
		/// is clear. A type with no case keeps current at 0, so it clears only when the target is 0
		/// or lower. The result is written to mission.clear.
		/// </summary>
		public bool CheckMissionClear(Mission mission){
			bool result = false;
			
			int target = mission.target;
			int current = 0;
			switch(mission.type){
				case Mission.MissionType.playCount:current = (userRecord.playCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;                    
				case Mission.MissionType.winCount:current = (userRecord.winCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.loseCount:current = (userRecord.loseCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.efcPlayCount:current = (userRecord.efcPlayCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.efcWinCount:current = (userRecord.efcWinCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.efcLoseCount:current = (userRecord.efcLoseCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.captureCount:current = (userRecord.captureCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.buyItemCount:current = (userRecord.buyItemCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.reinfoceCount:current = (userRecord.reinforceCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.obtainGold:current = (userRecord.obtainGold(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.drawCount:current = (userRecord.drawCount(mission.term == 0 ? Record.RecordType.Total : Record.RecordType.ToDay));break;
				case Mission.MissionType.efcRoundClear:current = (this.maximumClearRound);break;
					
			}
			
			result = (current >= target);
			
			// True when the mission was not yet cleared before this check. A mission is queued in
			// clearMissions only on its transition from not cleared to cleared.
			bool wasNotCleared = !mission.clear;

			mission.clear = result;

			if(result){
				if(wasNotCleared && !clearMissions.Contains(mission)){
					clearMissions.Add(mission);
				}
			}else{
				if(clearMissions.Contains(mission)){
					clearMissions.Remove(mission);
				}
			}
			
			return result;
		}
		
		public void CheckClearMissions(){
			foreach(Mission mission in hasmissions.Values){
				CheckMissionClear(mission);
			}
		}
		
		/// <summary>
		/// Drains the queue: it returns the queued missions that are still clear and not yet
		/// rewarded, then empties the queue, so a second call returns nothing until new clears
		/// arrive.
		/// </summary>
		public List<Mission> GetClearMissions(){
			List<Mission> reward = new List<Mission>();
			for(int i=0; i < clearMissions.Count; i++){
				if(clearMissions[i].clear && !clearMissions[i].acceptReward){
					reward.Add(clearMissions[i]);
				}
			}
			clearMissions.Clear();
			return reward;
		}

		/// <summary>
		/// True when any mission is clear and its reward not yet accepted; reads the missions
		/// themselves, not the queue.
		/// </summary>
		public bool isRewardMission(){
			foreach(Mission missionData in hasmissions.Values){
				if(missionData.clear && !missionData.acceptReward){
					return true;
				}
			}
			
			return false;
		}


		/// <summary>
		/// Same test, limited to all-time missions (term 0) when isTotalMission is true and to
		/// every other term when it is false.
		/// </summary>
		public bool isRewardMission(bool isTotalMission){
			foreach(Mission missionData in hasmissions.Values){
				if(isTotalMission){
					if(missionData.term == 0){
						if(missionData.clear && !missionData.acceptReward){
							return true;
						}	
					}
				}else{
					if(missionData.term != 0){
						if(missionData.clear && !missionData.acceptReward){
							return true;
						}	
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Replaces the mission set with the given list: each listed mission is added or updated
		/// and rechecked, then missions whose ids were not listed are removed together with their
		/// queue entry.
		/// </summary>
		public void UpdateMissions(List<JSONObject> datas){
			List<int> keys = new List<int>(hasmissions.Keys);
			foreach(JSONObject data in datas)
			{
				if(data == null || data.Get("id") == null){return;}
				int id = data.GetInt("id");
				keys.Remove(id);
				UpdateMission(data);
			}
			
			foreach(int key in keys){
				if(clearMissions.Contains(m_mission[key])){
					clearMissions.Remove(m_mission[key]);
				}
				m_mission.Remove(key);
			}
		}
		
		/// <summary>
		/// Adds or updates one mission by id and rechecks it at once, so a mission that arrives
		/// already met goes into the queue.
		/// </summary>
		public void UpdateMission(JSONObject data){
			if(data.Get("id") == null){return;}
			int id = data.GetInt("id");
			if(!hasmissions.ContainsKey(id)){
				hasmissions.Add(id, new Mission(data));
			}else{
				hasmissions[id].Update(data);
			}
			CheckMissionClear(hasmissions[id]);
		}
		#endregion
		
		
		#region 업적
		public Dictionary<AchievementData.AchievementType, Achievement> achievements{
			get{
				return m_achievements;
			}
		}
		
		/// <summary>
		/// Achievement counterpart of CheckMissionClear, always against all-time totals. StageClear
		/// compares the last cleared stage id, UserLV the level, and Collect the number of
		/// collected unit ids, enemy ids included.
		/// </summary>
		public bool CheckAchievementClear(Achievement achievement){
			bool result = false;
			
			int target = achievement.targetValue;
			int current = 0;
			switch(achievement.achievementId){
				case AchievementData.AchievementType.BuyItem:current = (userRecord.buyItemCount(Record.RecordType.Total));break;
				case AchievementData.AchievementType.StageClear:current = (stage.clearStageId);break;
				case AchievementData.AchievementType.StageWin:current = (userRecord.winCount(Record.RecordType.Total));break;
				case AchievementData.AchievementType.StageLose:current = (userRecord.loseCount(Record.RecordType.Total));break;
				case AchievementData.AchievementType.UserLV:current = (level);break;
				case AchievementData.AchievementType.GainGold:current = (userRecord.obtainGold(Record.RecordType.Total));break;
				case AchievementData.AchievementType.TowerCaptuer:current = (userRecord.captureCount(Record.RecordType.Total));break;
				case AchievementData.AchievementType.UnitRecu:current = (userRecord.drawCount(Record.RecordType.Total));break; 
				case AchievementData.AchievementType.Collect:current = (unitCollectIds.Count);break;
				case AchievementData.AchievementType.UnitMix:current = (userRecord.reinforceCount(Record.RecordType.Total));break;                    
			}
			
			result = (current >= target);

			bool wasNotCleared = !achievement.clear;
			
			achievement.clear = result;
			if(result){
				if(wasNotCleared && !clearAchievements.Contains(achievement)){
					clearAchievements.Add(achievement);
				}
			}else{
				if(clearAchievements.Contains(achievement)){
					clearAchievements.Remove(achievement);
				}
			}
			
			return result;
		}
		
		public void CheckAchievementsClear(){
			foreach(Achievement achievement in m_achievements.Values){
				CheckAchievementClear(achievement);
			}
		}
		
		public List<Achievement> GetClearAchievements(){
			List<Achievement> reward = new List<Achievement>();
			for(int i=0; i < clearAchievements.Count; i++){
				if(clearAchievements[i].clear && !clearAchievements[i].acceptReward){
					reward.Add(clearAchievements[i]);
				}
			}
			clearAchievements.Clear();
			return reward;
		}

		/// <summary>
		/// Achievements are keyed by the type parsed from their "type" string, so there is one
		/// entry per type; an entry without a type is ignored.
		/// </summary>
		public virtual void UpdateAchievement(JSONObject data){
			if(data.Get("type") == null){return;}
			AchievementData.AchievementType type = Util.Parse<AchievementData.AchievementType>(data.GetString("type"));
			if(!achievements.ContainsKey(type)){
				achievements.Add(type, new Achievement(data));
			}else{
				achievements[type].Update(data);
			}
			CheckAchievementClear(achievements[type]);
		}
		
		/// <summary>
		/// Full replace: listed types are added or updated, entries without a type are skipped, and
		/// types missing from the list are dropped.
		/// </summary>
		public virtual void UpdateAchievements(List<JSONObject> datas){
			List<AchievementData.AchievementType> keys = new List<AchievementData.AchievementType>(m_achievements.Keys);
			foreach(JSONObject data in datas)
			{
				if(data == null || data.Get("type") == null){continue;}
				AchievementData.AchievementType type = Util.Parse<AchievementData.AchievementType>(data.GetString("type"));
				keys.Remove(type);
				UpdateAchievement(data);
			}
			
			foreach(AchievementData.AchievementType key in keys){
				achievements.Remove(key);
			}
		}

		public bool isRewardAchievement(){
			foreach(Achievement achievement in achievements.Values){
				if(achievement.clear && !achievement.acceptReward){
					return true;
				}
			}
			
			return false;
		}
		#endregion
		
		
		#region 카니발 유저 이벤트
		public Dictionary<int, EventData> events{
			get{
				return m_events;
			}
		}

		/// <summary>
		/// Scans every event and returns a new list of those with the given type; the list is empty
		/// when none match.
		/// </summary>
		public List<EventData> GetEventData(EventData.EventType eventType){
			List<EventData> list = new List<EventData>();
			foreach(EventData eData in m_events.Values){
				if(eData.type == eventType){
					list.Add(eData);
				}
			}
			return list;
		}
		
		/// <summary>
		/// Both id and type are required; events are stored by id.
		/// </summary>
		public virtual void UpdateEvent(JSONObject data){
			if(data.Get("id") == null){return;}
			if(data.Get("type") == null){return;}
			int id = data.GetInt("id");
			EventData.EventType eventType = Util.Parse<EventData.EventType>(data.GetString("type"));
			
			
			if(!m_events.ContainsKey(id)){
				m_events.Add(id, new EventData(data));
			}else{
				m_events[id].Update(data);
			}
		}
		
		/// <summary>
		/// Full replace by id, skipping entries that have none.
		/// </summary>
		public virtual void UpdateEvents(List<JSONObject> datas){
			List<int> keys = new List<int>(m_events.Keys);
			foreach(JSONObject data in datas)
			{
				if(data == null || data.Get("id") == null){continue;}
				int id = data.GetInt("id");
				keys.Remove(id);
				UpdateEvent(data);
			}
			
			foreach(int key in keys){
				m_events.Remove(key);
			}
		}
		#endregion
		
		#region 아군유닛컬렉션 정보와 강화 정보
		
		public int unitCollectId{
			get{
				return se_unitCollectId.Get();
			}
			set{
				se_unitCollectId.Set(value);
			}
		}
		
		/// <summary>
		/// Setting false resets the new flag of every own collect id (1000 or below) before storing
		/// the value; setting true only stores it.
		/// </summary>
		public bool isNewCollect{
			get{
				return m_isNewCollect;
			}
			set{
				if(!value){
					List<int> keys = new List<int>(unitCollectIds.Keys);
					
					foreach(int key in keys){
						if(key <= 1000){
							unitCollectIds[key] = value;
						}			
					}
				}
				m_isNewCollect = value;
			}
		}
		
		/// <summary>
		/// Mirror of isNewCollect for the ids above 1000.
		/// </summary>
		public bool isNewEnemyCollect{
			get{
				return m_isNewEnemyCollect;
			}
			set{
				if(!value){
					List<int> keys = new List<int>(unitCollectIds.Keys);
					
					foreach(int key in keys){
						if(key > 1000){
							unitCollectIds[key] = value;
						}			
					}
				}
				m_isNewEnemyCollect = value;
			}
		}
		
		/// <summary>
		/// True when some collection group not yet in userCollectIds has all of its units in
		/// unitCollectIds; it returns at the first such group, and false if there is none. It
		/// checks User.myInfo.unitCollectIds, so it answers for the signed-in player whichever
		/// instance it is called on.
		/// </summary>
		public bool isCompleteCollect(){
			foreach(CollectData collectData in CollectTable.itemDataList){
				if(!userCollectIds.Contains(collectData.groupId)){
					
					bool result = true;
					
					for(int i=0; i < collectData.unitList.Length; i++){
						int collectedUnitId = collectData.unitList[i];
						if(!User.myInfo.unitCollectIds.ContainsKey(collectedUnitId)){
							result = false;
							break;
						}
					}
					
					if(result) return result;
				}
			}
			return false;
		}
		
		/// <summary>
		/// collectId is used as an index into CollectTable.itemDataList. The result is true when
		/// every unit of that group is in User.myInfo.unitCollectIds; an index outside the list
		/// also returns true.
		/// </summary>
		public bool isCompleteCollect(int collectId){
			
			if(collectId >= 0 && collectId < CollectTable.itemDataList.Count){
				for(int i=0; i < CollectTable.itemDataList[collectId].unitList.Length; i++){
					int collectedUnitId = CollectTable.itemDataList[collectId].unitList[i];
					if(!User.myInfo.unitCollectIds.ContainsKey(collectedUnitId)){
						return false;
					}
				}
			}
			return true;
		}
		#endregion


		#region 기타
		public Wealth wealth{
			get{
				return m_wealth;
			}
		}
		
		public void UpdateWealth(JSONObject data){
			if(m_wealth == null){
				m_wealth = new Wealth(data);
			}else{
				m_wealth.Update(data);
			}
		}
		
		public Dictionary<int, Message> messages{
			get{
				return m_message;
			}
		}
		
		/// <summary>
		/// Clears first, so the message set becomes exactly the non-null entries given; an empty
		/// list removes every message.
		/// </summary>
		public void UpdateMessages(List<JSONObject> datas){
			m_message.Clear();
			foreach(JSONObject data in datas)
			{
				if(data != null){UpdateMessage(data);}
			}
		}
		
		public void UpdateMessage(JSONObject data){
			if(data.Get("id") == null){return;}
			int id = data.GetInt("id");
			if(!m_message.ContainsKey(id)){
				m_message.Add(id, new Message(data));
			}else{
				m_message[id].Update(data);
			}
		}
		
		public Dictionary<int, Unit> hasUnits{
			get{
				return m_hasUnits;
			}
		}
		
		/// <summary>
		/// Setting false clears isNew on every owned unit; setting true only raises the summary
		/// flag.
		/// </summary>
		public bool isNewUnit{
			get{
				return m_isNewUnit;
			}
			set{
				if(!value){
					foreach(Unit unit in m_hasUnits.Values){
						unit.isNew = value;
					}
				}
				m_isNewUnit = value;
			}
		}
		
		
		/// <summary>
		/// Full replace by id: listed units are added or updated and unlisted ones removed. Units
		/// arriving here are not marked new; TakeUnit does that.
		/// </summary>
		public void UpdatehasUnits(List<JSONObject> datas){
			
			List<int> keys = new List<int>(m_hasUnits.Keys);
			
			foreach(JSONObject data in datas)
			{
				if(data.Get("id") == null){continue;}
				int id = data.GetInt("id");
				keys.Remove(id);
				
				UpdatehasUnit(data);
			}
			
			foreach(int key in keys){
				m_hasUnits.Remove(key);
			}
		}
		
		public void UpdatehasUnit(JSONObject data){
			if(data.Get("id") == null){return;}
			int id = data.GetInt("id");
			if(!hasUnits.ContainsKey(id)){
				m_hasUnits.Add(id, new Unit(data));
			}else{
				m_hasUnits[id].Update(data);
			}
		}
		
		/// <summary>
		/// Adds or updates a unit, marks both it and the summary flag as new, and returns the
		/// stored instance; returns null when data has no id.
		/// </summary>
		public Unit TakeUnit(JSONObject data){
			if(data.Get("id") == null)return null;
			int id = data.GetInt("id");
			if(!hasUnits.ContainsKey(id)){
				m_hasUnits.Add(id, new Unit(data));
			}else{
				m_hasUnits[id].Update(data);
			}
			m_hasUnits[id].isNew = true;
			isNewUnit = true;
			return m_hasUnits[id];
		}
		
		public void RemoveUnit(JSONObject data){
			if(data.Get("id") == null)return;
			int id = data.GetInt("id");
			if(m_hasUnits.ContainsKey(id)){
				m_hasUnits.Remove(id);
			}
		}
		
		public Dictionary<int, Unit> hasSummons{
			get{
				return m_hasSummons;
			}
		}

		/// <summary>
		/// Clearing it resets isNew on every summon; GameStart clears it after each reply.
		/// </summary>
		public bool isNewSummon{
			get{
				return m_isNewSummon;
			}
			
			set{
				if(!value){
					foreach(Unit unit in m_hasSummons.Values){
						unit.isNew = value;
					}
				}
				m_isNewSummon = value;
			}
		}
		
		/// <summary>
		/// Full replace by id. A removed summon that is the one equipped is unequipped first, so
		/// the slot does not keep a summon that was just taken out.
		/// </summary>
		public void UpdatehasSummons(List<JSONObject> datas){
			
			List<int> keys = new List<int>(m_hasSummons.Keys);
			
			foreach(JSONObject data in datas)
			{
				if(data.Get("id") == null){continue;}
				int id = data.GetInt("id");
				keys.Remove(id);
				if(data!=null){
					UpdatehasSummon(data);
				}
			}
			
			foreach(int key in keys){
				if(m_unitSlot!=null && m_unitSlot.summonSlot == m_hasSummons[key]){
					m_unitSlot.EquipSummon(null);
				}
				m_hasSummons.Remove(key);
			}
		}
		
		/// <summary>
		/// A summon seen for the first time is marked new and raises isNewSummon; an update to a
		/// known summon leaves both flags alone.
		/// </summary>
		public void UpdatehasSummon(JSONObject data){
			if(data.Get("id") == null){return;}
			int id = data.GetInt("id");
			
			if(!hasSummons.ContainsKey(id)){
				m_hasSummons.Add(id, new Unit(data));
				m_hasSummons[id].isNew = true;
				isNewSummon = true;
			}else{
				m_hasSummons[id].Update(data);
			}
		}

		/// <summary>
		/// Adds or updates a summon like UpdatehasSummon, but never sets the new flags.
		/// </summary>
		public void TakeSummon(JSONObject data){
			if(data.Get("id") == null){return;}
			int id = data.GetInt("id");
			if(!hasSummons.ContainsKey(id)){
				m_hasSummons.Add(id, new Unit(data));
			}else{
				m_hasSummons[id].Update(data);
			}
		}
		
		public Dictionary<int, Item> hasItems{
			get{
				return m_hasItems;
			}
		}
		
		/// <summary>
		/// Items are keyed by itemId, not by id; a payload without itemId is ignored.
		/// </summary>
		public void UpdatehasItem(JSONObject data){
			if(data.Get("itemId") == null)return;
			int itemId = data.GetInt("itemId");
			if(!hasItems.ContainsKey(itemId)){
				m_hasItems.Add(itemId, new Item(data));
			}else{
				m_hasItems[itemId].Update(data);
			}
		}
		
		/// <summary>
		/// Rebuilds the item set. After clearing, every item in ItemTable gets a placeholder
		/// Item(-1, itemID, 0), then listed items overwrite their placeholders, so every known item
		/// has an entry even when it is not owned. Last, the equip slots are refilled from the item
		/// ids saved through PlayerPrefsManager.
		/// </summary>
		public void UpdatehasItems(List<JSONObject> datas){
			m_hasItems.Clear();
			foreach(ItemData itemData in ItemTable.itemDataList.Values){
				if(!m_hasItems.ContainsKey(itemData.itemID)){
					m_hasItems.Add(itemData.itemID, new Item(-1, itemData.itemID, 0));//none임
				}
			}
			
			foreach(JSONObject data in datas)
			{
				if(data!=null){
					UpdatehasItem(data);
				}
			}
			
			// Three slots are restored; a saved id missing from m_hasItems leaves its slot as it
			// was.
			for(int i=0; i < 3; i++){
				if(m_hasItems.ContainsKey(PlayerPrefsManager.GetEquipItemId(i))){
					equipSlot.EquipItem(i, m_hasItems[PlayerPrefsManager.GetEquipItemId(i)]);
				}
			}
		}
		
		public Dictionary<int, FriendInfo> friends{
			get{
				return m_friends;
			}
		}
		
		/// <summary>
		/// Merges the friend through OtherUserManager and stores the instance that manager keeps,
		/// so m_friends and OtherUserManager share one FriendInfo per id. An existing entry is
		/// replaced only when it is not the object UpdateUserData returned.
		/// </summary>
		public void UpdateFriend(JSONObject data){
			FriendInfo userData = OtherUserManager.UpdateUserData(data);
			if(!m_friends.ContainsKey(userData.id)){
				m_friends.Add(userData.id, OtherUserManager.GetUserData(userData.id));
			}else if(m_friends[userData.id] != userData){
				m_friends[userData.id] = OtherUserManager.GetUserData(userData.id);
			}
		}
		
		/// <summary>
		/// Full replace by id; friends missing from the list are removed both here and from
		/// OtherUserManager.
		/// </summary>
		public void UpdateFriends(List<JSONObject> datas){
			
			List<int> keys = new List<int>(m_friends.Keys);
			
			foreach(JSONObject data in datas)
			{
				if(data.Get("id") == null){continue;}
				int id = data.GetInt("id");
				
				keys.Remove(id);
				if(data!=null){
					UpdateFriend(data);
				}
				
			}
			
			foreach(int key in keys){
				m_friends.Remove(key);
				OtherUserManager.RemoveUserData(key);
			}
		}
		
		public Dictionary<int, FriendInfo> friendRequests{
			get{
				return m_friendRequests;
			}
		}
		
		/// <summary>
		/// Same sharing with OtherUserManager as UpdateFriend, applied to pending requests.
		/// </summary>
		public void UpdateFriendRequest(JSONObject data){
			FriendInfo userData = OtherUserManager.UpdateUserData(data);
			if(!m_friendRequests.ContainsKey(userData.id)){
				m_friendRequests.Add(userData.id, OtherUserManager.GetUserData(userData.id));
			}else if(m_friendRequests[userData.id] != userData){
				m_friendRequests[userData.id] = OtherUserManager.GetUserData(userData.id);
			}
		}
		
		/// <summary>
		/// Full replace by id; a request missing from the list is also removed from
		/// OtherUserManager.
		/// </summary>
		public void UpdateFriendRequests(List<JSONObject> datas){
			
			List<int> keys = new List<int>(m_friendRequests.Keys);
			
			foreach(JSONObject data in datas)
			{
				if(data.Get("id") == null){continue;}
				int id = data.GetInt("id");
				
				keys.Remove(id);
				if(data!=null){
					UpdateFriendRequest(data);
				}
				
			}
			
			foreach(int key in keys){
				m_friendRequests.Remove(key);
				OtherUserManager.RemoveUserData(key);
			}
		}
		#endregion
		
		#region UserInfo Public Methods
		/// <summary>
		/// Full initialization of the player's own data. Besides the FriendInfo fields it sets
		/// noticeCount, attendance, push (true when missing), collection state, and the clear round
		/// and time. lastInfoUpdateTime and lastDetailInfoUpdated are both set to now, so the timed
		/// refreshes wait their full interval after Init.
		/// </summary>
		public override void Init(JSONObject data){
			id = data.GetInt("id", -1);
			username = data.GetString("username", string.Empty);
			fullname = data.GetString("fullName", string.Empty);
			vkId = data.GetString("vkId", string.Empty);
			vkPhoto = data.GetString("vkPhoto", string.Empty);
			noticeCount = data.GetInt("noticeCount", 0);
			level = data.GetInt("level", 1);
			exp = data.GetInt("exp", 0);
			deviceId = data.GetString("deviceId", PlayerPrefsManager.GetUniqueID());
			attendance = data.GetInt("attendance", -1);
			profileUnitId = data.GetInt("profileUnitId", -1);
			profileURL = data.GetString("profileURL", string.Empty);
			
			lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			lastCall = DateTime.ParseExact(data.GetString("lastCall", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip", Timef.time.AddHours(-24).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			userType = Util.Parse<UserType>(data.GetString("userType", UserType.guest.ToString())); 
			
			push = data.GetBoolean("push", true);
			// unitCollects is a full list: ids not yet known are added with their new flag set,
			// ids no longer listed are removed, and ids already known keep their current flag.
			if(data.Get("unitCollects")!=null){
				List<int> newUnitCollectIds = data.GetIntList("unitCollects");
				List<int> keys = new List<int>(unitCollectIds.Keys);
				// unitCollectId restarts at 0 and counts only the own ids (1000 or below) that
				// this payload adds. With known ids {3, 5} and the list [3, 5, 8, 1002] it ends at
				// 1, and 1002 sets isNewEnemyCollect.
				unitCollectId = 0;
				foreach(int collectedUnitId in newUnitCollectIds){
					
					keys.Remove(collectedUnitId);
					if(!unitCollectIds.ContainsKey(collectedUnitId)){
						unitCollectIds.Add(collectedUnitId, true);
						if(collectedUnitId > 1000){
							isNewEnemyCollect = true;
						}else{
							isNewCollect = true;
							unitCollectId += 1;
						}
					}
				}
				foreach(int key in keys){
					unitCollectIds.Remove(key);
				}
			}
			
			#region 보스스테이지 클리어 정보
			maximumClearRound = data.GetInt("maximumClearRound", -1);
			maximumClearTime = data.GetLong("maximumClearTime");
			
			clearRound = data.GetInt("clearRound", -1);
			clearTime = data.GetLong("clearTime");

			rank = data.GetInt("rank", -1);
			requestId = data.GetInt("requestId", -1);
			requested = data.GetBoolean("requested", false);
			#endregion
			
			if(data.Get("userCollects")!=null){
				userCollectIds = data.GetIntList("userCollects");
			}
			
			lastInfoUpdateTime = Timef.time;
			lastDetailInfoUpdated = Timef.time;
			SubDataUpdate(data);
		}
		
		/// <summary>
		/// Partial merge of the player's own data: each field changes only when its key is present,
		/// while unitCollects and userCollects, when present, are applied as full lists as in Init.
		/// It ends with SubDataUpdate, so nested entities in the same object are merged too.
		/// </summary>
		public override void Update(JSONObject data){
			if(data.Get("id")!=null){
				id = data.GetInt("id");
			}
			
			if(data.Get("username")!=null){
				username = data.GetString("username");
			}

			if(data.Get("vkId")!=null){
				vkId = data.GetString("vkId", string.Empty);
			}
			
			if(data.Get("vkPhoto")!=null){
				vkPhoto = data.GetString("vkPhoto", string.Empty);
			}
			
			if(data.Get("fullName")!=null){
				fullname = data.GetString("fullName");
			}
 
			if(data.Get("profileUnitId")!=null){
				profileUnitId = data.GetInt("profileUnitId");
			}

			if(data.Get("profileURL")!=null){
				profileURL = data.GetString("profileURL");
			}

			if(data.Get("level")!=null){
				level = data.GetInt("level");
			}
			
			if(data.Get("exp")!=null){
				exp = data.GetInt("exp");
			}
			
			if(data.Get("deviceId")!=null){
				deviceId = data.GetString("deviceId");
			}

			if(data.Get("noticeCount")!=null){
				noticeCount = data.GetInt("noticeCount");
			}

			if(data.Get("push")!=null){
				push = data.GetBoolean("push");
			}

			if(data.Get("attendance")!=null){
				attendance = data.GetInt("attendance");
			}
			
			if(data.Get("userType")!=null){
				userType = Util.Parse<UserType>(data.GetString("userType"));
			}

			if(data.Get("lastUpdated")!=null){
				lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			
			if(data.Get("lastCall")!=null){
				lastCall = DateTime.ParseExact(data.GetString("lastCall", Timef.time.AddHours(-1).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			
			if(data.Get("lastFriendShip")!=null){
				lastFriendShip = DateTime.ParseExact(data.GetString("lastFriendShip", Timef.time.AddHours(-24).ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			
			if(data.Get("unitCollects")!=null){
				List<int> newUnitCollectIds = data.GetIntList("unitCollects");
				List<int> keys = new List<int>(unitCollectIds.Keys);
				unitCollectId = 0;
				foreach(int collectedUnitId in newUnitCollectIds){

					keys.Remove(collectedUnitId);
					if(!unitCollectIds.ContainsKey(collectedUnitId)){
						unitCollectIds.Add(collectedUnitId, true);
						if(collectedUnitId > 1000){
							isNewEnemyCollect = true;
						}else{
							isNewCollect = true;
							unitCollectId += 1;
						}
					}
				}
				foreach(int key in keys){
					unitCollectIds.Remove(key);
				}
			}
			
			#region 보스스테이지 클리어 정보
			if(data.Get("maximumClearRound")!=null){
				maximumClearRound = data.GetInt("maximumClearRound", -1);
			}
			
			if(data.Get("maximumClearTime")!=null){
				maximumClearTime = data.GetLong("maximumClearTime");
			}
			
			if(data.Get("clearRound")!=null){
				clearRound = data.GetInt("clearRound", -1);
			}
			
			if(data.Get("clearTime")!=null){
				clearTime = data.GetLong("clearTime");
			}
			
			
			if(data.Get("rank")!=null){
				rank = data.GetInt("rank", -1);
			}

			if(data.Get("requestId")!=null){
				requestId = data.GetInt("requestId", -1);
			}

			if(data.Get("requested")!=null){
				requested = data.GetBoolean("requested", false);
			}
			#endregion
			
			if(data.Get("userCollects")!=null){
				userCollectIds = data.GetIntList("userCollects");
			}

			SubDataUpdate(data);
		}
		
		/// <summary>
		/// Hands hasUnits to the equip slot when building or merging it, so hasUnits should be
		/// merged before unitSlot; SubDataUpdate keeps that order.
		/// </summary>
		public override void UpdateEquipSlot(JSONObject data){
			if(m_unitSlot == null){
				m_unitSlot = new EquipSlot(data, hasUnits);
			}else{
				m_unitSlot.Update(data, hasUnits);
			}
		}
		
		/// <summary>
		/// Routes each nested entity key to its updater. The order matters: hasUnits and hasSummons
		/// are merged before unitSlot, which is built with hasUnits. A userRecord change rechecks
		/// every mission and achievement already held, and crm is merged both at the start and at
		/// the end.
		/// </summary>
		protected override void SubDataUpdate(JSONObject data){
			if(data.Get("userAchievement")!=null){
				UpdateAchievement(data.GetJSONObject("userAchievement"));
			}
			if(data.Get(EntityName.userAchievement + "s")!=null){
				UpdateAchievements(data.GetJSONList(EntityName.userAchievement + "s"));
			}

			if(data.Get("events")!=null){
				UpdateEvents(data.GetJSONList("events"));
			}

			if(data.Get("crm")!=null){
				crm.Update(data.GetJSONObject("crm"));
			}

			if(data.Get(EntityName.hasUnits.ToString())!=null){
				UpdatehasUnits(data.GetJSONList(EntityName.hasUnits.ToString()));
			}
			
			if(data.Get(EntityName.hasUnit.ToString())!=null){
				UpdatehasUnit(data.GetJSONObject(EntityName.hasUnit.ToString()));
			}

			if(data.Get("hasSummons")!=null){
				UpdatehasSummons(data.GetJSONList("hasSummons"));
			}
			
			if(data.Get("hasSummon")!=null){
				UpdatehasSummon(data.GetJSONObject("hasSummon"));
			}
			
			if(data.Get("hasItems")!=null){
				UpdatehasItems(data.GetJSONList("hasItems"));
			}

			if(data.Get("hasItem")!=null){
				UpdatehasItem(data.GetJSONObject("hasItem"));
			}
			
			if(data.Get(EntityName.unitSlot.ToString())!=null){
				UpdateEquipSlot(data.GetJSONObject(EntityName.unitSlot.ToString()));
			}
			
			if(data.Get(EntityName.userStage.ToString())!=null){
				UpdateStage(data.GetJSONObject(EntityName.userStage.ToString()));
			}
			
			if(data.Get("userTactic")!=null){
				UpdateTactic(data.GetJSONObject("userTactic"));
			}
			
			if(data.Get("wealth")!=null){
				UpdateWealth(data.GetJSONObject("wealth"));
			}

			if(data.Get("message")!=null){
				UpdateMessage(data.GetJSONObject("message"));
			}

			if(data.Get("messages")!=null){
				UpdateMessages(data.GetJSONList("messages"));
			}
			
			if(data.Get(EntityName.friends.ToString())!=null){
				UpdateFriends(data.GetJSONList(EntityName.friends.ToString()));
			}

			if(data.Get(EntityName.friend.ToString())!=null){
				UpdateFriend(data.GetJSONObject(EntityName.friend.ToString()));
			}

			if(data.Get(EntityName.friends + "Requests")!=null){
				UpdateFriendRequests(data.GetJSONList(EntityName.friends + "Requests"));
			}
			
			if(data.Get("userRecord")!=null){
				userRecord.Update(data.GetJSONObject("userRecord"));
				CheckClearMissions();
				CheckAchievementsClear();
			}
			
			if(data.Get(EntityName.hasMissions.ToString())!=null){
				UpdateMissions(data.GetJSONList(EntityName.hasMissions.ToString()));
			}
			
			if(data.Get(EntityName.hasMission.ToString())!=null){
				UpdateMission(data.GetJSONObject(EntityName.hasMission.ToString()));
			}

			if(data.Get("crm")!=null){
				crm.Update(data.GetJSONObject("crm"));
			}
		}

		/// <summary>
		/// Projects the gold left after paying for the equipped loadout: each equipped item with
		/// hasCount below 1 costs its price, then a product helper costs its price. An item or
		/// helper the remaining gold cannot cover is unequipped, so this call changes equipSlot.
		/// With 300 gold, an unowned item at 200 and a helper at 150, the result is 100 and the
		/// helper is dropped.
		/// </summary>
		public int GetCalcGold()
		{
			int gold = wealth.gold;
			// Slots are paid in index order, so when gold runs short it is the later slots that
			// get unequipped.
			for (int i = 0; i < equipSlot.itemSlots.Length; i++) {
				if (equipSlot.itemSlots[i] != null && equipSlot.itemSlots[i].hasCount < 1) {
					if (gold >= equipSlot.itemSlots[i].itemData.price) {
						gold -= equipSlot.itemSlots[i].itemData.price;
					}
					else {
						equipSlot.EquipItem(i, null);
					}
				}
			}
			if (equipSlot.helperSlot != null && equipSlot.helperSlot is ProductData) {
				if (gold >= (equipSlot.helperSlot as ProductData).price) {
					gold -= (int)((equipSlot.helperSlot as ProductData).price);
				}
				else {
					equipSlot.EquipHelper(null);
				}
			}
			return gold;
		}

		/// <summary>
		/// 로비에서의 유닛 정보 갱신
		/// </summary>
		/// <param name="callBack">Call back.</param>
		public override void UpdateDetailInfo(Action<bool> callBack = null, bool isforced = false){
			// Fetches nearly the whole profile when forced, after five minutes (300000 ms, ticks /
			// 10000), or when the day of the year has changed, such as from 23:59 to 00:01 even
			// though only two minutes passed. Only the timestamp is set here, and only on success;
			// when no fetch is needed the callback gets false.
			if(isforced || 
			   ((Timef.time.Ticks/10000 - lastDetailInfoUpdated.Ticks/10000 > 5 * 60 * 1000) ||//5분 이상 경과시
			   Timef.time.DayOfYear != lastDetailInfoUpdated.DayOfYear)//날짜 변경시
			){
				List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
				// One user entity lists every field the lobby uses, with userRecord, friends (each
				// with userStage) and friendRequests as nested entities.
				entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", "attendance", User.EntityName.userAchievement + "s", "messages", "wealth", User.EntityName.unitSlot.ToString(), User.EntityName.hasUnits.ToString(), "hasItems", "hasSummons", User.EntityName.userStage.ToString(), User.EntityName.hasMissions.ToString(), "unitCollects", "userCollects", "userTactic", "noticeCount", "events", "crm", Util.CreateEntityReq("userRecord", -1, new object[]{"*"}), Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}), Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"})}));
				User.RequestEntity(entities, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
					if(httpStatus == HttpManager.HttpStatus.Ok){
						bool success = result.GetBoolean("success");
						int statusCode = result.GetInt("status");
						if(success){
							lastDetailInfoUpdated = Timef.time;
						}
						if(callBack != null){
							callBack(success);
						}
					}else{
						if(callBack != null){
							callBack(false);
						}
					}
				}));
			}else if(callBack != null){
				callBack(false);
			}
		}

		/// <summary>
		/// Forgets every per-lobby stamp; Login calls this so that each screen fetches on its next
		/// visit.
		/// </summary>
		public void ClearUpdateTimes(){
			mUpdateInfoTimes.Clear();
		}

		/// <summary>
		/// Forgets one screen's stamp; GameEnd uses it for the EFC screen.
		/// </summary>
		public void ResetUpdateTimes(LobbyUIManager.LobbyState lobbyState){
			if(mUpdateInfoTimes.ContainsKey(lobbyState)){
				mUpdateInfoTimes.Remove(lobbyState);
			}
		}
		
		/// <summary>
		/// Per-screen refresh. Ready and Achievement share MyTeam's stamp and Map shares Friends',
		/// while Login, Option, CollectGroup, Collect and Tatic fetch nothing and report true. A
		/// screen fetches when it has no stamp, when forced, after 60000 ms, or when the day of the
		/// year has changed; otherwise the callback gets true at once. Each request carries id and
		/// wealth plus the fields of that screen, and RequestEntity_NotCancel keeps retrying it
		/// until it succeeds.
		/// </summary>
		public void UpdateDetailInfo(LobbyUIManager.LobbyState lobbyState, Action<bool> callBack = null, bool isforced = false){
			if(lobbyState == LobbyUIManager.LobbyState.Ready) lobbyState = LobbyUIManager.LobbyState.MyTeam;
			if(lobbyState == LobbyUIManager.LobbyState.Achievement) lobbyState = LobbyUIManager.LobbyState.MyTeam;
			if(lobbyState == LobbyUIManager.LobbyState.Map) lobbyState = LobbyUIManager.LobbyState.Friends;

			if(lobbyState == LobbyUIManager.LobbyState.Login || lobbyState == LobbyUIManager.LobbyState.Option || lobbyState == LobbyUIManager.LobbyState.CollectGroup || lobbyState == LobbyUIManager.LobbyState.Collect || lobbyState == LobbyUIManager.LobbyState.Tatic){
				if(callBack != null){
					callBack(true);
				}
				return;
			}
			// The || stops before the indexer when the key is missing, so
			// mUpdateInfoTimes[lobbyState] is read only for a screen that already has a stamp.
			if(!mUpdateInfoTimes.ContainsKey(lobbyState) || isforced ||
			   ((Timef.time.Ticks/10000 - mUpdateInfoTimes[lobbyState].Ticks/10000 > 60 * 1000) ||//1분 이상 경과시
			 Timef.time.DayOfYear != mUpdateInfoTimes[lobbyState].DayOfYear)//날짜 변경시
			 ){

				List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
				List<object> rq = new List<object>();
				
				rq.Add("id");
				rq.Add("wealth");
				switch(lobbyState){
					case LobbyUIManager.LobbyState.Main:
						rq.Add("attendance");
						rq.Add("events");
						rq.Add("messages");
						rq.Add(User.EntityName.hasMissions.ToString());
						rq.Add("noticeCount");
						rq.Add("crm");
						rq.Add("unitCollects");
						rq.Add("userCollects");
						rq.Add(User.EntityName.userAchievement + "s");
						rq.Add("hasSummons");
						rq.Add("userTactic");
						rq.Add(User.EntityName.userStage.ToString());
						rq.Add(Util.CreateEntityReq("userRecord", -1, new object[]{"*"}));
						rq.Add(Util.CreateEntityReq(User.EntityName.friends + "Requests", -1, new object[]{"*"}));
						break;
					case LobbyUIManager.LobbyState.Recruit:
						rq.Add("events");
						break;
					case LobbyUIManager.LobbyState.MyTeam:
						rq.Add(User.EntityName.hasUnits.ToString());
						rq.Add(User.EntityName.unitSlot.ToString());
						rq.Add("hasItems");
						break;
					case LobbyUIManager.LobbyState.Friends:
						rq.Add("events");
						rq.Add(Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}));
						break;
					case LobbyUIManager.LobbyState.EFC:
						// EFC and GameStart also request top-level entities besides the user; they
						// come before the user entity appended below.
						entities.Add(Util.CreateEntityReq("efc", -1, new object[]{"*"}));
						entities.Add(Util.CreateEntityReq("ranking", -1, new object[]{"*"}));
						entities.Add(Util.CreateEntityReq("rewards", -1, new object[]{"*"}));
						rq.Add(Util.CreateEntityReq(User.EntityName.friends.ToString(), -1, new object[]{"*", User.EntityName.userStage.ToString()}));
						break;
					case LobbyUIManager.LobbyState.GameStart:
						rq.Add(User.EntityName.hasUnits.ToString());
						rq.Add(User.EntityName.unitSlot.ToString());
						rq.Add("hasItems");
						rq.Add("hasSummons");
						entities.Add(Util.CreateEntityReq("efc", -1, new object[]{"*"}));
						break;
				}
				
				entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, rq.ToArray()));
				
				User.RequestEntity_NotCancel(entities, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
					if(httpStatus == HttpManager.HttpStatus.Ok){
						bool success = result.GetBoolean("success");
						int statusCode = result.GetInt("status");
						if(success){
							lastDetailInfoUpdated = Timef.time;
							
							// The first stamp for a screen runs one-time work. For Main it clears
							// the new flags of summons and of both collections, drains the mission
							// and achievement queues, and hands the last cleared stage id to
							// EFCButton.
							if(!mUpdateInfoTimes.ContainsKey(lobbyState)){
								mUpdateInfoTimes.Add(lobbyState, Timef.time);
								if(lobbyState == LobbyUIManager.LobbyState.Main){
									User.myInfo.isNewSummon = false;
									User.myInfo.isNewCollect = false;
									User.myInfo.isNewEnemyCollect = false;

									List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();
									List<Mission> clearMissions = User.myInfo.GetClearMissions();
									//EFC 충돌 체크를 위해 준비
									EFCButton.userClearStage = User.myInfo.stage.clearStageId;
								}
							}else{
								// Later refreshes of the same screen only move its stamp.
								mUpdateInfoTimes[lobbyState] = Timef.time;
							}
						}
						if(callBack != null){
							callBack(success);
						}
					}else{
						if(callBack != null){
							callBack(false);
						}
					}
				}));
			}else if(callBack != null){
				callBack(true);
			}
		}
		
		/// <summary>
		/// Light refresh of messages, wealth and events. It runs once more than 60000 ms have
		/// passed since lastInfoUpdateTime, or when today's day of the year differs from that of
		/// lastDetailInfoUpdated. When no fetch is needed the callback gets false.
		/// </summary>
		public void UpdateInfo(Action<bool> callBack = null){
			if(Timef.time.Ticks/10000 - lastInfoUpdateTime.Ticks/10000 > 60 * 1000 ||//1분 이상 경과시
			   Timef.time.DayOfYear != lastDetailInfoUpdated.DayOfYear
			){
				List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
				entities.Add(Util.CreateEntityReq(User.EntityName.user.ToString(), -1, new object[]{"*", "messages", "wealth", "events"}));
				User.RequestEntity(entities, ((HttpManager.HttpStatus httpStatus, JSONObject result) => {
					if(httpStatus == HttpManager.HttpStatus.Ok){
						bool success = result.GetBoolean("success");
						int statusCode = result.GetInt("status");
						if(success){
							lastInfoUpdateTime = Timef.time;
						}
						if(callBack != null){
							callBack(success);
						}
					}else{
						if(callBack != null){
							callBack(false);
						}
					}
				}));
			}else if(callBack != null){
				callBack(false);
			}
		}
		#endregion
		#endregion
	}
	
	#endregion
	
}
