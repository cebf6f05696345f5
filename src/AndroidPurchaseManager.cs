/// <summary>
/// Passes price lookups and purchases for the six coin products to the Android billing client
/// singleton. Init subscribes to its events and connects with all six SKUs; the first Connected
/// marks the manager ready and unsubscribes, and each finished purchase is credited or reported as
/// a failure event.
/// </summary>
public class AndroidPurchaseManager : PurchaseManager {
	public override string GetProductPriceById(string sku) {
		return AndroidBillingClient.Instance.GetPrice(sku);
	}

	public override void Purchase(string sku) {
		AndroidBillingClient.Instance.Purchase(sku);
	}

	protected override void Init() {
		var client = AndroidBillingClient.Instance;
		client.Connected += OnBillingConnected;
		client.PurchaseFinished += OnPurchaseFinished;
		client.Connect(new[] { Coins_1, Coins_2, Coins_3, Coins_4, Coins_5, Coins_6 });
	}

	private void OnBillingConnected() {
		AndroidBillingClient.Instance.Connected -= OnBillingConnected;
		IsInited = true;
	}

	private void OnPurchaseFinished(string sku, bool paid) {
		if (paid) {
			OnPurchasedProduct(sku);
		}
		else {
			SlibBridge.SendEvent("Failed to purchase product", 107L);
		}
	}
}
