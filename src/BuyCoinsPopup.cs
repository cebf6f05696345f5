/*
 * Purchase popup with six toggles and six price labels, each pair tied to one product ID from the
 * payment manager. Start checks once per frame until the store is initialized, then fills the
 * prices. Show works only when the store is ready: it clears every toggle, refreshes the prices
 * and reveals the view. BuyCoins requests a purchase for each toggle that is on, then hides the
 * view.
 */
using System.Collections;
using UnityEngine;

public class BuyCoinsPopup : MonoBehaviour {
	[SerializeField]
	protected UIToggle coins1Toggle;

	[SerializeField]
	protected UIToggle coins2Toggle;

	[SerializeField]
	protected UIToggle coins3Toggle;

	[SerializeField]
	protected UIToggle coins4Toggle;

	[SerializeField]
	protected UIToggle coins5Toggle;

	[SerializeField]
	protected UIToggle coins6Toggle;

	[SerializeField]
	protected UILabel coins1Label;

	[SerializeField]
	protected UILabel coins2Label;

	[SerializeField]
	protected UILabel coins3Label;

	[SerializeField]
	protected UILabel coins4Label;

	[SerializeField]
	protected UILabel coins5Label;

	[SerializeField]
	protected UILabel coins6Label;

	[SerializeField]
	protected Transform view;

	public void Hide()
	{
		view.gameObject.SetActive(false);
	}

	protected IEnumerator Start()
	{
		var manager = PaymentManager.Instance;
		while (!manager.IsInited) {
			yield return null;
		}
		SetLabels();
	}

	/// <summary>
	/// Each toggle is checked on its own, so if several are on, several purchases are requested in
	/// order from 1 to 6.
	/// </summary>
	public void BuyCoins()
	{
		var manager = PaymentManager.Instance;
		if (coins1Toggle.value)
		{
			manager.Purchase(manager.Coins_1);
		}

		if (coins2Toggle.value)
		{
			manager.Purchase(manager.Coins_2);
		}

		if (coins3Toggle.value)
		{
			manager.Purchase(manager.Coins_3);
		}

		if (coins4Toggle.value)
		{
			manager.Purchase(manager.Coins_4);
		}

		if (coins5Toggle.value)
		{
			manager.Purchase(manager.Coins_5);
		}

		if (coins6Toggle.value)
		{
			manager.Purchase(manager.Coins_6);
		}
		Hide();
	}

	private void SetLabels()
	{
		var manager = PaymentManager.Instance;
		InitializeLabel(manager.Coins_1, coins1Label);
		InitializeLabel(manager.Coins_2, coins2Label);
		InitializeLabel(manager.Coins_3, coins3Label);
		InitializeLabel(manager.Coins_4, coins4Label);
		InitializeLabel(manager.Coins_5, coins5Label);
		InitializeLabel(manager.Coins_6, coins6Label);
	}

	public void Show()
	{
		var manager = PaymentManager.Instance;
		if (manager.IsInited)
		{
			coins1Toggle.value = false;
			coins2Toggle.value = false;
			coins3Toggle.value = false;
			coins4Toggle.value = false;
			coins5Toggle.value = false;
			coins6Toggle.value = false;
			SetLabels();
			view.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The label shows whatever price text the store returns for the SKU. The iOS manager returns
	/// an empty string for an unknown product.
	/// </summary>
	private void InitializeLabel(string sku, UILabel label)
	{
		var price = PaymentManager.Instance.GetProductPriceById(sku);
		label.text = price;
	}
}
