/*
 * Wraps the cross-platform in-app purchase manager: it registers market-priced products, connects
 * to the store with a timeout, runs one purchase at a time and reads prices back. Results arrive
 * through static callbacks, and each handler unsubscribes from the manager's event and clears the
 * stored callback after calling it. LoadStore runs init when needed and starts the connection,
 * while BuyItem does neither itself.
 */
using System;
using UnityEngine;


public class BillingManager : SA_Singleton<BillingManager>
{


    /// <summary>
    /// Price details for one product; GetProductDetailInfo fills only price and priceCurrencyCode,
    /// leaving the rest at their defaults.
    /// </summary>
    public struct ProductDetailInfo
    {
        public string SKU;

        public float price;//상품 가격

        public string title;//상품 제목
        public string description;//상품 설명

        public string priceAmountMicros;
        public string priceCurrencyCode;

        public string id;

        public string localizedPrice;
        public string currencySymbol;
    }

    static bool isStoreInited = false;

    /// <summary>
    /// Clears the product list and registers each ProductTable entry priced in the market as a
    /// consumable, using the same id on every platform; IsInited turns later calls into no-ops.
    /// </summary>
    public static void init()
    {
        if (IsInited == false)
        {

            UltimateMobileSettings.Instance.InAppProducts.Clear(); //리셋

            foreach(ProductData d in ProductTable.itemDataList)
            {
                if(d.priceType == Wealth.WealthType.market)
                {
                    UM_InAppProduct prod = new UM_InAppProduct();
                    prod.id = d.data;
                    prod.AndroidId = d.data;
                    prod.IOSId = d.data;
                    prod.WP8Id = d.data;
                    prod.IsConsumable = true;
                    UltimateMobileSettings.Instance.AddProduct(prod);
                }
            }
            IsInited = true;
        }
    }


    static bool IsInited = false;

    static System.Action<bool> CallBack;
    public static void LoadStore(System.Action<bool> callBack)  //스토어 쿼리
    {
        if (IsInited == false)
            init();

        // Already connected: reports success at once without touching CallBack or the timeout.
        if(UM_InAppPurchaseManager.Instance.IsInited)
        {
            if (callBack != null)
            {
                callBack(true);
            }
        }
        else
        {
            Debug.Log("LoadStore");
            // Drops a timeout left over from an earlier call so it cannot fire against the
            // callback stored next.
            SA_Singleton<BillingManager>.Instance.CancelInvoke("timeOut");

            CallBack = callBack;
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
            UM_InAppPurchaseManager.Instance.Init();

            // Invoke runs timeOut after 5 seconds; timeOut and the connection handler each null
            // CallBack after taking it, so whichever runs second finds nothing to call.
            SA_Singleton<BillingManager>.Instance.Invoke("timeOut", 5);
        }
    }


    void timeOut()
    {
        Debug.Log("LoadStore timeOut");
        if (CallBack != null)
        {
            // Copied and cleared before the call, so a connection result that arrives later does
            // not call it again.
            System.Action<bool> callBackTemp = CallBack;
            CallBack = null;

            callBackTemp(false);
        }
    }
    private static void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

        Debug.Log("OnBillingConnectFinishedAction : " + result.isSuccess + "  Message : " + result.message);

        if(CallBack != null)
        {
            CallBack(result.isSuccess);
            CallBack = null;
        }
    }



    static System.Action<bool, string, string, string> buyComplete;


    public static void BuyItem(string productId, System.Action<bool, string, string, string> callBack) //상품 구매
    {
        // A purchase is already pending; the new request is dropped and its callback is never
        // called.
        if (buyComplete != null)
            return;

        // Paired with the Loading.Disable at the end of OnPurchaseFlowFinishedAction.
        Loading.Enable("BuyItem");
        
        // BuyItem
        buyComplete = callBack;
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.instance.Purchase(productId);
    }
    static private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;

        // The arguments are (success, order id or receipt, developer payload, token or product
        // id); which platform's purchase info the result carries decides what fills them.
        if (buyComplete != null)
        {
            if (result.Google_PurchaseInfo != null)
            {
                // On a Google failure the second argument is the literal "error" instead of an
                // order id.
                if (result.isSuccess)
                    buyComplete(result.isSuccess, result.Google_PurchaseInfo.orderId, result.Google_PurchaseInfo.developerPayload, result.Google_PurchaseInfo.token);
                else
                    buyComplete(false, "error", result.Google_PurchaseInfo.developerPayload, result.Google_PurchaseInfo.token);
            }
            else if (result.IOS_PurchaseInfo != null)
            {
                buyComplete(result.isSuccess, result.IOS_PurchaseInfo.Receipt, string.Empty, result.IOS_PurchaseInfo.ProductIdentifier);
            }
            else if (result.WP8_PurchaseInfo != null)
            {
                buyComplete(result.isSuccess, result.WP8_PurchaseInfo.receipt, string.Empty, result.WP8_PurchaseInfo.productId);
            }
            else
            {
                buyComplete(result.isSuccess, "None PurchaseInfo", string.Empty, string.Empty);
            }

            buyComplete = null;
        }

        Loading.Disable("BuyItem");
    }


    static public ProductDetailInfo GetProductDetailInfo(string SKU)
    {
        ProductDetailInfo info = new ProductDetailInfo();

        // Reads the Android template only.
        GoogleProductTemplate tem = UM_InAppPurchaseManager.Instance.GetProductById(SKU).AndroidTemplate;

        if(tem != null)
        {
            info.priceCurrencyCode = tem.PriceCurrencyCode;
            info.price = tem.Price;
        }
        else
        {
            Debug.LogWarning("SKU : " + SKU + " NULL");
        }
        return info;
    }


    static public string GetPriceText(int tier, bool isKor = false)
    {
        float tierValue;
        // E.g. tier 3 gives 2.99 when isKor is false and 3300 when it is true.
        if(!isKor)
            tierValue = (tier - 1) + 0.99f;
        else
            tierValue = (tier) * 1100;

        return tierValue.ToString();
    }
}
