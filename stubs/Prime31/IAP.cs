// Stand-in for Prime31's cross-platform store plugin (IAP, IAPProduct) and its Google Play purchase
// record (GooglePurchase). The store is not rebuilt and answers unpaid: every purchase request fails
// ("cancelled") unless a test approved it beforehand. Callbacks run at once, inside the call.
//
// For tests (none of these is part of the plugin):
//   IAP.StandInGrant(productId)  - approves the next purchase request of that product: it reports
//                                  (true, null); a non-consumable one is then owned and listed in
//                                  IAP.androidPurchasedItems (a consumable is used up at once, as the
//                                  plugin consumes it before calling back). One call, one purchase.
//   IAP.StandInPurchaseRequests  - the product ids the game asked to buy, in order.
//   IAP.StandInReset()           - forgets approvals, requests and owned products.
using System;
using System.Collections.Generic;
using System.Linq;

public static class IAP
{
    static readonly List<string> _grants = new List<string>();
    static readonly List<string> _requests = new List<string>();
    static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();

    public static IReadOnlyList<string> StandInPurchaseRequests
    {
        get { return _requests.AsReadOnly(); }
    }

    public static void StandInGrant(string productId)
    {
        _grants.Add(productId);
    }

    public static void StandInReset()
    {
        _grants.Clear();
        _requests.Clear();
        _owned.Clear();
    }

    public static void init(string androidPublicKey)
    {
    }

    /// <summary>Answers with one product per Android id, at a placeholder price.</summary>
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        List<IAPProduct> products = (androidSkus ?? new string[0]).Select(id => new IAPProduct
        {
            productId = id,
            title = id,
            price = "0.99",
            currencyCode = "USD"
        }).ToList();
        if (completionHandler != null)
        {
            completionHandler(products);
        }
    }

    /// <summary>The products the player owns: only non-consumables a test approved and the game bought.</summary>
    public static List<GooglePurchase> androidPurchasedItems
    {
        get { return new List<GooglePurchase>(_owned); }
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        Purchase(productId, true, completionHandler);
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        Purchase(productId, false, completionHandler);
    }

    static void Purchase(string productId, bool consumable, Action<bool, string> completionHandler)
    {
        _requests.Add(productId);
        bool granted = _grants.Remove(productId);
        if (granted && !consumable && !_owned.Any(p => p.productId == productId))
        {
            _owned.Add(new GooglePurchase
            {
                productId = productId,
                purchaseState = GooglePurchase.GooglePurchaseState.Purchased
            });
        }
        if (completionHandler != null)
        {
            completionHandler(granted, granted ? null : "Purchase cancelled: the store stand-in takes no payment");
        }
    }
}

/// <summary>A product as the store describes it.</summary>
public class IAPProduct
{
    public string productId;
    public string title;
    public string price;
    public string currencyCode;
}

/// <summary>A purchase Google Play reports as made.</summary>
public class GooglePurchase
{
    public enum GooglePurchaseState
    {
        Purchased
    }

    public string productId;
    public GooglePurchaseState purchaseState;
}
