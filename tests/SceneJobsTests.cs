/*
 * Runs jobs through the player's scene with text commands such as spin, buy, level, gift and wait,
 * reading back the printed screen and labels. Each test starts with cleared prefs and recorded
 * bridge calls, and games use seed 1. Tests that need a certain outcome overwrite the static reels
 * with one key per reel. Dispose restores the reels and switches the store back to not paying. The
 * tests cover win display, stopping a line presentation, popups, level-up, gift timing, the held
 * Angler wild, purchases, mail and the rate prompt.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GameLogic;
using UnityEngine;
using Xunit;
using Bridge = com.lanrizo.slib.Bridge;

// The jobs through the player's scene and commands, on reels of one key each where a test needs an outcome.
[Collection("scene")]
public class SceneJobsTests : IDisposable
{
    /// <summary>
    /// A shallow clone is enough, because Reels replaces inner arrays rather than editing them.
    /// </summary>
    private readonly int[][] reels = (int[][])Rules.Reels.Clone();

    public SceneJobsTests()
    {
        PlayerPrefs.DeleteAll();
        Bridge.Calls.Clear();
    }

    public void Dispose()
    {
        Array.Copy(reels, Rules.Reels, reels.Length);
        StoreCatalog.PaysForTest = false;
    }

    private static void Reels(params int[] keys)
    {
        // Needs at least five keys; each becomes a one-key reel.
        Array.Copy(keys.Select(k => new[] { k }).ToArray(), Rules.Reels, 5);
    }

    private static Game Start(int gameMechanic = GameMechanic.MythicMaiden)
    {
        return new Game(gameMechanic, 1);
    }

    [Fact]
    public void WinningSpinCountsCoinsAndWinOnTheirLabels()
    {
        var game = Start();
        // Five of key 0 make every line a five-of-a-kind.
        Reels(0, 0, 0, 0, 0);
        var screen = game.Run("spin");
        var coins = GameContext.GameLogic.Coins;
        Assert.True(coins.CurrentWin > 0);
        Assert.Equal((coins.Value.ToString(), coins.CurrentWin.ToString()), (game.Scene.CoinsLabel.text, game.Scene.WinLabel.text));
        Assert.Contains("Has FiveOfKind win True", screen);
        Assert.Contains("state Idle", screen);
    }

    [Fact]
    public void TerminateStopsALinePresentation()
    {
        var game = Start();
        // Three of key 0, then 1s, so each line wins on its first three cells.
        Reels(0, 0, 0, 1, 1);
        game.Run("spin");
        var visualiser = Engine.Objects.Select(o => o.GetComponent<WinVisualiser>()).First(v => v != null);
        var line = GameContext.GameLogic.SpinResult.AllSimpleLines[0];
        // Only the cards of winning cells are expected to animate.
        var cards = line.cells.Where(c => c.win).Select(game.Scene.Slots.GetCard).ToList();
        var finished = false;
        var action = visualiser.GetShowSingleLineAction(line, true);
        // Chained, so finished shows whether the action ever passed control on.
        new LinearMultyAction(new[] { action, new FunctionalityAction(() => finished = true) }).Execute();
        Assert.All(cards, c => Assert.True(c.Animated));
        // Breaking the connections first keeps the chain from going on when Terminate stops the
        // animations.
        action.BreakConnections();
        ((ITerminated)action).Terminate();
        game.Run("wait 3");
        Assert.All(cards, c => Assert.False(c.Animated));
        Assert.False(finished);

        // A line left showing: the next spin frees its cards, which animate again when the pool hands them out.
        visualiser.GetShowSingleLineAction(line, false).Execute();
        game.Run("spin");
        // Freed cards go back to the pool; one taken again with Use animates, which enables its
        // TweenScale.
        Assert.All(cards, c => Assert.True(c.FreeToUse));
        cards[0].Use();
        cards[0].Animated = true;
        Assert.True(cards[0].GetComponent<TweenScale>().enabled);
    }

    [Fact]
    public void SpinWithoutCoinsOpensOutOfCoinsPopupWhoseBuyButtonOpensTheShop()
    {
        // Five coins is less than the bet, so the spin is refused.
        PlayerPrefs.SetInt("coins", 5);
        var game = Start();
        Assert.Contains("popup out of coins", game.Run("spin"));
        // buy from the out-of-coins popup replaces it with the shop popup.
        var screen = game.Run("buy");
        Assert.Contains("popup buy coins", screen);
        Assert.DoesNotContain("popup out of coins", screen);
    }

    [Fact]
    public void LevelUpShowsItsBonusesThenTheGameGoesOn()
    {
        // Experience 99 lets the next spin cross the level threshold.
        PlayerPrefs.SetInt("exp", 99);
        var game = Start();
        Assert.Contains("state Level", game.Run("spin"));
        var coins = GameContext.GameLogic.Coins;
        // Four level commands step through the bonuses. coins.Value is read after all four runs,
        // so the first screen already shows the final balance.
        var screens = Enumerable.Range(0, 4).Select(i => game.Run("level")).ToList();
        Assert.StartsWith("coins " + coins.Value + " |", screens[0]);
        Assert.Contains("popup level | " + Rules.LevelCoins, screens[0]);
        Assert.Equal(2, GameContext.GameLogic.Diamonds.CurrentLevel);
        Assert.Contains("state Idle", screens[3]);
        Assert.DoesNotContain("popup level", screens[3]);

        // The same on a spin that opens the bonus game: the machine goes on to the level popup.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("exp", 99);
        game = Start();
        // Three bonus keys open the bonus game, and the level popup still follows it.
        Reels(CardKeys.Bonus, CardKeys.Bonus, CardKeys.Bonus, 1, 2);
        var screen = game.Run("spin");
        Assert.Contains("popup bonus game", screen);
        Assert.Contains("popup level | " + Rules.LevelCoins, game.Run("level"));
    }

    [Fact]
    public void GiftAddsItsCoinsThenWaitsAnHourThatASaveKeeps()
    {
        var game = Start();
        var coins = GameContext.GameLogic.Coins.Value + Rules.GiftCoins;
        Assert.Contains("gift ready", game.Print());
        // The first gift adds its coins; the second shows a countdown and adds nothing.
        Assert.Contains("popup gift | " + Rules.GiftCoins, game.Run("gift"));
        Assert.Equal(coins.ToString(), game.Scene.CoinsLabel.text);
        var screen = game.Run("gift");
        Assert.Equal(coins.ToString(), game.Scene.CoinsLabel.text);
        // Parses the time left from the popup and allows up to 10 seconds already elapsed.
        var left = TimeSpan.Parse(Regex.Match(screen, @"popup gift \| ([\d:]+)").Groups[1].Value);
        Assert.InRange(left.TotalSeconds, Rules.GiftSeconds - 10, Rules.GiftSeconds);
        // A new Start reloads from prefs, keeping the balance and the waiting gift.
        Assert.StartsWith("coins " + coins + " |", screen = Start().Print());
        Assert.Contains("gift later", screen);

        // A giftTime one second in the past, stored as UTC ticks, makes the gift ready on load.
        PlayerPrefs.SetString("giftTime", DateTime.UtcNow.AddSeconds(-1).Ticks.ToString());
        Assert.Contains("gift ready", Start().Print());
    }

    [Fact]
    public void AnglerWildStaysStillWhileTheReelsRunAndIsBackInItsCell()
    {
        var game = Start(GameMechanic.Angler);
        Reels(1, CardKeys.Wild, 2, 3, 4);
        game.Run("spin");
        Reels(1, 2, 3, 4, 0);
        // Clicking the button starts the spin without waiting, so after half a second the reels
        // are still running.
        game.Scene.SpinButton.OnClick();
        game.Run("wait 0.5");
        // The held wilds sit directly under Slots rather than on a reel, one for each of rows 0 to
        // 2.
        var still = game.Scene.Slots.GetComponentsInChildren<AnglerWild>().Where(w => w.transform.parent == game.Scene.Slots.transform);
        Assert.Equal(new[] { 0, 1, 2 }, still.Select(w => w.freezedRow).OrderBy(r => r));
        game.Run("wait 10");
        // Once the spin has ended, column 1 shows the wilds again.
        Assert.Equal(new[] { CardKeys.Wild, CardKeys.Wild, CardKeys.Wild }, game.Scene.VisibleKeys()[1]);
    }

    [Fact]
    public void PurchaseAddsItsPackOnlyWhenTheStorePays()
    {
        var game = Start();
        var coins = GameContext.GameLogic.Coins.Value;
        game.Run("buy");
        Assert.Contains("popup buy coins | $0.99 | $4.99 | $9.99 | $19.99 | $34.99 | $99.99", game.Print());
        // While the store does not pay, the purchase sends a failure event and the coins stay
        // unchanged.
        Assert.Contains("slib SendEvent Failed to purchase product 107", game.Run("pack 3"));
        Assert.Equal(coins, GameContext.GameLogic.Coins.Value);

        StoreCatalog.PaysForTest = true;
        game.Run("buy");
        game.Run("pack 3");
        // Pack 3 adds 104000 coins to the label.
        Assert.Equal((coins + 104000).ToString(), game.Scene.CoinsLabel.text);
    }

    [Fact]
    public void IOSPurchaseManagerBuysOnItsStoreOnlyWhenItPays()
    {
        var manager = new IOSPurchaseManager(new IOSNativeSettings());
        string bought = null;
        manager.PurchasedProduct += (sender, e) => bought = e.ProductId;
        manager.Start();
        // Start initialises the catalog, so prices can be read.
        Assert.Equal((true, "$0.99"), (manager.IsInited, manager.GetProductPriceById(manager.Coins_1)));
        manager.Purchase(manager.Coins_2);
        Assert.Null(bought);
        Assert.Contains("SendEvent Failed to purchase product 107", Bridge.Calls);
        StoreCatalog.PaysForTest = true;
        manager.Purchase(manager.Coins_2);
        // The event carries the bought product's id.
        Assert.Equal("coins_2", bought);
    }

    [Fact]
    public void MailArrivesWithTheMessageAndTheLog()
    {
        var game = Start();
        // Points mail at the local machine; with no listener the send fails and an error is
        // logged.
        EMail.SmtpHost = "localhost";
        game.Run("mail someone@example.test hello");
        // Polls the log for up to 20 seconds, since the result is not there when the command
        // returns.
        Assert.True(SpinWait.SpinUntil(() => Logger.GetText().Contains("[MAIL] ERROR Failed to send mail"), TimeSpan.FromSeconds(20)));
        using var server = new SmtpListener();
        game.Run("mail someone@example.test hello");
        Assert.True(server.Message.Wait(TimeSpan.FromSeconds(20)));
        // The text after the first blank line is the body, which must start with the message and
        // include the log.
        Assert.StartsWith("hello", server.Message.Result.Split("\n\n", 2)[1]);
        Assert.Contains("[ADVERTIZER] PreloadSync", server.Message.Result);
    }

    [Fact]
    public void RateYesLaunchesTheRaterAndNoDoesNot()
    {
        var game = Start();
        game.Run("rate");
        // Answering no closes the prompt without launching the rater.
        Assert.DoesNotContain("popup rate", game.Run("no"));
        Assert.DoesNotContain("LaunchRater", Bridge.Calls);
        game.Run("rate");
        var screen = game.Run("yes");
        Assert.DoesNotContain("popup rate", screen);
        // Answering yes closes the prompt and records a LaunchRater call.
        Assert.Contains("slib LaunchRater", screen);
    }
}
