/*
 * Drives the slot rules through GameLogicWrapper with the static Rules.Reels overwritten so each
 * reel holds a single key, which fixes every spin's outcome. Each test starts from cleared
 * PlayerPrefs, so a new wrapper loads default saved figures. Dispose copies the saved reel arrays
 * back so later tests see the real reels. Tests cover line wins, scatter free spins, experience
 * levels, bet limits, the deferred display of coins and experience, and the freeze rules of Angler
 * and Starburst. Saved state is checked by building a second wrapper and comparing.
 */
using System;
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

// The game rules through GameLogicWrapper, on reels of one key each (a column shows it in all three rows).
[Collection("scene")]
public class GameLogicTests : IDisposable
{
    /// <summary>
    /// Short aliases for the special keys used to build reels.
    /// </summary>
    private const int W = CardKeys.Wild, S = CardKeys.Scatter, D = CardKeys.Diamond;

    /// <summary>
    /// Array.Clone is shallow and copies only the outer array; that is enough because the tests
    /// replace inner arrays rather than editing them.
    /// </summary>
    private readonly int[][] reels = (int[][])Rules.Reels.Clone();

    public GameLogicTests() => PlayerPrefs.DeleteAll();

    public void Dispose() => Array.Copy(reels, Rules.Reels, reels.Length);

    /// <summary>
    /// Needs at least five keys, or Array.Copy throws. Each key becomes a one-key reel, so its
    /// column shows that key in every row.
    /// </summary>
    private static void Reels(params int[] keys) => Array.Copy(keys.Select(k => new[] { k }).ToArray(), Rules.Reels, 5);

    // A new game reads the saved (true) figures.
    private static GameLogicWrapper Game(GameLogicList logic = GameLogicList.glMythicMaiden) => new GameLogicWrapper(logic);

    // Stops the operations the last spin opened (and shows its level bonus), as the animations do.
    private static void ShowAll(GameLogicWrapper game)
    {
        // Each Start call returns an id that FinishOperation takes; finishing is what moves the
        // shown Value.
        game.Coins.FinishOperation(game.Coins.StartCoinsWin());
        game.Diamonds.FinishOperation(game.Diamonds.StartExpFromSpin());
        game.Diamonds.FinishOperation(game.Diamonds.StartExpFromCards());
        game.Diamonds.TakeBonus();
    }

    [Fact]
    public void LinePaysWithWildAndNotWithGap()
    {
        var game = Game();
        // With one key per column, 0, W, 0 gives every line three matching cells, and the 1 in
        // column 3 ends the run; each line then pays Rules.Pays[0][0].
        Reels(0, W, 0, 1, 2);
        SpinResult result = game.Spin();
        Assert.True(result.IsWin());
        Assert.All(result.AllSimpleLines, line => Assert.Equal(new[] { true, true, true, false, false }, line.cells.Select(c => c.win)));
        Assert.Equal(Rules.Lines.Length * Rules.Pays[0][0], game.Coins.CurrentWin);

        // The 1 in column 1 breaks the run after one cell, so no line pays even though the last
        // three reels match the first.
        Reels(0, 1, 0, 0, 0);
        result = game.Spin();
        Assert.False(result.IsWin());
        Assert.Empty(result.AllSimpleLines);
        Assert.Equal(0, game.Coins.CurrentWin);
    }

    [Fact]
    public void ThreeScattersGiveFreeSpinsThatCostNothing()
    {
        var game = Game();
        // Only this first spin's bet is expected to be taken; the free spins that follow cost
        // nothing.
        int coins = game.Coins.Value - game.Bet.Value;
        Reels(S, S, S, 1, 2);
        SpinResult result = game.Spin();
        Assert.True(result.NeedToPlayDramaticAnimation);
        // Columns are zero-based: scatters on columns 0, 1 and 2 put the second one on column 1.
        Assert.Equal(1, result.ColumnNumberWithSecondScatter);
        // Three scatter columns of three rows make nine cells.
        Assert.Equal(9, result.FreespinLine.cells.Length);
        Assert.Contains(result.TotalWin, r => r.classWin == GameClassWin.cwFreeSpin && r.value == Rules.FreeSpins[0]);
        Assert.True(game.IsEnteringToFreeSpinMode);
        Assert.Equal(GameState.gsFreespin, game.GameMode);

        // Reels with no win, so the free spins change no coins.
        Reels(1, 2, 3, 4, 5);
        for (int i = 0; i < Rules.FreeSpins[0]; i++)
        {
            Assert.True(game.CheckSpinOpportunity());
            game.Spin();
        }

        Assert.True(game.IsExitingFromFreeSpinMode);
        Assert.Equal(GameState.gsNormal, game.GameMode);
        Assert.Equal(coins, game.Coins.Value);
        // A fresh wrapper loads the same balance, which shows it was saved.
        Assert.Equal(coins, Game().Coins.Value);
    }

    [Fact]
    public void CrossingExpThresholdMovesLevelAndGivesBonuses()
    {
        var game = Game();
        Reels(D, D, D, 1, 2);
        // MaxBet calls are at least enough to reach the top level; extra calls stop at the cap, as
        // BetCannotPassMaxBetLevel checks.
        Enumerable.Range(0, game.Bet.MaxBet).ToList().ForEach(i => game.Bet.SetNextLevel());
        int maxBet = game.Bet.MaxBet, expSpin = game.Diamonds.DiamondsForSpin;
        // Experience per spin is the spin's own diamonds plus nine diamond cells (three columns of
        // three rows) at CrystalPrice each.
        int exp = expSpin + 9 * game.Bet.CrystalPrice;
        // Spins while the running total stays below NextLevelValue. For example, with 30 per spin
        // and a threshold of 100, spins 1 to 3 (30, 60, 90) stay on level 1 and the spin after the
        // loop crosses it.
        for (int spins = 1; spins * exp < game.Diamonds.NextLevelValue; spins++)
        {
            game.Spin();
            Assert.Equal(9, game.SpinResult.DiamondsLine.cells.Length);
            Assert.False(game.Diamonds.IsMoveToNextLevel);
            // Finishes the spin's pending operations as the animations would, so the shown
            // experience keeps up between spins.
            ShowAll(game);
        }

        game.Spin();
        Assert.True(game.Diamonds.IsMoveToNextLevel);
        Assert.Equal(2, game.Diamonds.CurrentLevel);
        var bonus = game.Diamonds.NextLevelBonus;
        // The bigger-bet bonus opens the level one above the old MaxBet.
        Assert.Equal(maxBet + 1, bonus.Single(b => b.type == GameClassBonus.cbBigBetlevel).value);
        GameBonusRecord expBonus = bonus.Single(b => b.type == GameClassBonus.cbExp);
        // lastValue holds the per-spin experience before the level-up; value is the larger new
        // one.
        Assert.Equal(expSpin, expBonus.lastValue);
        Assert.True(expBonus.value > expSpin);
        Assert.True(bonus.Single(b => b.type == GameClassBonus.cbCoins).value > 0);
        ShowAll(game);
        // After the level bonus is taken, the saved balance matches the shown one.
        Assert.Equal(Game().Coins.Value, game.Coins.Value);

        // The next spin clears IsMoveToNextLevel.
        game.Spin();
        Assert.False(game.Diamonds.IsMoveToNextLevel);
    }

    [Fact]
    public void BetCannotPassMaxBetLevel()
    {
        Bet bet = Game().Bet;
        Enumerable.Range(0, 10).ToList().ForEach(i => bet.SetNextLevel());
        Assert.Equal(bet.MaxBet, bet.BetLevel);
        Assert.False(bet.IsAllowNextBetLevel);
        // At the top level the bet is MaxBet for each of the lines.
        Assert.Equal(bet.MaxBet * Rules.Lines.Length, bet.Value);
        Enumerable.Range(0, 10).ToList().ForEach(i => bet.SetPrevLevel());
        Assert.False(bet.IsAllowPrevBetLevel);
    }

    [Fact]
    public void ShownFiguresCatchUpOncePerOperation()
    {
        var game = Game();
        int coins = game.Coins.Value - game.Bet.Value, exp = game.Diamonds.Value;
        Reels(0, W, 0, D, 2);
        game.Spin();
        // The spin takes the bet at once, but the win waits for its operation.
        Assert.Equal(coins, game.Coins.Value);

        int id = game.Coins.StartCoinsWin();
        Assert.Equal(coins, game.Coins.Value);
        game.Coins.FinishOperation(id);
        // Finishing the same id twice still adds the win only once.
        game.Coins.FinishOperation(id);
        Assert.Equal(coins + game.Coins.CurrentWin, game.Coins.Value);
        // Once the win has been shown, a new StartCoinsWin gives 0.
        Assert.Equal(0, game.Coins.StartCoinsWin());

        int spinId = game.Diamonds.StartExpFromSpin(), cardsId = game.Diamonds.StartExpFromCards();
        Assert.Equal(exp, game.Diamonds.Value);
        game.Diamonds.FinishOperation(spinId);
        game.Diamonds.FinishOperation(spinId);
        Assert.Equal(exp + game.Diamonds.DiamondsForSpin, game.Diamonds.Value);
        game.Diamonds.FinishOperation(cardsId);
        // The cards operation adds column 3's three diamond cells at CrystalPrice each.
        Assert.Equal(exp + game.Diamonds.DiamondsForSpin + 3 * game.Bet.CrystalPrice, game.Diamonds.Value);
        Assert.Equal(Game().Diamonds.Value, game.Diamonds.Value);
    }

    [Fact]
    public void SpinIsRefusedWhenCoinsAreShort()
    {
        var game = Game();
        // Sets the balance to exactly the bet, which still allows a spin; one coin less and the
        // spin is refused.
        game.Coins.Add(game.Bet.Value - game.Coins.Value);
        Assert.True(game.CheckSpinOpportunity());
        game.Coins.Add(-1);
        Assert.False(game.CheckSpinOpportunity());
    }

    [Fact]
    public void AnglerHoldsItsWildForTheNextSpin()
    {
        var game = Game(GameLogicList.glAngler);
        // A wild in column 1 freezes that column's three cells; column 2 is not frozen.
        Reels(1, W, 2, 3, 4);
        SpinResult result = game.Spin();
        Assert.Equal(3, result.FreezeLine.cells.Length);
        Assert.All(result.FreezeLine.cells, cell => Assert.True(game.IsFreeze(cell.col, cell.row)));
        Assert.False(game.IsFreeze(2, 1));

        Reels(1, 2, 2, 3, 4);
        // The next spin still shows the held wild although reel 1 now holds key 2, and the hold is
        // then released.
        Assert.Equal(new[] { W, W, W }, game.Spin().Columns[1].Rows);
        Assert.False(game.IsFreeze(1, 1));
        // The spin after that shows the reel's own key again, with no freeze line.
        Assert.Equal(new[] { 2, 2, 2 }, game.Spin().Columns[1].Rows);
        Assert.Null(game.SpinResult.FreezeLine);
    }

    [Fact]
    public void StarburstKeepsExpandedColumnUntilNoNewWild()
    {
        var game = Game(GameLogicList.glStarburst);
        Reels(1, 0, 2, 3, 4);
        // Reel 1 carries a wild among other keys; the test expects it to expand over the whole
        // column and be held.
        Rules.Reels[1] = new[] { W, 0, 2 };
        SpinResult result = game.Spin();
        Assert.Equal(new[] { W, W, W }, result.Columns[1].Rows);
        Assert.Contains(result.FreezeLine.cells, cell => cell.col == 1 && cell.row == 1);

        // With zero coins a spin is still allowed while the column is held, and the balance
        // afterwards equals only the win, so no bet was taken.
        game.Coins.Add(-game.Coins.Value);
        Assert.True(game.CheckSpinOpportunity());
        Reels(1, 0, W, 3, 4);
        result = game.Spin();
        // A new wild in column 2 adds a second expanded column, so six cells are held.
        Assert.Equal(6, result.FreezeLine.cells.Length);
        Assert.Equal(new[] { W, W, W }, result.Columns[1].Rows);
        Assert.Equal(game.Coins.CurrentWin, Game().Coins.Value);

        // With no new wild there is no freeze line; column 2 still shows its wilds for this spin,
        // and the spin after shows reel 1's own key again.
        Reels(1, 0, 2, 3, 4);
        result = game.Spin();
        Assert.Null(result.FreezeLine);
        Assert.Equal(new[] { W, W, W }, result.Columns[2].Rows);
        Assert.Equal(new[] { 0, 0, 0 }, game.Spin().Columns[1].Rows);
    }

    [Fact]
    public void SavedProgressComesBack()
    {
        var game = Game();
        // Scatters give free spins and diamonds give experience, so the loop ends on a level-up
        // with free spins in hand.
        Reels(S, S, S, D, D);
        game.Bet.SetNextLevel();
        game.Bet.SetNextLevel();
        while (!game.Diamonds.IsMoveToNextLevel)
        {
            game.Spin();
            ShowAll(game);
        }

        // Takes the gift so that its saved flag can be checked as false.
        game.Coins.TakeGiftCoins();
        var loaded = Game();
        Assert.Equal(game.Coins.Value, loaded.Coins.Value);
        Assert.Equal(game.Diamonds.Value, loaded.Diamonds.Value);
        Assert.Equal(2, loaded.Diamonds.CurrentLevel);
        // Two SetNextLevel calls from the starting level give level 3.
        Assert.Equal(3, loaded.Bet.BetLevel);
        Assert.Equal(game.FreeSpinsCount, loaded.FreeSpinsCount);
        Assert.False(loaded.Coins.IsGiftCoins);
    }
}
