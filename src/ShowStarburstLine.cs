/*
 * PlayMaker state that hands the current spin's freeze-line cells to a Freezer on entry, then
 * finishes once the set time has passed. The Freezer is cached in statics shared by every instance
 * of this action.
 */
using GameLogic;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Multi slot")]
public class ShowStarburstLine : GameStateFsmAction
{
    public FsmFloat time = 7f;

    private float startTime;

    private static Freezer freezer;
    private static SlotsController freezerController;

    private static Freezer Freezer
    {
        get
        {
            // A new Freezer is made whenever the shared slotsController changes, so a cached one
            // is not reused for another controller.
            if (freezer == null || freezerController != slotsController)
            {
                freezer = Freezer.Create(GameContext.GameLogic.Logic, slotsController);
                freezerController = slotsController;
            }
            return freezer;
        }
    }

    public override void OnEnter()
    {
        var logic = GameContext.GameLogic;
        var spinResult = logic.SpinResult;
        var indexes = spinResult.FreezeLine.cells;
        Freezer.FreezeCards(indexes);
        startTime = Time.time;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (Time.time - startTime > time.Value)
        {
            FinishState();
        }
    }
}
