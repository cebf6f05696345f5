/*
 * Shows whether gift coins are ready, switching between a coins sprite and a clock sprite, and on
 * click either collects the gift or shows a countdown popup. Update polls the Coins logic each
 * frame and repaints only when availability flips.
 */
using UnityEngine;

public class GiftCoinsController : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected UISprite clockSprite;

    [SerializeField]
    protected UISprite coinsSprite;

    [SerializeField]
    protected GiftCoinsPopup giftPopup;

    [SerializeField]
    protected CoinsController coinsController;

    private Coins coins;
    /// <summary>
    /// Starts false and Initialize does not set it, so when gifts are available at start the first
    /// Update repaints once more.
    /// </summary>
    private bool lastIsGiftCoins;

    #endregion

    #region Unity lifecycle

    protected void Update()
    {
        // Skips polling until Initialize has supplied the logic.
        if (coins != null)
        {
            if (coins.IsGiftCoins != lastIsGiftCoins)
            {
                lastIsGiftCoins = coins.IsGiftCoins;
                SetGiftSprite();
            }
        }
    }

    #endregion

    #region Public methods

    public void Initialize(Coins coinsLogic)
    {
        coins = coinsLogic;
        SetGiftSprite();
    }

    public void OnGiftCoinsButtonClick()
    {
        if (coins.IsGiftCoins)
        {
            // Collecting returns the amount, which the popup displays after the coins animation is
            // triggered.
            int value = coins.TakeGiftCoins();
            coinsController.ShowAddCoinsAnimation();
            giftPopup.ShowGiftCoins(value);
        }
        else
        {
            // With no gift available the popup gets the Coins object itself to show the remaining
            // time.
            giftPopup.ShowTimer(coins);
        }
    }

    #endregion

    #region Private methods

    private void SetGiftSprite()
    {
        // Exactly one of the two sprites is enabled at any time.
        coinsSprite.enabled = coins.IsGiftCoins;
        clockSprite.enabled = !coins.IsGiftCoins;
    }

    #endregion
}
