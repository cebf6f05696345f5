/*
 * Base class for platform purchase managers. It holds six product IDs, an initialized flag and the
 * purchase event. Subclasses implement store setup, pricing and buying, and they call
 * OnPurchasedProduct when a purchase completes.
 */
using System;
using UnityEngine;

public abstract class PurchaseManager : IPurchaseManager {
		protected PurchaseManager()
		{
			// In the editor the manager counts as initialized at once, so purchase popups can open
			// without a store.
			if (Application.isEditor)
			{
				IsInited = true;
			}

			Coins_1 = "coins_1";
			Coins_2 = "coins_2";
			Coins_3 = "coins_3";
			Coins_4 = "coins_4";
			Coins_5 = "coins_5";
			Coins_6 = "coins_6";
		}

		public event EventHandler<PurchasedProductEventArgs> PurchasedProduct;

		public abstract string GetProductPriceById(string sku);

		public abstract void Purchase(string sku);

		public string Coins_1 { get; protected set; }

		public string Coins_2 { get; protected set; }

		public string Coins_3 { get; protected set; }

		public string Coins_4 { get; protected set; }

		public string Coins_5 { get; protected set; }

		public string Coins_6 { get; protected set; }

		public bool IsInited { get; protected set; }

		public virtual void Start()
		{
			try
			{
				Init();
			}
			catch
			{
				// Any exception thrown by Init is caught and reported only through SlibBridge with
				// code 104. IsInited keeps whatever value it already had.
				SlibBridge.SendEvent("Error during payment manager initialization", 104L);
			}
		}

		protected abstract void Init();

		protected void OnPurchasedProduct(string id)
		{
			// Copying the delegate first means the null check and the call use the same handler
			// list.
			var handler = PurchasedProduct;
			if (handler != null)
			{
				handler(this, new PurchasedProductEventArgs(id));
			}
		}
	}
