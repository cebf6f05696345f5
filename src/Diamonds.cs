/*
 * Exposes level and experience data from a GameManager and a GameFeeAsync, converting numeric
 * results to the int or float the caller needs. Experience gains are started through fee and later
 * ended with FinishOperation, which compares the totals from both sources. TakeBonus passes the
 * coin records of the next-level bonus list to fee.
 */
using GameLogic;
using System.Collections.Generic;

public class Diamonds
{
    #region Private fields

    private readonly GameFeeAsync fee;
    private readonly GameManager manager;

    #endregion

    #region Construction

    public Diamonds(GameManager gameManager, GameFeeAsync fee)
    {
        manager = gameManager;
        this.fee = fee;
    }

    #endregion

    #region Public properties

    public int CurrentLevel
    {
        // Adds 1 to the manager's level, so a manager level of 0 is shown as 1.
        get { return manager.getCurrentLevel() + 1; }
    }

    public int DiamondsForSpin
    {
        get { return manager.getCurrentExpSpin(); }
    }

    public bool IsMoveToNextLevel
    {
        get { return manager.is_move_to_next_level(); }
    }

    public float LevelProgress
    {
        get { return (float)fee.getPartLevel(); }
    }

    public int MaxBet
    {
        get { return manager.get_MaxBetlevelOfLevel(); }
    }

    public List<GameBonusRecord> NextLevelBonus
    {
        get { return manager.getBonus(); }
    }

    public int NextLevelValue
    {
        // Looks up the experience needed for the level after fee's current one.
        get { return manager.exp.getExpOfLevel(fee.getLevel() + 1); }
    }

    public float RateForDiamond
    {
        get { return (float)manager.getCurrentBetLevel2MaxBetLevel(); }
    }

    public float RateForSpin
    {
        get { return (float)manager.getCurrentBetLevel2MaxBetLevel(); }
    }

    public int Value
    {
        get { return fee.getExp(); }
    }

    #endregion

    #region Public methods

    public void FinishOperation(int id)
    {
        fee.stop(id);
        // After stopping, a fee total above the manager's is only logged; neither value is
        // changed.
        if (fee.getExp() > manager.getExp())
        {
            Logger.LogFormat("Problem manager/fee exp {0}:{1}", "GameLogic", manager.getExp(), fee.getExp());
        }
    }

    public int StartExpFromCards()
    {
        return fee.startExpDiamond();
    }

    public int StartExpFromSpin()
    {
        return fee.startExpSpin();
    }

    public void TakeBonus()
    {
        foreach (var record in NextLevelBonus)
        {
            // Only coin records are credited here; other bonus types are left to the caller.
            if (record.type == GameClassBonus.cbCoins)
            {
                Logger.LogFormat("Take Bonus {0}", "GameLogic", record.value);
                fee.stop(fee.startCoins(record.value));
            }
        }
    }

    #endregion
}
