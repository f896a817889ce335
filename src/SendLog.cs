/*
 * Forwards analytics events. Only Purchase and BuyProduct produce output, through
 * GameAnalytics.tracePurchase; Login and all other types do nothing.
 */
using System.Collections.Generic;
using Toast.Analytics;

public class SendLog {
	public enum LogType
	{
		Register = 0,
		Login = 1,
		Quit = 2,
		Purchase = 3,
		BuyProduct = 4,
		SellUnit = 5,
		GameStart = 6,
		GameEnd = 7,
		SendFP = 8,
		FriendRequest = 9,
		FriendDelete = 10,
		FriendAccept = 11,
		UnitReinfoce = 12,
		UnitCombine = 13,
		UnitDraw = 14,
		TacticUP = 15,
		InputCoupon = 16,
		AchievementAccept = 17,
		MissionAccept = 18,
		EFCReset = 19,
	}

	private static GameAnalytics analyticObj;

	public static void Send(LogType logType, Dictionary<string, string> data = null){
		switch(logType){
		case LogType.Login:
			break;
		case LogType.Purchase:
		case LogType.BuyProduct:
			// Missing keys fall back to "Null", and a missing or unparsable price stays 0, since
			// TryParse outputs 0 on failure. The same price fills both amount arguments, and level
			// is 1 when no user is loaded. For example, productType "pack" with productTake "gold"
			// is reported as "pack_gold".
			if(data == null) data = new Dictionary<string, string>();
			int level = User.myInfo != null ? User.myInfo.level : 1;
			string productType = data.ContainsKey("productType") ? data["productType"] : "Null";
			string productTake = data.ContainsKey("productTake") ? data["productTake"] : "Null";
			float price = 0f;
			if(data.ContainsKey("price")){
				float.TryParse(data["price"], out price);
			}
			string priceType = data.ContainsKey("priceType") ? data["priceType"] : "Null";
			GameAnalytics.tracePurchase(string.Format("{0}_{1}", productType, productTake), price, price, priceType, level);
			break;
		}
	}
}
