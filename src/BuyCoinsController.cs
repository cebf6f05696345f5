/*
 * Opens the purchase popup from the buy-coins button and from the out-of-coins popup's buy button,
 * and credits coins when a purchase is reported. Start subscribes to both singleton events, and
 * OnDestroy removes those subscriptions.
 */
using UnityEngine;

public class BuyCoinsController : MonoBehaviour {
	[SerializeField]
	protected CoinsController coinsController;

	[SerializeField]
	protected UIButton buyCoinsButton;

	protected void Start()
	{
		GameObjectUtility.SetEventDelegate(buyCoinsButton, ShowPopup);
		PaymentManager.Instance.PurchasedProduct += PaymentManager_PurchasedProduct;
		PopupsManager.Instance.outOfCoinsPopup.BuyCoinsButtonClick += OutOfCoinsPopup_BuyCoinsButtonClick;
	}

	private void OutOfCoinsPopup_BuyCoinsButtonClick() {
		ShowPopup();
	}

	protected void OnDestroy()
	{
		PaymentManager.Instance.PurchasedProduct -= PaymentManager_PurchasedProduct;
		PopupsManager.Instance.outOfCoinsPopup.BuyCoinsButtonClick -= OutOfCoinsPopup_BuyCoinsButtonClick;
	}

	/// <summary>
	/// Compares the SKU against the six product IDs in order and returns the coin amount for the
	/// first match. An unknown SKU returns 0, so AddCoins adds nothing to the balance but still
	/// plays the coin sound and effect.
	/// </summary>
	private int GetCoinsBySKU(string sku)
	{
		if (sku == PaymentManager.Instance.Coins_1) {
			return 3450;
		}
		if (sku == PaymentManager.Instance.Coins_2)
		{
			return 25000;
		}
		if (sku == PaymentManager.Instance.Coins_3)
		{
			return 104000;
		}
		if (sku == PaymentManager.Instance.Coins_4)
		{
			return 374000;
		}
		if (sku == PaymentManager.Instance.Coins_5)
		{
			return 720000;
		}
		if (sku == PaymentManager.Instance.Coins_6)
		{
			return 2000000;
		}
		return 0;
	}

	private void PaymentManager_PurchasedProduct(object sender, PurchasedProductEventArgs e)
	{
		var sku = e.ProductId;
		coinsController.AddCoins(GetCoinsBySKU(sku));
	}

	private void ShowPopup()
	{
		// The popup opens only after the store has initialized. Before that, the click does
		// nothing.
		if (PaymentManager.Instance.IsInited)
		{
			PopupsManager.Instance.buyCoinsPopup.Show();
		}
	}

	public void ShowOutOfCoinsPopup()
	{
		PopupsManager.Instance.outOfCoinsPopup.Show((int)OutOfCoinsPopup.OutOfCoinsCases.NotEnoughMoney);
	}
}
