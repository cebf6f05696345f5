/*
 * Picks the next state from how many simple win lines the current spin produced, firing one event
 * for zero, one for exactly one and one for more than one. For example, three lines fire
 * multyLinesEvent.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class EstimatePayLinesCount : GameStateFsmAction
{
    public FsmEvent noLinesEvent;
    public FsmEvent singleLineEvent;
    public FsmEvent multyLinesEvent;

    /// <summary>
    /// An event left unset is skipped, so the state still finishes without a transition.
    /// </summary>
    private void FireEvent(FsmEvent fsmEvent)
    {
        if (fsmEvent != null)
        {
            Fsm.Event(fsmEvent);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        SpinResult result = GameLogic.SpinResult;
        int playWinLinesNumber = result.AllSimpleLines.Count;

        if (playWinLinesNumber > 0)
        {
            if (playWinLinesNumber > 1)
            {
                FireEvent(multyLinesEvent);
            }
            else
            {
                FireEvent(singleLineEvent);
            }
        }
        else
        {
            FireEvent(noLinesEvent);
        }

        FinishState();
    }
}
