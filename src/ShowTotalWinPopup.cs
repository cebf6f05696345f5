/*
 * Builds and runs a chain of end-of-spin steps for the current result. OnEnter scans the total win
 * records for a five-of-a-kind popup, then a big-win popup, then an advertisement bonus game, and
 * adds each one it finds in that order. It always ends the chain with FinishState and hands the
 * chain to a LinearMultyAction. A popup step calls InvokeNextActions only when its own popup is
 * hidden, while the bonus game step calls it right away.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowTotalWinPopup : GameStateFsmAction
{
    /// <summary>
    /// Keeps the running chain referenced after OnEnter returns.
    /// </summary>
    private LinearMultyAction action;

    public override void OnEnter()
    {
        base.OnEnter();

        SpinResult spinResult = GameLogic.SpinResult;

        List<ExecutingAction> showWinActions = new List<ExecutingAction>();

        // Each Check method returns on its first matching record, so there is at most one step of
        // each kind.
        ExecutingAction fiveOfKindAction = CheckFiveOfKind(spinResult);
        Logger.LogFormat("Has FiveOfKind win {0}", "GameLogic", fiveOfKindAction != null);
        if (fiveOfKindAction != null)
        {
            showWinActions.Add(fiveOfKindAction);
        }

        ExecutingAction winSizeAction = CheckWinSize(spinResult);

        if (winSizeAction != null)
        {
            showWinActions.Add(winSizeAction);
        }

        ExecutingAction advertiseAction = CheckAdvertisement(spinResult);
        Logger.LogFormat("Has advertisement win {0}", "GameLogic", advertiseAction != null);
        if (advertiseAction != null)
        {
            showWinActions.Add(advertiseAction);
        }

        // Always last. With no matching records it is the only step, and the state finishes as
        // soon as the chain runs.
        showWinActions.Add(new FunctionalityAction(FinishState));

        action = new LinearMultyAction(showWinActions.ToArray());
        action.Execute();
    }

    /// <summary>
    /// Step that opens the bonus game either with a coin prize or with an ad. It then passes
    /// control on without waiting for the game to close.
    /// </summary>
    private class ShopBonusGameAction : ExecutingAction
    {
        private enum Mode
        {
            Coins,
            Game
        }

        private readonly MinigamesManager manager;
        private readonly int coins;

        /// <summary>
        /// Chosen by the constructor: the overload with coins picks Coins, the other picks Game.
        /// </summary>
        private readonly Mode currentMode;

        public ShopBonusGameAction(MinigamesManager manager, int coins)
        {
            this.manager = manager;
            this.coins = coins;
            currentMode = Mode.Coins;
        }

        public ShopBonusGameAction(MinigamesManager manager)
        {
            this.manager = manager;
            currentMode = Mode.Game;
        }

        public override void Execute()
        {
            switch (currentMode)
            {
                case Mode.Coins:
                    manager.ShowBonusGameWithPrize(coins);
                    break;

                case Mode.Game:
                    manager.ShowBonusGameWithAd();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            InvokeNextActions();
        }
    }

    /// <summary>
    /// Acts on the first advertisement record. LastAdvertiserCoins above zero gives a prize game,
    /// for example 500 calls ShowBonusGameWithPrize(500). Zero or less gives the ad game. Returns
    /// null when no record has that class.
    /// </summary>
    private ExecutingAction CheckAdvertisement(SpinResult spinResult)
    {
        foreach (var totalWinRecord in spinResult.TotalWin)
        {
            if (totalWinRecord.classWin == GameClassWin.cwAdvertise)
            {
                Logger.LogFormat("Has Ad win value:{0} coins:{1}", "GameLogic", totalWinRecord.value,
                    GameLogic.LastAdvertiserCoins);

                if (GameLogic.LastAdvertiserCoins > 0)
                {
                    return new ShopBonusGameAction(minigamesManager, GameLogic.LastAdvertiserCoins);
                }
                return new ShopBonusGameAction(minigamesManager);
            }
        }

        return null;
    }

    private ExecutingAction CheckFiveOfKind(SpinResult spinResult)
    {
        foreach (var totalWinRecord in spinResult.TotalWin)
        {
            if (totalWinRecord.classWin == GameClassWin.cw5OfKind)
            {
                ShowPopupAction showPopupAction = new ShowPopupAction(winPopup, totalWinRecord.classWin,
                    totalWinRecord.value);
                return showPopupAction;
            }
        }

        return null;
    }

    /// <summary>
    /// Acts on the first record classed as big, extra big or ultra big; any later such records are
    /// ignored.
    /// </summary>
    private ExecutingAction CheckWinSize(SpinResult spinResult)
    {
        foreach (var totalWinRecord in spinResult.TotalWin)
        {
            if (totalWinRecord.classWin == GameClassWin.cwBig || totalWinRecord.classWin == GameClassWin.cwExtraBig ||
                totalWinRecord.classWin == GameClassWin.cwUltraBig)
            {
                Logger.LogFormat("Has WinSize win {0}", "GameLogic", totalWinRecord.classWin);

                ShowPopupAction showPopupAction =
                    new ShowPopupAction(winPopup, totalWinRecord.classWin, totalWinRecord.value);
                return showPopupAction;
            }
        }

        return null;
    }
}

/// <summary>
/// Shows the win popup for one class and value, then waits. The hide handler compares the class, so
/// a hide for another win class does not advance this step.
/// </summary>
public class ShowPopupAction : ExecutingAction
{
    private readonly GameClassWin classWin;
    private readonly int value;
    private readonly WinPopup winPopup;

    public ShowPopupAction(WinPopup winPopup, GameClassWin classWin, int value)
    {
        this.winPopup = winPopup;
        this.classWin = classWin;
        this.value = value;
    }

    public override void Execute()
    {
        // Because it subscribes before Show, a hide raised during Show is also handled.
        winPopup.HideWinPopup += WinPopup_Hided;
        winPopup.Show(classWin, value);
    }

    private void WinPopup_Hided(object sender, WinPopup.HideWinPopupArgs e)
    {
        if (e.ClassWin == classWin)
        {
            // It unsubscribes before continuing, so a later hide of the same class cannot advance
            // the chain twice.
            winPopup.HideWinPopup -= WinPopup_Hided;
            InvokeNextActions();
        }
    }
}
