// TEMPORARY: replaced by the game logic branch.
using System.Collections.Generic;
namespace GameLogic
{
    public enum GameClassWin { cwSmall, cwMedium, cwBig, cwExtraBig, cwUltraBig, cw5OfKind, cwFreeSpin, cwAdvertise }
    public enum GameClassBonus { cbCoins, cbBigBetlevel, cbExp }
    public enum GameLogicList { glMythicMaiden, glAngler, glStarburst }
    public enum GameState { gsNormal, gsFreespin }
    public class GameWinCellRecord { public int col, row; public bool win; }
    public class GameWinRecord { public GameWinCellRecord[] cells; }
    public class GameTotalWinRecord { public GameClassWin classWin; public int value; }
    public class GameBonusRecord { public GameClassBonus type; public int value, lastValue; }
    public class ExpTable { public int getExpOfLevel(int level) { return 0; } }
    public class GameManager
    {
        public ExpTable exp = new ExpTable();
        public int get_MaxBetlevelOfLevel() { return 0; } public int getBetLevel() { return 0; } public int getCurrentCrystalPriceExp() { return 0; }
        public bool is_allow_NextBetLevel() { return false; } public bool is_allow_PrevBetLevel() { return false; } public int getBetValue() { return 0; }
        public int setNextBetLevel() { return 0; } public int setPrevBetLevel() { return 0; } public int getCurrentWin() { return 0; }
        public int getGiftTimeSec() { return 0; } public string getGiftTimeStr() { return ""; } public bool isGiftCoins() { return false; }
        public void addCoins(int c) { } public void save() { } public int takeGiftCoins() { return 0; } public int getCurrentLevel() { return 0; }
        public int getCurrentExpSpin() { return 0; } public bool is_move_to_next_level() { return false; } public List<GameBonusRecord> getBonus() { return null; }
        public double getCurrentBetLevel2MaxBetLevel() { return 0; } public int getExp() { return 0; }
    }
    public class GameFeeAsync
    {
        public int getCoins() { return 0; } public void stop(int id) { } public int startCoins(int c) { return 0; } public int startCoinsLoss() { return 0; }
        public int startCoinsWin() { return 0; } public double getPartLevel() { return 0; } public int getLevel() { return 0; } public int getExp() { return 0; }
        public int startExpDiamond() { return 0; } public int startExpSpin() { return 0; }
    }
}
public class SlotColumn { public int[] Rows; public bool ContainsScatter; }
public class SpinResult
{
    public bool IsWin() { return false; } public List<GameLogic.GameTotalWinRecord> TotalWin; public List<GameLogic.GameWinRecord> AllSimpleLines;
    public GameLogic.GameWinRecord FreezeLine, FreespinLine, BonusGameLine, DiamondsLine, AdvertiseLine;
    public bool IsCompleteSpecialAction() { return false; } public void CompleteSpecialAction() { } public bool NeedToPlayDramaticAnimation; public SlotColumn[] Columns; public int ColumnNumberWithSecondScatter;
}
public class GameLogicWrapper
{
    public GameLogicWrapper(GameLogic.GameLogicList l) { }
    public GameLogic.GameLogicList Logic; public SpinResult SpinResult; public Bet Bet; public Coins Coins; public Diamonds Diamonds;
    public GameLogic.GameState GameMode, NextGameMode; public int FreeSpinsCount, LastAdvertiserCoins; public bool IsEnteringToFreeSpinMode, IsExitingFromFreeSpinMode;
    public bool CheckSpinOpportunity() { return false; } public SpinResult Spin() { return null; } public SlotColumn[] GetRoller() { return null; } public bool IsFreeze(int c, int r) { return false; }
}
