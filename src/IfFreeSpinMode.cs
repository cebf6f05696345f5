/*
 * True while free spins are running or are the next game mode.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfFreeSpinMode : ConditionState
{
    protected override bool Condition()
    {
        return GameContext.GameLogic.GameMode == GameState.gsFreespin || GameContext.GameLogic.NextGameMode == GameState.gsFreespin;
    }
}
