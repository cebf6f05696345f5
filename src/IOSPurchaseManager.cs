/// <summary>
/// Connects the shared purchase flow to the iOS store plugin. The constructor replaces the six
/// default product IDs with the first six entries of the plugin settings' list, so that list must
/// hold at least six. Init registers those IDs, listens for store start, purchases and failed
/// transactions, then loads the store. IsInited turns true only when the start event fires, and
/// that listener then removes itself. A purchase raises PurchasedProduct with its identifier. A
/// failure or unexpected response only sends a SlibBridge event with code 107. Prices are the
/// plugin's localized price, or empty text for an unknown product.
/// </summary>
public class IOSPurchaseManager : PurchaseManager {
	public IOSPurchaseManager(IOSNativeSettings settings) : base() {
		Coins_1 = settings.InAppProducts[0];
		Coins_2 = settings.InAppProducts[1];
		Coins_3 = settings.InAppProducts[2];
		Coins_4 = settings.InAppProducts[3];
		Coins_5 = settings.InAppProducts[4];
		Coins_6 = settings.InAppProducts[5];
	}

	public override string GetProductPriceById(string sku) {
		var product = IOSInAppPurchaseManager.instance.GetProductById(sku);
		if (product != null) {
			return product.localizedPrice;
		}
		return string.Empty;
	}

	public override void Purchase(string sku) {
		IOSInAppPurchaseManager.instance.buyProduct(sku);
	}

	protected override void Init() {
		IOSInAppPurchaseManager.instance.addProductId(Coins_1);
		IOSInAppPurchaseManager.instance.addProductId(Coins_2);
		IOSInAppPurchaseManager.instance.addProductId(Coins_3);
		IOSInAppPurchaseManager.instance.addProductId(Coins_4);
		IOSInAppPurchaseManager.instance.addProductId(Coins_5);
		IOSInAppPurchaseManager.instance.addProductId(Coins_6);
		IOSInAppPurchaseManager.instance.addEventListener("store_kit_initialized", new EventHandlerFunction(OnStoreKitInitialized));
		IOSInAppPurchaseManager.instance.addEventListener("product_bought", new DataEventHandlerFunction(OnProductBought));
		IOSInAppPurchaseManager.instance.addEventListener("transaction_failed", new DataEventHandlerFunction(OnTransactionFailed));
		IOSInAppPurchaseManager.instance.loadStore();
	}

	private static void OnTransactionFailed(CEvent e) {
		SlibBridge.SendEvent("Failed to purchase product", 107L);
	}

	private void OnProductBought(CEvent e) {
		var data = e.data as IOSStoreKitResponse;
		if (data != null) {
			OnPurchasedProduct(data.productIdentifier);
		}
		else {
			SlibBridge.SendEvent("Failed to purchase product", 107L);
		}
	}

	private void OnStoreKitInitialized() {
		IOSInAppPurchaseManager.instance.removeEventListener("store_kit_initialized", new EventHandlerFunction(OnStoreKitInitialized));
		IsInited = true;
	}
}
