/*
 * Starts the coin-moving animation for the spin's total win in a one-step chain, then finishes the
 * state without waiting for it.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowCoinsMoving : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        SpinResult spinResult = GameLogic.SpinResult;
        var linearMultyAction = new LinearMultyAction(new[] { coinsController.GetShowCoinsMovingAction(spinResult.TotalWin)});
        linearMultyAction.Execute();

        FinishState();
    }
}
