/*
 * ShowCoinsAnimations or ShowMiniGameAnimations picks a random card from the cards config, which
 * is loaded again on each call, and shows it with a countdown of the set seconds. Either the
 * countdown's end or the install click hides the view and reports the stored prize through
 * OnHided.
 */
using System.Globalization;
using UnityEngine;

// The bonus game: a card of fate with the spin's prize (credited by the game logic) or with the promoted game.
public class BonusGame : AdvertisementController
{
    [SerializeField]
    protected BonusGameCardDescriptionView view;

    [SerializeField]
    protected UILabel coinsLabel;

    [SerializeField]
    protected int seconds = 10;

    /// <summary>
    /// Stays 0 for the promoted-game card, so Finish reports 0 in that case.
    /// </summary>
    private int prize;

    protected void Start()
    {
        view.TimeFinished += Finish;
        view.InstallButtonClick += OnInstallButtonClick;
    }

    public override void ShowCoinsAnimations(int coins)
    {
        prize = coins;
        coinsLabel.text = coins.ToString(CultureInfo.InvariantCulture);
        Show(MathUtility.SelectRandomValue(LoadConfig().coinsCards), null);
    }

    public override void ShowMiniGameAnimations()
    {
        prize = 0;
        coinsLabel.text = string.Empty;
        Show(MathUtility.SelectRandomValue(LoadConfig().bonusGameCards), SlibBridge.Instance.LastSyncInfo);
    }

    private static CardsConfig LoadConfig()
    {
        return ResourcesManager.LoadDataFromJson<CardsConfig>("Configuration/CardsConfig");
    }

    private void Show(CardOfFate card, SyncGameInfo info)
    {
        view.Show(card, info);
        view.StartTimer(seconds);
    }

    private void OnInstallButtonClick()
    {
        // Launches the promoted game before finishing, so the card closes without waiting for the
        // timer.
        SlibBridge.LaunchSync();
        Finish();
    }

    private void Finish()
    {
        view.Hide();
        OnHided(prize);
    }
}
