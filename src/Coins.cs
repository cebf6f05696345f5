/*
 * Wraps a GameManager and a GameFeeAsync so coin balances, wins and gift coins are read and
 * changed through one object. Each credit is started on fee and stopped at once with the id it
 * returns, and Add also updates the manager and saves it.
 */
using GameLogic;

public class Coins
{
    #region Private fields

    private readonly GameFeeAsync fee;
    private readonly GameManager manager;

    #endregion

    #region Constructor

    public Coins(GameManager gameManager, GameFeeAsync fee)
    {
        manager = gameManager;
        this.fee = fee;
    }

    #endregion

    #region Public properties

    public int CurrentWin
    {
        get { return manager.getCurrentWin(); }
    }

    public bool DoubleGamePlayed { get; private set; }

    public int GiftTime
    {
        get { return manager.getGiftTimeSec(); }
    }

    public string GiftTimeString
    {
        get { return manager.getGiftTimeStr(); }
    }

    public bool IsGiftCoins
    {
        get { return manager.isGiftCoins(); }
    }

    public int Value
    {
        // A negative balance from fee is reported as 0.
        get
        {
            int value = fee.getCoins();
            if (value < 0)
            {
                value = 0;
            }

            return value;
        }
    }

    #endregion

    #region Public methods

    public void Add(int coins)
    {
        fee.stop(fee.startCoins(coins));
        manager.addCoins(coins);
        manager.save();
    }

    public void FinishDoublerGame(int coins)
    {
        Add(coins);
    }

    public void FinishOperation(int id)
    {
        fee.stop(id);
    }

    public void ProcessTurn()
    {
        DoubleGamePlayed = false;
        fee.stop(fee.startCoinsLoss());
    }

    public int StartCoinsWin()
    {
        return fee.startCoinsWin();
    }

    public void StartDoublerGame()
    {
        DoubleGamePlayed = true;
        // Marks the doubler as played, then withdraws the current win. With CurrentWin 50 this
        // calls Add(-50), which applies -50 to both fee and manager and saves; ProcessTurn clears
        // the flag.
        Add(-CurrentWin);
    }

    public int TakeGiftCoins()
    {
        int value = manager.takeGiftCoins();
        fee.stop(fee.startCoins(value));

        return value;
    }

    #endregion
}
