/*
 * Switches the reels and background to free-spin visuals. It then shows the win popup for the
 * first free-spin record in the total win, and finishes the state once that popup action
 * completes, or straight away when there is none.
 */
using System.Collections.Generic;
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowFreeSpinsIntro : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        slotsController.SetFreeSpinMode(true);
        background.SetFreeSpinMode(true);
        
        List<ExecutingAction> actions = new List<ExecutingAction>();

        SpinResult spinResult = GameLogic.SpinResult;
        ExecutingAction freeSpinAction = CheckFreeSpin(spinResult);

        if (freeSpinAction != null)
        {
            actions.Add(freeSpinAction);
        }

        actions.Add(new FunctionalityAction(FinishState));

        LinearMultyAction linearMultyAction = new LinearMultyAction(actions.ToArray());
        linearMultyAction.Execute();
    }

    private ExecutingAction CheckFreeSpin(SpinResult spinResult)
    {
        // Only the first free-spin record is used; later ones are ignored.
        foreach (var totalWinRecord in spinResult.TotalWin)
        {
            if (totalWinRecord.classWin == GameClassWin.cwFreeSpin)
            {
                ShowPopupAction showPopupAction = new ShowPopupAction(winPopup, totalWinRecord.classWin,
                    totalWinRecord.value);
                return showPopupAction;
            }
        }

        return null;
    }
}
