/*
 * Result of one spin: the shown columns plus what the logic found in them, filled after
 * construction through the lists and internal setters: total win records, ordinary win lines, and
 * special lines for freeze, free spins, bonus game, diamonds and advertising. A flag records
 * whether the special action has been completed.
 */
using System.Collections.Generic;
using GameLogic;

public class SpinResult
{
    #region Private fields

    private bool specialActionComplete;

    #endregion

    #region Constructor

    public SpinResult(SlotColumn[] columns)
    {
        Columns = columns;
    }

    #endregion

    #region Public properties

    public SlotColumn[] Columns { get; }

    /// <summary>
    /// Both lists start empty and are only filled by callers, so a spin with no wins leaves them
    /// empty.
    /// </summary>
    public List<GameTotalWinRecord> TotalWin { get; } = new List<GameTotalWinRecord>();

    public List<GameWinRecord> AllSimpleLines { get; } = new List<GameWinRecord>();

    public GameWinRecord FreezeLine { get; internal set; }

    public GameWinRecord FreespinLine { get; internal set; }

    public GameWinRecord BonusGameLine { get; internal set; }

    public GameWinRecord DiamondsLine { get; internal set; }

    public GameWinRecord AdvertiseLine { get; internal set; }

    public bool NeedToPlayDramaticAnimation { get; internal set; }

    public int ColumnNumberWithSecondScatter { get; internal set; }

    #endregion

    #region Public methods

    // A spin won coins when its total win got a size class.
    public bool IsWin() => TotalWin.Exists(record => record.classWin <= GameClassWin.cwUltraBig);

    public bool IsCompleteSpecialAction() => specialActionComplete;

    public void CompleteSpecialAction() => specialActionComplete = true;

    #endregion
}
