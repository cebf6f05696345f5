/*
 * Popup telling the player they lack coins; its buy button hides it and then raises
 * BuyCoinsButtonClick.
 */
using System;
using UnityEngine;

public class OutOfCoinsPopup : Popup
{
    public enum OutOfCoinsCases
    {
        NotEnoughMoney
    }

    [SerializeField]
    protected UIButton buyButton;

    [SerializeField]
    protected UILabel messageLabel;

    public event Action BuyCoinsButtonClick;

    protected override void Start()
    {
        base.Start();
        buyButton.SetEventDelegate(OnBuyButtonClick);
    }

    public void Show(int outOfCoinsCase)
    {
        messageLabel.text = "NOT ENOUGH COINS";
        Show();
    }

    private void OnBuyButtonClick()
    {
        Hide();

        // Copied to a local so a handler removed in between can't leave null between the check and
        // the call.
        var handler = BuyCoinsButtonClick;
        if (handler != null)
        {
            handler();
        }
    }
}
