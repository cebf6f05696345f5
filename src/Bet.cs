/*
 * Exposes the bet settings held by a GameManager as read-only properties and lets callers step the
 * bet level up or down. Every value is read from the manager on each access, so nothing is cached
 * here. Each step call forwards to the manager, then raises LevelChanged so views can refresh.
 */
using System;
using GameLogic;

public class Bet
{
    #region Private fields

    private readonly GameManager manager;

    #endregion

    #region Events

    public event Action LevelChanged;

    #endregion

    #region Constructor

    public Bet(GameManager manager)
    {
        this.manager = manager;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Each of these properties queries the manager on every read, so values always reflect its
    /// current state.
    /// </summary>
    public int MaxBet
    {
        get { return manager.get_MaxBetlevelOfLevel(); }
    }

    public int BetLevel
    {
        get { return manager.getBetLevel(); }
    }

    public int CrystalPrice
    {
        get { return manager.getCurrentCrystalPriceExp(); }
    }

    public bool IsAllowNextBetLevel
    {
        get { return manager.is_allow_NextBetLevel(); }
    }

    public bool IsAllowPrevBetLevel
    {
        get { return manager.is_allow_PrevBetLevel(); }
    }

    public int Value
    {
        get { return manager.getBetValue(); }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Raises LevelChanged after the manager call even if the level did not move, so listeners
    /// should re-read values rather than assume a change.
    /// </summary>
    public int SetNextLevel()
    {
        int result = manager.setNextBetLevel();
        OnLevelChanged();
        return result;
    }

    public int SetPrevLevel()
    {
        int result = manager.setPrevBetLevel();
        OnLevelChanged();
        return result;
    }

    #endregion

    #region Private methods

    private void OnLevelChanged()
    {
        // Copying the delegate to a local first keeps it from turning null between the check and
        // the call if a handler unsubscribes meanwhile.
        Action handler = LevelChanged;
        if (handler != null)
        {
            handler();
        }
    }

    #endregion
}
