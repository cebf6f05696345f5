/*
 * Decides whether the button must be blocked after a spin. It returns true when any one applies: a
 * notable win class, diamonds moving to the next level, entering or leaving free spins, or a bonus
 * game line.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfNeedToBlockButton : ConditionState
{
    protected override bool Condition()
    {
        GameLogicWrapper gameLogic = GameContext.GameLogic;
        SpinResult spinResult = gameLogic.SpinResult;
        Diamonds diamonds = gameLogic.Diamonds;

        return HasWin(spinResult) || NextLevel(diamonds) || FreeSpinsChange(gameLogic) || WillMiniGame(gameLogic);
    }

    private bool WillMiniGame(GameLogicWrapper gameLogic)
    {
        return gameLogic.SpinResult.BonusGameLine != null;
    }

    private bool FreeSpinsChange(GameLogicWrapper gameLogic)
    {
        return gameLogic.IsEnteringToFreeSpinMode || gameLogic.IsExitingFromFreeSpinMode;
    }
    
    private bool NextLevel(Diamonds diamonds)
    {
        return diamonds.IsMoveToNextLevel;
    }
    
    /// <summary>
    /// Returns on the first record whose class is advertise, five of a kind, big, extra big or
    /// ultra big; an empty TotalWin gives false.
    /// </summary>
    private bool HasWin(SpinResult spinResult)
    {
        foreach (GameTotalWinRecord totalWinRecord in spinResult.TotalWin)
        {
            if (totalWinRecord.classWin == GameClassWin.cwAdvertise)
            {
                return true;
            }

            if (totalWinRecord.classWin == GameClassWin.cw5OfKind)
            {
                return true;
            }

            if (totalWinRecord.classWin == GameClassWin.cwBig || totalWinRecord.classWin == GameClassWin.cwExtraBig ||
                totalWinRecord.classWin == GameClassWin.cwUltraBig)
            {
                return true;
            }
        }

        return false;
    }
}
