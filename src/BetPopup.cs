/*
 * Opens the popup and then fills its labels with a bet and a crystal price that arrive as
 * ready-made text.
 */
using UnityEngine;

public class BetPopup : Popup {
	[SerializeField]
	protected UILabel betLabel;

	[SerializeField]
	protected UILabel crystalLabel;

	public void Show(string betText, string crystalText)
	{
		Show();
		betLabel.text = betText;
		crystalLabel.text = crystalText;
	}
}
