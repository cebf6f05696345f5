/*
 * Shows the special lines of the current spin all at once: bonus game, diamonds, free spin and
 * advertise. It optionally waits for them before finishing the state.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowDiamondsLine : GameStateFsmAction
{
    public FsmBool wait;

    public override void OnEnter()
    {
        base.OnEnter();

        bool needToWait = wait.Value;

        SpinResult result = GameLogic.SpinResult;
        List<ExecutingAction> showLogicActions = new List<ExecutingAction>();

        // The spin result records that its special lines were handled, so entering this state
        // again for the same spin shows nothing new.
        if (!result.IsCompleteSpecialAction())
        {
            if (result.BonusGameLine != null)
            {
                // A bonus line forces waiting even when the wait variable is false.
                needToWait = true;
                showLogicActions.Add(winVisualiser.GetShowSpecialLineAction(result.BonusGameLine));
            }

            if (result.DiamondsLine != null)
            {
                showLogicActions.Add(winVisualiser.GetShowSpecialLineAction(result.DiamondsLine));
            }

            if (result.FreespinLine != null)
            {
                showLogicActions.Add(winVisualiser.GetShowSpecialLineAction(result.FreespinLine));
            }

            if (result.AdvertiseLine != null)
            {
                showLogicActions.Add(winVisualiser.GetShowSpecialLineAction(result.AdvertiseLine));
            }

            result.CompleteSpecialAction();
        }

        ExecutingAction singleLines;

        if (showLogicActions.Count > 0)
        {
            singleLines = new ParallelMultyAction(showLogicActions.ToArray());
        }
        else
        {
            // With nothing to show, the empty action keeps the code below uniform.
            singleLines = ExecutingAction.Empty;
        }

        if (needToWait)
        {
            // The chain runs FinishState only after the parallel line animations complete.
            var multyAction = new LinearMultyAction(new[] { singleLines, new FunctionalityAction(FinishState) });
            multyAction.Execute();
        }

        else
        {
            singleLines.Execute();
            FinishState();
        }
    }
}
