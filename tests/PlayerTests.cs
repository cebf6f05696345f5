/*
 * Runs one spin in each game mechanic through the player's commands, with cleared prefs and seed
 * 42. It checks that the scene shows the logic's columns, that the balance lost the bet and gained
 * the win, and that the screen reports them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each game through the player's scene and commands: one spin.
[Collection("scene")]
public class PlayerTests
{
    [Theory]
    [InlineData(GameMechanic.MythicMaiden)]
    [InlineData(GameMechanic.Angler)]
    [InlineData(GameMechanic.StarBurst)]
    public void SpinShowsTheLogicsColumnsAndTakesTheBet(int gameMechanic)
    {
        PlayerPrefs.DeleteAll();
        var game = new Game(gameMechanic, 42);
        var logic = GameContext.GameLogic;
        int coins = logic.Coins.Value, bet = logic.Bet.Value;

        var screen = game.Run("spin");

        // Running must keep the same logic object that the Game constructor set up.
        Assert.Same(logic, GameContext.GameLogic);
        Assert.Equal(logic.SpinResult.Columns.Select(c => c.Rows), game.Scene.VisibleKeys());
        Assert.Equal(coins - bet + logic.Coins.CurrentWin, logic.Coins.Value);
        Assert.StartsWith("coins " + logic.Coins.Value + " |", screen);
        Assert.Contains("state Idle", screen);
    }
}
