/*
 * Gives the UI one front to the game logic: the constructor builds a GameManager for the chosen
 * game and shares it, together with one GameFeeAsync, among Bet, Coins and Diamonds. Spin asks the
 * manager for a result, keeps it as SpinResult and compares the free-spin count before and after
 * to set the entering and exiting flags. Mode, free spins and advertiser coins are read from the
 * manager on each access, not stored.
 */
using GameLogic;

public class GameLogicWrapper
{
    #region Private fields

    private readonly GameManager manager;

    #endregion

    #region Constructor

    public GameLogicWrapper(GameLogicList logic)
    {
        Logic = logic;
        manager = new GameManager(logic);
        var fee = new GameFeeAsync(manager);
        Bet = new Bet(manager);
        Coins = new Coins(manager, fee);
        Diamonds = new Diamonds(manager, fee);
    }

    #endregion

    #region Public properties

    public GameLogicList Logic { get; }

    public Bet Bet { get; }

    public Coins Coins { get; }

    public Diamonds Diamonds { get; }

    public SpinResult SpinResult { get; private set; }

    // The mode after the last spin: free spins while any are left (the next spin plays in it).
    public GameState GameMode => FreeSpinsCount > 0 ? GameState.gsFreespin : GameState.gsNormal;

    /// <summary>
    /// Same as GameMode, which already names the mode the next spin plays in.
    /// </summary>
    public GameState NextGameMode => GameMode;

    public int FreeSpinsCount => manager.getFreeSpins();

    public bool IsEnteringToFreeSpinMode { get; private set; }

    public bool IsExitingFromFreeSpinMode { get; private set; }

    public int LastAdvertiserCoins => manager.getAdvertiserCoins();

    #endregion

    #region Public methods

    public bool CheckSpinOpportunity() => manager.canSpin();

    public SpinResult Spin()
    {
        int freeSpins = FreeSpinsCount;
        SpinResult = manager.spin();
        // Example: 0 free spins before and 10 after means this spin awarded them, so entering; 1
        // before and 0 after means the last free spin was played, so exiting.
        IsEnteringToFreeSpinMode = freeSpins == 0 && FreeSpinsCount > 0;
        IsExitingFromFreeSpinMode = freeSpins > 0 && FreeSpinsCount == 0;
        // Coins gets its turn only after SpinResult and both flags are set.
        Coins.ProcessTurn();
        return SpinResult;
    }

    // The columns to show: the last spin's, or random ones before the first.
    public SlotColumn[] GetRoller() => SpinResult != null ? SpinResult.Columns : manager.roll();

    public bool IsFreeze(int col, int row) => manager.isFreeze(col, row);

    #endregion
}
