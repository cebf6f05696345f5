/*
 * Popup whose label shows either a fixed gift amount or a live countdown taken from the coin
 * logic.
 */
using System.Globalization;
using UnityEngine;

public class GiftCoinsPopup : Popup {
	private enum Mode {
		Time,
		Gift
	}

	[SerializeField]
	protected UILabel timeLabel;

	private Coins coins;

	private Mode currentMode;
	
	private int lastSeconds;

	protected override void Update()
	{
		base.Update();
		// In timer mode the label is rewritten only when the remaining gift seconds change.
		if (IsShowing && currentMode == Mode.Time)
		{
			if (lastSeconds != coins.GiftTime)
			{
				UpdateTimeLabel();
				lastSeconds = coins.GiftTime;
			}
		}
	}

	public void ShowGiftCoins(int giftValue)
	{
		Show();
		currentMode = Mode.Gift;
		timeLabel.text = giftValue.ToString(CultureInfo.InvariantCulture);
	}

	public void ShowTimer(Coins coinsLogic)
	{
		Show();
		currentMode = Mode.Time;
		// The coin logic is stored only in timer mode. Update reads it only in that mode, so gift
		// mode works without it.
		coins = coinsLogic;
		UpdateTimeLabel();
	}

	private void UpdateTimeLabel()
	{
		timeLabel.text = coins.GiftTimeString;
	}
}
