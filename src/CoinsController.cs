/*
 * Connects the coin logic to the odometer, win label, coin effects and the doubler button.
 * Initialize must run before the other methods, because they all read the coin logic it stores.
 * Initialize also subscribes to the level popup's coin change, and OnDestroy removes that
 * subscription. A win runs as a coroutine action: it starts an operation, plays the particles,
 * waits, then finishes the operation and updates the odometer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GameLogic;
using UnityEngine;

public class CoinsController : MonoBehaviour {
	[SerializeField]
	protected float animationDuration;

	[SerializeField]
	protected BuyCoinsController buyCoinsController;

	[SerializeField]
	protected CoinsAnimation coinsAnimation;

	[SerializeField]
	protected ParticleSystem coinsFX;

	[SerializeField]
	protected float delayBeforeFX;

	[SerializeField]
	protected DoublerButtonController doubleButton;

	[SerializeField]
	protected GiftCoinsController giftCoinsController;

	[SerializeField]
	protected Odometer odometer;

	[SerializeField]
	protected UILabel winLabel;

	private Coins coins;

	private int winLabelValue;

	protected void OnDestroy()
	{
		PopupsManager.Instance.levelPopup.CoinsChanged -= LevelPopup_CoinsChanged;
	}

	protected void Start() {
		doubleButton.IsEnabled = false;
		doubleButton.Click += OnDoubleButtonClick;
	}

	public void AddCoins(int value) {
		coins.Add(value);
		ShowAddCoinsAnimation();
	}

	public ExecutingAction GetShowCoinsMovingAction(List<GameTotalWinRecord> gameClassWin)
	{
		return new CoroutineAction(this, ShowCoinsMoving(gameClassWin));
	}

	public void Initialize(Coins coinsLogic)
	{
		coins = coinsLogic;
		odometer.InitializeValue(coins.Value);
		SetWinText(coins.CurrentWin);
		giftCoinsController.Initialize(coins);
		PopupsManager.Instance.levelPopup.CoinsChanged += LevelPopup_CoinsChanged;
	}

	public void ShowAddCoinsAnimation()
	{
		MasterAudio.PlaySound("fx-coin-add");
		coinsFX.Play();
		UpdateView();
	}

	public void ShowOutOfCoinsPopup()
	{
		buyCoinsController.ShowOutOfCoinsPopup();
	}

	public void TryEnableDoubleButton(bool value)
	{
		if (value)
		{
			// The button is enabled only when the logic holds a positive win, the shown win is
			// positive, and the doubler has not been played yet.
			if (coins.CurrentWin > 0 && winLabelValue > 0 && !coins.DoubleGamePlayed)
			{
				doubleButton.IsEnabled = true;
			}
			else
			{
				doubleButton.IsEnabled = false;
			}            
		}
		else
		{
			doubleButton.IsEnabled = false;
		}
	}

	public void UpdateView()
	{
		var coinsValue = coins.Value;
		// If the balance fell below the odometer's target, the odometer is reset straight to the
		// new value. Otherwise it goes through UpdateValue.
		if (odometer.TargetValue > coinsValue)
		{
			odometer.InitializeValue(coinsValue);
		}
		else
		{
			odometer.UpdateValue(coinsValue);
		}
	}

	public void UpdateWinResult()
	{
		SetWinText(coins.CurrentWin);
	}

	public void FinishDoubler(int coinsValue)
	{
		// Settles the doubler result in the logic, disables the button and shows the result as the
		// win. The coin sound and effect play only for a positive result.
		coins.FinishDoublerGame(coinsValue);
		TryEnableDoubleButton(false);
		SetWinText(coinsValue);

		if(coinsValue > 0)
		{
			ShowAddCoinsAnimation();
		}
	}

	private void LevelPopup_CoinsChanged() {
		UpdateView();
	}

	private void OnDoubleButtonClick()
	{
		var minigamesManager = MinigamesManager.Instance;
		minigamesManager.StartDoublerGame(coins.CurrentWin);
	}

	private void FinishOperationAnimation(int id) {
		MasterAudio.PlaySound("fx-coin-add");
		coinsFX.Play();
		coins.FinishOperation(id);
		UpdateView();
	}

	private void SetWinText(int value)
	{
		// TryEnableDoubleButton reads this cached value.
		winLabelValue = value;
		winLabel.text = value.ToString(CultureInfo.InvariantCulture);
	}

	private IEnumerator ShowCoinsMoving(List<GameTotalWinRecord> gameClassWin) {
		// An id of zero or less means no win operation started. The coroutine then ends at once,
		// with no effect and no waiting.
		var id = coins.StartCoinsWin();
		if (id > 0) {
			coinsAnimation.Show(gameClassWin);
			// The particles play for delayBeforeFX seconds before the balance is credited. After
			// that, the action keeps running for another animationDuration seconds.
			yield return new WaitForSeconds(delayBeforeFX);
			FinishOperationAnimation(id);
			yield return new WaitForSeconds(animationDuration);
		}
	}
}
