/*
 * PlayMaker condition that is true when the current spin result carries a freeze line.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfHasFreezeLine : ConditionState
{
    protected override bool Condition()
    {
        var logic = GameContext.GameLogic;
        var spinResult = logic.SpinResult;
        return spinResult.FreezeLine != null;
    }
}
