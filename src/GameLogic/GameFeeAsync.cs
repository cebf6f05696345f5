/*
 * Keeps the coins and exp that the player sees apart from GameManager's true figures. Each start
 * method claims one of the manager's to-show counters, zeroes it so the amount is claimed only
 * once, and files it as a numbered operation. stop adds that operation to the shown figures, so
 * the screen catches up when its animation ends. Level and progress are derived from the shown
 * exp.
 */
using System.Collections.Generic;

namespace GameLogic
{
    // The shown side of the ledger: the coins and exp on screen, catching up with the manager's by operations
    // that start* opens and stop applies once.
    public class GameFeeAsync
    {
        #region Private fields

        private readonly GameManager manager;
        private readonly Dictionary<int, int[]> operations = new Dictionary<int, int[]>();
        private int coins, exp, lastId;

        #endregion

        #region Constructor

        public GameFeeAsync(GameManager manager)
        {
            this.manager = manager;
            coins = manager.getCoins();
            exp = manager.getExp();
        }

        #endregion

        #region Shown figures

        public int getCoins() => coins;

        public int getExp() => exp;

        public int getLevel()
        {
            // Counts the levels whose threshold the shown exp has reached: if level 1 needs 100
            // and level 2 needs 250, then 120 exp gives level 1.
            int level = 0;
            while (exp >= manager.exp.getExpOfLevel(level + 1))
            {
                level++;
            }

            return level;
        }

        public double getPartLevel()
        {
            int level = getLevel();
            int from = manager.exp.getExpOfLevel(level);
            // The fraction of the current level already done: with those thresholds, (120 - 100) /
            // (250 - 100) is about 0.13.
            return (double)(exp - from) / (manager.exp.getExpOfLevel(level + 1) - from);
        }

        #endregion

        #region Operations

        public int startCoins(int value) => start(value, 0);

        public int startCoinsLoss() => start(-Take(ref manager.lossToShow), 0);

        public int startCoinsWin() => start(Take(ref manager.winToShow), 0);

        public int startExpSpin() => start(0, Take(ref manager.expSpinToShow));

        public int startExpDiamond() => start(0, Take(ref manager.expDiamondToShow));

        public void stop(int id)
        {
            int[] operation;
            // An unknown or already stopped id changes nothing, so stopping twice adds the amount
            // only once.
            if (operations.Remove(id, out operation))
            {
                coins += operation[0];
                exp += operation[1];
            }
        }

        private int start(int coinsChange, int expChange)
        {
            // A zero change gets id 0 and no entry, so a later stop(0) applies nothing.
            if (coinsChange == 0 && expChange == 0)
            {
                return 0;
            }

            operations.Add(++lastId, new[] { coinsChange, expChange });
            return lastId;
        }

        private static int Take(ref int value)
        {
            int taken = value;
            value = 0;
            return taken;
        }

        #endregion
    }
}
