/*
 * Starts the coin moving animation for the spin's total win and finishes without waiting for it.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowCoinsAnimation : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        SpinResult spinResult = GameContext.GameLogic.SpinResult;
        coinsController.GetShowCoinsMovingAction(spinResult.TotalWin).Execute();

        FinishState();
    }
}
