/*
 * Runs a reel spin. It checks that a spin is affordable, starts a normal or dramatic reel
 * animation and finishes the state when the slots controller reports the animation done. A button
 * press while the reels turn stops them once. Without coins it shows the out-of-coins popup, fires
 * noCoins and finishes at once.
 */
using GameLogic;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Multi slot")]
public class ShowSpinningAnimation : GameStateFsmAction
{
    public FsmEvent noCoins;

    /// <summary>
    /// Guards against handling a press during a spin more than once; true means a press should be
    /// ignored.
    /// </summary>
    private bool precessPressed = true;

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
        
        precessPressed = false;

        bool hasCoins = GameLogic.CheckSpinOpportunity();
        betController.UpdateView();

        if (hasCoins)
        {
            Spin();
        }
        else
        {
            coinsController.ShowOutOfCoinsPopup();
            // Set so OnUpdate ignores the button for the rest of this already finished state.
            precessPressed = true;
            FireEvent(noCoins);
            FinishState();
        }

        // Clearing the press that started this spin keeps OnUpdate from treating it as a stop
        // request.
        spinButtonController.Pressed = false;
    }

    private void Spin()
    {
        SpinResult spinResult = GameLogic.Spin();

        // Subscribing before animating means a finish raised during the animate call is still
        // caught.
        slotsController.AnimationFinish += SlotsController_AnimationFinish;

        switch (spinResult.NeedToPlayDramaticAnimation)
        {
            case true:
                // The dramatic animation also takes the column of the second scatter.
                slotsController.AnimateDramatically(spinResult.Columns, spinResult.ColumnNumberWithSecondScatter);
                break;

            case false:
                slotsController.Animate(spinResult.Columns);
                break;
        }


        diamondsController.ShowDiamondsMovingFromSpinButton();
        coinsController.UpdateView();
    }

    private void Stop()
    {
        precessPressed = true;

        slotsController.Stop();
        spinButtonController.Pressed = false;
        // The button is disabled so no further presses arrive while the reels are stopping.
        spinButtonController.IsButtonEnable = false;

    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (spinButtonController.Pressed && precessPressed == false)
        {
            Stop();
        }
    }

    private void SlotsController_AnimationFinish()
    {
        // Unsubscribing first keeps later entries of this state from stacking handlers and
        // finishing twice.
        slotsController.AnimationFinish -= SlotsController_AnimationFinish;
        FinishState();
    }
}
