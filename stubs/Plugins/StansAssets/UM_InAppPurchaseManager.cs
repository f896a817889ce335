// Stand-in for Stan's Assets Ultimate Mobile billing (outside code): UM_InAppPurchaseManager, UltimateMobileSettings,
// UM_InAppProduct, GoogleProductTemplate, UM_BillingConnectionResult, UM_PurchaseResult and the per-store purchase infos.
// Not a store: it connects, and answers every purchase as unpaid unless a test calls SetPaidForTests(true).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UltimateMobileSettings
{
    static UltimateMobileSettings current;

    public static UltimateMobileSettings Instance
    {
        get
        {
            if (current == null) current = new UltimateMobileSettings();
            return current;
        }
    }

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    public void AddProduct(UM_InAppProduct product)
    {
        InAppProducts.Add(product);
    }
}

public class UM_InAppProduct
{
    public string id;
    public string AndroidId;
    public string IOSId;
    public string WP8Id;
    public bool IsConsumable;
    public GoogleProductTemplate AndroidTemplate = new GoogleProductTemplate();
}

/// <summary>Store details of a Google product. The stand-in store knows no prices: they stay 0 and empty.</summary>
public class GoogleProductTemplate
{
    public float Price;
    public string PriceCurrencyCode = string.Empty;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message;
}

public class GooglePurchaseTemplate
{
    public string orderId;
    public string developerPayload;
    public string token;
}

public class IOSStoreKitResponse
{
    public string Receipt;
    public string ProductIdentifier;
}

public class WP8PurchaseResponse
{
    public string receipt;
    public string productId;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public string message;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
    public IOSStoreKitResponse IOS_PurchaseInfo;
    public WP8PurchaseResponse WP8_PurchaseInfo;
}

/// <summary>Answers Init and Purchase on the next frame through the static events.</summary>
public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    static bool paid;

    /// <summary>For tests only: true makes every later purchase succeed, false (the default) answers unpaid.</summary>
    public static void SetPaidForTests(bool pay)
    {
        paid = pay;
    }

    public bool IsInited { get; private set; }

    readonly List<string> pendingPurchases = new List<string>();

    public void Init()
    {
        Debug.Log("[billing] connecting");
        Invoke("FinishConnect", 0f);
    }

    void FinishConnect()
    {
        IsInited = true;
        UM_BillingConnectionResult result = new UM_BillingConnectionResult();
        result.isSuccess = true;
        result.message = "Billing connected";
        if (OnBillingConnectFinishedAction != null) OnBillingConnectFinishedAction(result);
    }

    public void Purchase(string productId)
    {
        Debug.Log("[billing] purchase " + productId);
        pendingPurchases.Add(productId);
        Invoke("FinishPurchase", 0f);
    }

    void FinishPurchase()
    {
        string productId = pendingPurchases[0];
        pendingPurchases.RemoveAt(0);

        UM_PurchaseResult result = new UM_PurchaseResult();
        result.product = GetProductById(productId);
        result.isSuccess = paid;
        if (paid)
        {
            result.message = "Purchased " + productId;
            result.Google_PurchaseInfo = new GooglePurchaseTemplate();
            result.Google_PurchaseInfo.orderId = "order." + productId;
            result.Google_PurchaseInfo.developerPayload = string.Empty;
            result.Google_PurchaseInfo.token = "token." + productId;
            result.IOS_PurchaseInfo = new IOSStoreKitResponse();
            result.IOS_PurchaseInfo.Receipt = "receipt." + productId;
            result.IOS_PurchaseInfo.ProductIdentifier = productId;
            result.WP8_PurchaseInfo = new WP8PurchaseResponse();
            result.WP8_PurchaseInfo.receipt = "receipt." + productId;
            result.WP8_PurchaseInfo.productId = productId;
        }
        else
        {
            result.message = "Not paid: the stand-in billing service takes no payment";
            // As the store answers a purchase that was not made on Android: a purchase info without an order.
            result.Google_PurchaseInfo = new GooglePurchaseTemplate();
            result.Google_PurchaseInfo.developerPayload = string.Empty;
            result.Google_PurchaseInfo.token = string.Empty;
        }
        Debug.Log("[billing] purchase " + productId + " " + (paid ? "paid" : "unpaid"));
        if (OnPurchaseFlowFinishedAction != null) OnPurchaseFlowFinishedAction(result);
    }

    /// <summary>The product registered in UltimateMobileSettings with this id, or null.</summary>
    public UM_InAppProduct GetProductById(string id)
    {
        foreach (UM_InAppProduct product in UltimateMobileSettings.Instance.InAppProducts)
            if (product.id == id) return product;
        return null;
    }
}
