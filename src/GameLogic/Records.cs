/*
 * Plain data types and enums for spin results: a win line is an array of grid cells flagged won or
 * not, a total win pairs a size class with an amount, and a bonus pairs its kind with a new and a
 * previous value. GameExp turns a level into the experience that level needs.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public enum GameLogicList
    {
        glMythicMaiden,
        glAngler,
        glStarburst
    }

    public enum GameState
    {
        gsNormal,
        gsFreespin
    }

    /// <summary>
    /// The size classes come first, and SpinResult.IsWin counts every value up to cwUltraBig as a
    /// coin win, so reordering members changes what counts as a win.
    /// </summary>
    public enum GameClassWin
    {
        cwSmall,
        cwMedium,
        cwBig,
        cwExtraBig,
        cwUltraBig,
        cw5OfKind,
        cwFreeSpin,
        cwAdvertise
    }

    public enum GameClassBonus
    {
        cbCoins,
        cbBigBetlevel,
        cbExp
    }

    public class GameWinCellRecord
    {
        public int col;
        public int row;
        public bool win;

        public GameWinCellRecord(int col, int row, bool win)
        {
            this.col = col;
            this.row = row;
            this.win = win;
        }
    }

    public class GameWinRecord
    {
        public GameWinCellRecord[] cells;

        public GameWinRecord(List<GameWinCellRecord> cells)
        {
            // Copies the list into an array, so later changes to the list don't reach the record;
            // a null list throws.
            this.cells = cells.ToArray();
        }
    }

    public class GameTotalWinRecord
    {
        public GameClassWin classWin;
        public int value;

        public GameTotalWinRecord(GameClassWin classWin, int value)
        {
            this.classWin = classWin;
            this.value = value;
        }
    }

    public class GameBonusRecord
    {
        public GameClassBonus type;
        public int value;
        public int lastValue;

        public GameBonusRecord(GameClassBonus type, int value, int lastValue)
        {
            this.type = type;
            this.value = value;
            this.lastValue = lastValue;
        }
    }

    public class GameExp
    {
        /// <summary>
        /// Grows with the square of the level: with LevelExp 100, level 3 needs 100 * 3 * 3 = 900.
        /// </summary>
        public int getExpOfLevel(int level) => Rules.LevelExp * level * level;
    }
}
