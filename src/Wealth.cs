/*
 * Holds the user's currencies in CSecureVar wrappers, fills them from server JSON, and wraps the
 * server calls for buying products and redeeming coupons. Init sets every field and uses defaults
 * for missing keys, while Update overwrites only the keys that are present. Reading star can add a
 * recharged star, using nextChargeTime and chargeTime. The purchase calls log through SendLog, and
 * on a non-Ok response they offer a retry popup that repeats the same call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SGuard;
#region Wealth

/// <summary>
/// Init and Update are empty, so no JSON data is ever read into this entity.
/// </summary>
public class UserLevel : Entity 
{
	public UserLevel() : base(null)
	{
	}

	public override void Init(JSONObject data)
	{
	}

	public override void Update(JSONObject data)
	{
	}
}

public class Wealth : Entity
{
	public enum WealthType
	{
		/// <summary>
		/// The receipt overload of BuyProduct compares priceType with market to choose between the
		/// in-app purchase log and the regular purchase log.
		/// </summary>
		market = -1, // Dummy
		star = 0,
		gold = 1,
		stone = 2,
		friendPoint = 3,
		
		OutOfIndex,
	}
	
	protected CSecureVar<int> se_star = new CSecureVar<int>( );
	protected CSecureVar<int> se_gold = new CSecureVar<int>( );
	protected CSecureVar<int> se_stone = new CSecureVar<int>( );
	protected CSecureVar<int> se_friendPoint = new CSecureVar<int>( );

	/// <summary>
	/// Each read adds at most one star while the count is below 5 and RemainTime is zero or less,
	/// moving nextChargeTime forward by chargeTime minutes. For example, with chargeTime 15, star 3
	/// and nextChargeTime 40 minutes ago, one read returns 4 with nextChargeTime 25 minutes ago,
	/// and the next read returns 5.
	/// </summary>
	public int star { get { if (se_star.Get() < 5 && RemainTime() <= 0) { nextChargeTime = nextChargeTime.AddMinutes(chargeTime); se_star.Set(se_star.Get() + 1); } return se_star.Get(); } protected set { se_star.Set(value); } }
	public int gold { get { return se_gold.Get(); } protected set { se_gold.Set(value); } }
	public int stone { get { return se_stone.Get(); } protected set { se_stone.Set(value); } }
	public int friendPoint { get { return se_friendPoint.Get(); } protected set { se_friendPoint.Set(value); } }
	
	public DateTime lastUpdated { get; protected set; }
	public DateTime nextChargeTime { get; protected set; }
	public int chargeTime { get; protected set; }
	
	public Wealth( JSONObject data = null ) : base( null )
	{
		if ( data != null ) Init( data );
	}
	
	public override void Init( JSONObject data )
	{
		star = data.GetInt( "star" );
		gold = data.GetInt( "gold" );
		stone = data.GetInt( "stone" );
		friendPoint = data.GetInt( "friendPoint" );
		// remainTimeStar is in milliseconds; multiplying by 10000 turns it into ticks. Its default
		// of 900000 ms is 15 minutes.
		chargeTime = data.GetInt( "chargeTime", 15 );
		nextChargeTime = Timef.time.AddTicks( data.GetInt( "remainTimeStar", 15 * 60 * 1000 ) * 10000L );
		// If the key is missing, the current Timef time is formatted with the same pattern it is
		// parsed with, so the fallback always parses.
		lastUpdated = DateTime.ParseExact( data.GetString( "lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
	}
	
	public override void Update( JSONObject data )
	{
		// Missing keys keep their old values, but lastUpdated is always reset, to the current time
		// when the key is absent.
		if ( data.Get( "star" ) != null ) star = data.GetInt( "star" );
		if ( data.Get( "gold" ) != null ) gold = data.GetInt( "gold" );
		if ( data.Get( "stone" ) != null ) stone = data.GetInt( "stone" );
		if ( data.Get( "friendPoint" ) != null ) friendPoint = data.GetInt( "friendPoint" );
		if ( data.Get( "chargeTime" ) != null ) chargeTime = data.GetInt( "chargeTime" );
		if ( data.Get( "remainTimeStar" ) != null ) nextChargeTime = Timef.time.AddTicks( data.GetInt( "remainTimeStar" ) * 10000L );
		lastUpdated = DateTime.ParseExact( data.GetString( "lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
	}
	
	/// <summary>
	/// Returns milliseconds until the next star, or 0 at 5 stars or more. The result is negative
	/// when a charge is overdue, which the star getter's "&lt;= 0" check relies on. It reads
	/// se_star rather than star because the star getter calls this method and would recurse.
	/// </summary>
	public long RemainTime( ) {
		if ( se_star.Get() >= 5 )
		{
			return 0;
		}
		
		return nextChargeTime.Ticks / 10000 - Timef.time.Ticks / 10000;
	}

	// 상품 구매 서버 API
	public static void BuyProduct(int productId, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>( );
		// Asks the server to send back the user's id, wealth and userRecord obtainGold in the
		// response entities.
		entities.Add( Util.CreateEntityReq("user", -1, new object[] { "id"
			, "wealth"
			, Util.CreateEntityReq("userRecord", -1, new object[] {
				"obtainGold"
			}, null )
		}, null ) );

		JSON.post( Config.URL_PRODUCT_BUY, new Dictionary<string, object>( ) {
			{ "productId", productId },
			{ "entities", entities },
		}, (HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				// The purchase is logged only when success is true.
				ProductData datav = ProductTable.GetProductData(productId);
				int logType = (int)SendLog.LogType.BuyProduct;
				Dictionary<string, string> extraData = new Dictionary<string, string>()
				{
					{ "productID", datav.id.ToString() },
					{ "productType", datav.productType.ToString() },
					{ "productTake", datav.takePrice.ToString() },
					{ "priceType", datav.priceType.ToString() },
					{ "price", datav.price.ToString() },
				};
				if (success) SendLog.Send((SendLog.LogType)logType, extraData);
				
				if (callBack != null) callBack(httpStatus, data);
			}
			else
			{
				// On failure, the callback is not called. Retry repeats the call with the same
				// arguments, and cancel does nothing.
				ConnectErrorPopup.ShowRetryPopup(new System.Action(()=>{
					BuyProduct(productId, callBack);
				}), new System.Action(()=>{
				}));
			}
		}, Aes.Type.Default, true );
	}
	
	// 상품 구매 서버 API
	public static void BuyProduct(int productId, string receipt, string payloadId, string token, bool fromCRM, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>( );
		entities.Add( Util.CreateEntityReq("user", -1, new object[] { 
			"id"
			, "wealth"
			, "hasMissions"
			, "crm"
			, Util.CreateEntityReq("userRecord", -1, new object[] {
				"obtainGold"
			}, null )
		}, null ) );
		
		// On any platform other than the three listed, an empty store string is sent.
		string store = string.Empty;
	    switch (Application.platform) {
	    case RuntimePlatform.Android:
			store = "google";
			break;
	    case RuntimePlatform.IPhonePlayer:
			store = "apple";
			break;
		case RuntimePlatform.WP8Player:
			store = "wp8";
			break;
	    }

		JSON.post( Config.URL_PRODUCT_BUY, new Dictionary<string, object>( ) {
			{ "productId", productId },
			{ "receipt", receipt },
			{ "token", token },
			{ "fromCRM", fromCRM },
			{ "store", store },
			{ "entities", entities },
		}, (HttpManager.HttpStatus httpStatus, JSONObject data) => {
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				bool success = data.GetBoolean("success");
				int status = data.GetInt("status");

				ProductData datav = ProductTable.GetProductData(productId);
				
				// For market products, this logs a Purchase with the store currency code and price
				// that BillingManager looks up by datav.data. Other products log BuyProduct with
				// the table price. Unlike the first overload, both log without checking success.
				if (datav.priceType == WealthType.market)
				{
					// 인앱구매로 구매
					BillingManager.ProductDetailInfo detailinfo = BillingManager.GetProductDetailInfo(datav.data);
				
					int logType = (int)SendLog.LogType.Purchase;
					Dictionary<string, string> extraData = new Dictionary<string, string>()
					{
						{ "productID", datav.id.ToString() },
						{ "productType", datav.productType.ToString() },
						{ "productTake", datav.takePrice.ToString() },
						{ "priceType", detailinfo.priceCurrencyCode },
						{ "price", detailinfo.price.ToString() },
					};
					SendLog.Send((SendLog.LogType)logType, extraData);
				}
				else
				{
					int logType = (int)SendLog.LogType.BuyProduct;
					Dictionary<string, string> extraData = new Dictionary<string, string>()
					{
						{ "productID", datav.id.ToString() },
						{ "productType", datav.productType.ToString() },
						{ "productTake", datav.takePrice.ToString() },
						{ "priceType", datav.priceType.ToString() },
						{ "price", datav.price.ToString() },
					};
					SendLog.Send((SendLog.LogType)logType, extraData);
				}
				
				if (callBack != null) callBack(httpStatus, data);
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(new System.Action(()=>{
					BuyProduct(productId, receipt, payloadId, token, fromCRM, callBack);
				}), new System.Action(()=>{
				}));
			}
		}, Aes.Type.Default, true );
	}
	
	// 쿠폰 입력 서버 API
	public static void InputCoupon( string couponId, JSON.CallbackJSON callBack )
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>( );
		entities.Add( Util.CreateEntityReq("user", -1, new object[] { "id"
			, "messages"
		}, null ) );
		
		JSON.post( Config.URL_PRODUCT_COUPON, new Dictionary<string, object>( ) {
			{ "number", couponId },
			{ "entities", entities },
		}, (HttpManager.HttpStatus httpStatus, JSONObject data) => {
			
			// Every response, including errors, goes straight to the callback; this call shows no
			// retry popup.
			if (callBack != null) callBack(httpStatus, data);
			
		}, Aes.Type.Default, true );
	}
}
#endregion
