/*
 * Singleton that forwards every purchase member to one native purchase manager, including event
 * subscriptions. Start must be called before anything else, because every member reads the manager
 * that Start creates and starts.
 */
using System;

public class PaymentManager : BaseGenericSingleton<PaymentManager>, IPurchaseManager {
	private IPurchaseManager nativePurchaseManager;

	/// <summary>
	/// Handlers are attached to the native manager itself, so the sender they receive is that
	/// manager, not this singleton.
	/// </summary>
	public event EventHandler<PurchasedProductEventArgs> PurchasedProduct {
		add {
			nativePurchaseManager.PurchasedProduct += value;
		}

		remove {
			nativePurchaseManager.PurchasedProduct -= value;
		}
	}

	public string Coins_1 {
		get {
			return nativePurchaseManager.Coins_1;
		}
	}

	public string Coins_2 {
		get {
			return nativePurchaseManager.Coins_2;
		}
	}

	public string Coins_3 {
		get {
			return nativePurchaseManager.Coins_3;
		}
	}

	public string Coins_4 {
		get {
			return nativePurchaseManager.Coins_4;
		}
	}

	public string Coins_5 {
		get {
			return nativePurchaseManager.Coins_5;
		}
	}

	public string Coins_6 {
		get {
			return nativePurchaseManager.Coins_6;
		}
	}

	public bool IsInited {
		get {
			return nativePurchaseManager.IsInited;
		}
	}

	public string GetProductPriceById(string sku) {
		return nativePurchaseManager.GetProductPriceById(sku);
	}

	public void Purchase(string sku) {
		nativePurchaseManager.Purchase(sku);
	}

	public void Start() {
		nativePurchaseManager = new AndroidPurchaseManager();
		nativePurchaseManager.Start();
	}
}
