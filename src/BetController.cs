/*
 * Shows the current bet and steps it up or down through the bet logic's levels. When the player
 * changes the bet, a popup shows the bet and its crystal price.
 */
using System.Globalization;
using GameLogic;
using UnityEngine;

public class BetController : MonoBehaviour {
	[SerializeField]
	protected UILabel betLabel;

	private Bet bet;

	public void Initialize(Bet betLogic)
	{
		bet = betLogic;
		UpdateValue(bet.Value, false);
	}
	
	public void UpdateView()
	{
		UpdateValue(bet.Value, false);
	}

	protected void NextBet_Click()
	{
		// At the top level the bet stays unchanged, but the label and popup still refresh with the
		// current value.
		if (bet.IsAllowNextBetLevel)
		{
			bet.SetNextLevel();
		}
		UpdateValue(bet.Value, true);
	}

	protected void PrevBet_Click()
	{
		if (bet.IsAllowPrevBetLevel)
		{
			bet.SetPrevLevel();
		}

		UpdateValue(bet.Value, true);
	}

	private void UpdateValue(int value, bool showPopup)
	{
		var betText = value.ToString(CultureInfo.InvariantCulture);
		betLabel.text = betText;
		if (showPopup)
		{
			var crystalPriceText = bet.CrystalPrice.ToString(CultureInfo.InvariantCulture);
			PopupsManager.Instance.betPopup.Show(betText, crystalPriceText);
		}
	}
}
