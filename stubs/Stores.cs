// Stand-ins for the store plug-ins (billing services): the iOS StoreKit plug-in that IOSPurchaseManager calls and
// the Android billing plug-in that AndroidPurchaseManager calls. Both set up at once with prices for the six coin
// packs and answer every purchase unpaid (failed); only a test's own call (internal, seen by Tests) makes them pay.
using System;
using System.Collections.Generic;

internal static class StoreCatalog
{
    internal static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
    {
        { "coins_1", "$0.99" }, { "coins_2", "$4.99" }, { "coins_3", "$9.99" },
        { "coins_4", "$19.99" }, { "coins_5", "$34.99" }, { "coins_6", "$99.99" }
    };

    internal static bool PaysForTest;
}

public class IOSNativeSettings
{
    public List<string> InAppProducts = new List<string>(StoreCatalog.Prices.Keys);
}

public delegate void EventHandlerFunction();

public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
    public object data;
}

public class IOSProductTemplate
{
    public string id;
    public string localizedPrice;
}

public class IOSStoreKitResponse
{
    public string productIdentifier;
}

public class IOSInAppPurchaseManager
{
    private readonly List<string> products = new List<string>();
    private readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

    public static IOSInAppPurchaseManager instance { get; } = new IOSInAppPurchaseManager();

    public void addProductId(string id) { products.Add(id); }

    public void addEventListener(string eventName, Delegate handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }

    public void removeEventListener(string eventName, Delegate handler) { listeners.RemoveAll(l => l.Key == eventName && l.Value.Equals(handler)); }

    /// <summary>
    /// Raises store_kit_initialized synchronously, before loadStore returns, where the real
    /// StoreKit plug-in answers only after the App Store replies.
    /// </summary>
    public void loadStore() { Dispatch("store_kit_initialized", null); }

    public IOSProductTemplate GetProductById(string id)
    {
        return products.Contains(id) ? new IOSProductTemplate { id = id, localizedPrice = StoreCatalog.Prices[id] } : null;
    }

    public void buyProduct(string id)
    {
        if (StoreCatalog.PaysForTest) Dispatch("product_bought", new IOSStoreKitResponse { productIdentifier = id });
        else Dispatch("transaction_failed", null);
    }

    private void Dispatch(string eventName, object data)
    {
        foreach (var l in listeners.ToArray())
        {
            if (l.Key != eventName) continue;
            if (l.Value is EventHandlerFunction f) f();
            else ((DataEventHandlerFunction)l.Value)(new CEvent { data = data });
        }
    }
}

public class AndroidBillingClient
{
    public static AndroidBillingClient Instance { get; } = new AndroidBillingClient();

    private readonly List<string> skus = new List<string>();

    public event Action Connected;

    // sku, paid
    public event Action<string, bool> PurchaseFinished;

    public void Connect(IEnumerable<string> productIds)
    {
        skus.AddRange(productIds);
        if (Connected != null) Connected();
    }

    public string GetPrice(string sku)
    {
        return skus.Contains(sku) ? StoreCatalog.Prices[sku] : string.Empty;
    }

    public void Purchase(string sku)
    {
        if (PurchaseFinished != null) PurchaseFinished(sku, StoreCatalog.PaysForTest);
    }
}
