/*
 * Runs the doubler and the bonus screens. The doubler is settled at once: a coin flip gives
 * nothing or twice the stake, handed to the coins controller. The bonus screens hide the main UI
 * and show the advertisement controller; when that hides, the UI is shown again and the Game scene
 * reloads.
 */
using UnityEngine;

public class MinigamesManager : BaseGenericSingleton<MinigamesManager>
{
    private const string SceneName = "Game";

    private AdvertisementController hookedController;

    public void StartDoublerGame(int coins)
    {
        GameContext.GameLogic.Coins.StartDoublerGame();
        UIBridge.Instance.coinsController.UpdateView();
        // Random.Range with ints excludes the top, so 0 and 1 are equally likely: half the time 0
        // coins, otherwise coins * 2.
        var result = Random.Range(0, 2) == 0 ? 0 : coins * 2;
        UIBridge.Instance.coinsController.FinishDoubler(result);
    }

    public void ShowBonusGameWithPrize(int coins)
    {
        PrepareBonusGame().ShowCoinsAnimations(coins);
    }

    public void ShowBonusGameWithAd()
    {
        PrepareBonusGame().ShowMiniGameAnimations();
    }

    private AdvertisementController PrepareBonusGame()
    {
        UIBridge.Instance.Hide();
        var controller = AdvertisementController.Instance;
        // Subscribes once per controller instance, so repeated bonus games don't call
        // OnBonusGameHided more than once.
        if (controller != hookedController)
        {
            hookedController = controller;
            controller.Hided += OnBonusGameHided;
        }

        return controller;
    }

    private void OnBonusGameHided(int coins)
    {
        UIBridge.Instance.Show();
        Application.LoadLevel(SceneName);
    }
}
