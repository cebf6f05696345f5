/*
 * Loads the player's true figures from PlayerPrefs and saves them after every spin and every gift
 * taken. spin charges the bet or a free spin and rolls five reels of three rows. It then applies
 * the mechanic's wild rules and pays lines, scatters and bonus symbols, adds exp and any
 * level-ups, and adds what changed to the to-show counters that GameFeeAsync claims. The static
 * Random can be replaced to make every roll repeatable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GameLogic
{
    // The true side of the game: coins, exp, level, bet, free spins, gift time, and the rules of a spin.
    public class GameManager
    {
        #region Private fields

        /// <summary>
        /// The player replaces this with a seeded instance so its runs repeat.
        /// </summary>
        public static System.Random Random = new System.Random();

        public readonly GameExp exp = new GameExp();

        private readonly GameLogicList logic;
        /// <summary>
        /// win and advertiserCoins describe only the last spin; each spin sets them again.
        /// </summary>
        private int coins, expValue, level, betLevel, freeSpins, win, advertiserCoins;
        private DateTime giftTime;
        private List<GameBonusRecord> bonus = new List<GameBonusRecord>();
        private bool[,] held = new bool[5, 3]; // Angler: wild cells kept on the next spin
        private readonly bool[] expanded = new bool[5]; // Starburst: wild columns kept for a re-spin

        // What the last spins changed that GameFeeAsync has not shown yet.
        internal int lossToShow, winToShow, expSpinToShow, expDiamondToShow;

        #endregion

        #region Constructor

        public GameManager(GameLogicList logic)
        {
            this.logic = logic;
            coins = PlayerPrefs.GetInt("coins", Rules.StartCoins);
            expValue = PlayerPrefs.GetInt("exp", 0);
            level = PlayerPrefs.GetInt("level", 0);
            betLevel = PlayerPrefs.GetInt("betLevel", 1);
            freeSpins = PlayerPrefs.GetInt("freeSpins", 0);
            // Missing keys give the starting state: Rules.StartCoins, exp and level 0, bet level
            // 1, no free spins, and a gift time of 0 ticks, which makes the gift ready at once.
            giftTime = new DateTime(long.Parse(PlayerPrefs.GetString("giftTime", "0")), DateTimeKind.Utc);
        }

        #endregion

        #region Coins and bet

        public int getCoins() => coins;

        public void addCoins(int value) => coins += value;

        public int getCurrentWin() => win;

        public int getAdvertiserCoins() => advertiserCoins;

        public int getFreeSpins() => freeSpins;

        /// <summary>
        /// A Starburst re-spin with an expanded column costs nothing, so it is allowed even without
        /// coins.
        /// </summary>
        public bool canSpin() => freeSpins > 0 || expanded.Contains(true) || coins >= getBetValue();

        public int getBetLevel() => betLevel;

        /// <summary>
        /// Each level raises the bet cap by one: at level 2 the cap is Rules.FirstMaxBetLevel + 2.
        /// </summary>
        public int get_MaxBetlevelOfLevel() => Rules.FirstMaxBetLevel + level;

        /// <summary>
        /// The bet level is paid on every line: bet level 3 with 20 lines costs 60 coins.
        /// </summary>
        public int getBetValue() => betLevel * Rules.Lines.Length;

        public bool is_allow_NextBetLevel() => betLevel < get_MaxBetlevelOfLevel();

        public bool is_allow_PrevBetLevel() => betLevel > 1;

        /// <summary>
        /// Returns the bet level after the change; it is left unchanged at the cap or at 1.
        /// </summary>
        public int setNextBetLevel() => is_allow_NextBetLevel() ? ++betLevel : betLevel;

        public int setPrevBetLevel() => is_allow_PrevBetLevel() ? --betLevel : betLevel;

        public double getCurrentBetLevel2MaxBetLevel() => (double)betLevel / get_MaxBetlevelOfLevel();

        #endregion

        #region Exp and levels

        public int getExp() => expValue;

        public int getCurrentLevel() => level;

        /// <summary>
        /// Exp per spin grows with both level and bet: level 2 at bet level 3 gives 3 * 3 = 9.
        /// </summary>
        public int getCurrentExpSpin() => (level + 1) * betLevel;

        public int getCurrentCrystalPriceExp() => Rules.CrystalPriceSpins * getCurrentExpSpin();

        /// <summary>
        /// bonus is rebuilt on every spin, so this reports only a level-up from the last spin.
        /// </summary>
        public bool is_move_to_next_level() => bonus.Count > 0;

        public List<GameBonusRecord> getBonus() => bonus;

        #endregion

        #region Gift coins

        public bool isGiftCoins() => DateTime.UtcNow >= giftTime;

        /// <summary>
        /// Rounds up to whole seconds and never goes below 0, so the text reads 00:00:00 once the
        /// gift is ready.
        /// </summary>
        public int getGiftTimeSec() => Math.Max(0, (int)Math.Ceiling((giftTime - DateTime.UtcNow).TotalSeconds));

        public string getGiftTimeStr() => TimeSpan.FromSeconds(getGiftTimeSec()).ToString(@"hh\:mm\:ss");

        public int takeGiftCoins()
        {
            // Before the gift time nothing is paid; otherwise the gift is credited, the next one
            // is set Rules.GiftSeconds later, and the state is saved.
            if (!isGiftCoins())
            {
                return 0;
            }

            coins += Rules.GiftCoins;
            giftTime = DateTime.UtcNow.AddSeconds(Rules.GiftSeconds);
            save();
            return Rules.GiftCoins;
        }

        #endregion

        #region Saving

        public void save()
        {
            PlayerPrefs.SetInt("coins", coins);
            PlayerPrefs.SetInt("exp", expValue);
            PlayerPrefs.SetInt("level", level);
            PlayerPrefs.SetInt("betLevel", betLevel);
            PlayerPrefs.SetInt("freeSpins", freeSpins);
            // The ticks are stored as text because PlayerPrefs has no long setter; the constructor
            // reads them back as UTC.
            PlayerPrefs.SetString("giftTime", giftTime.Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }

        #endregion

        #region Spin

        public bool isFreeze(int col, int row) => held[col, row];

        // Stops each reel at a random place.
        public SlotColumn[] roll()
        {
            var columns = new SlotColumn[5];
            for (int c = 0; c < 5; c++)
            {
                int[] reel = Rules.Reels[c];
                // Each column shows three reel positions in a row from the stop, wrapping round: a
                // stop at the last index shows that symbol and then the first two.
                int stop = Random.Next(reel.Length);
                columns[c] = new SlotColumn(Enumerable.Range(stop, 3).Select(i => reel[i % reel.Length]).ToArray());
            }

            return columns;
        }

        public SpinResult spin()
        {
            int bet = getBetValue();
            // A re-spin with an expanded column neither costs coins nor uses a free spin;
            // otherwise a free spin is spent before any coins.
            if (!expanded.Contains(true))
            {
                if (freeSpins > 0)
                {
                    freeSpins--;
                }
                else
                {
                    coins -= bet;
                    lossToShow += bet;
                }
            }

            SlotColumn[] columns = roll();
            var result = new SpinResult(columns);
            // Cells held from the last Angler spin and whole expanded Starburst columns turn wild
            // before any win is counted.
            foreach (var cell in Cells(columns, (c, r) => held[c, r] || expanded[c]))
            {
                columns[cell.col].Rows[cell.row] = CardKeys.Wild;
            }

            if (logic == GameLogicList.glAngler)
            {
                // Angler: a wild that was not held this spin is held on the next, and a held wild
                // is released, so each new wild stays for exactly one more spin.
                List<GameWinCellRecord> wilds = Cells(columns, (c, r) => columns[c].Rows[r] == CardKeys.Wild);
                var next = new bool[5, 3];
                wilds.ForEach(cell => next[cell.col, cell.row] = !held[cell.col, cell.row]);
                held = next;
                result.FreezeLine = wilds.Count > 0 ? new GameWinRecord(wilds) : null;
            }
            else if (logic == GameLogicList.glStarburst)
            {
                bool grew = false;
                // Starburst: only the three middle columns expand. A new expansion gives a free
                // re-spin, and a spin with no new expansion clears all of them.
                for (int c = 1; c < 4; c++)
                {
                    if (!expanded[c] && columns[c].Rows.Contains(CardKeys.Wild))
                    {
                        expanded[c] = grew = true;
                        Array.Fill(columns[c].Rows, CardKeys.Wild);
                    }
                }

                result.FreezeLine = grew ? new GameWinRecord(Cells(columns, (c, r) => expanded[c])) : null;
                if (!grew)
                {
                    Array.Clear(expanded);
                }
            }

            int five;
            // five sums the pay of the lines that match across all five columns, which is reported
            // as a record of its own.
            int lineWin = PayLines(result, out five);
            if (five > 0)
            {
                result.TotalWin.Add(new GameTotalWinRecord(GameClassWin.cw5OfKind, five));
            }

            int scatters = 0;
            for (int c = 0; c < 5; c++)
            {
                // Sets the dramatic animation when the second scatter column comes before the last
                // one: scatters in columns 0 and 2 give column 2.
                if (columns[c].ContainsScatter && ++scatters == 2 && c < 4)
                {
                    result.NeedToPlayDramaticAnimation = true;
                    result.ColumnNumberWithSecondScatter = c;
                }
            }

            if (scatters >= 3)
            {
                // Three scatter columns take Rules.FreeSpins[0], four take [1] and five take [2].
                int spins = Rules.FreeSpins[scatters - 3];
                freeSpins += spins;
                result.FreespinLine = Line(columns, CardKeys.Scatter);
                result.TotalWin.Add(new GameTotalWinRecord(GameClassWin.cwFreeSpin, spins));
            }

            advertiserCoins = 0;
            // Three or more columns with a bonus symbol pay Rules.BonusPrizeBets times the bet;
            // advertise symbols count only when the bonus does not trigger, and they pay nothing.
            if (columns.Count(column => column.Rows.Contains(CardKeys.Bonus)) >= 3)
            {
                advertiserCoins = Rules.BonusPrizeBets * bet;
                result.BonusGameLine = Line(columns, CardKeys.Bonus);
                result.TotalWin.Add(new GameTotalWinRecord(GameClassWin.cwAdvertise, advertiserCoins));
            }
            else if (columns.Count(column => column.Rows.Contains(CardKeys.Advertise)) >= 3)
            {
                result.AdvertiseLine = Line(columns, CardKeys.Advertise);
                result.TotalWin.Add(new GameTotalWinRecord(GameClassWin.cwAdvertise, 0));
            }

            win = lineWin + advertiserCoins;
            if (win > 0)
            {
                // The win class is the number of Rules.WinClassBets thresholds the win reaches as
                // multiples of the bet, and it goes first in TotalWin: with thresholds of 5 and 10
                // bets and a bet of 20, a win of 250 reaches both and gives class 2.
                int size = Rules.WinClassBets.Count(bets => win >= bets * bet);
                result.TotalWin.Insert(0, new GameTotalWinRecord((GameClassWin)size, win));
            }

            coins += win;
            winToShow += win;

            result.DiamondsLine = Line(columns, CardKeys.Diamond);
            int spinExp = getCurrentExpSpin();
            // Each diamond cell on the screen earns Rules.CrystalPriceSpins spins' worth of exp.
            int diamondExp = result.DiamondsLine == null ? 0 : result.DiamondsLine.cells.Length * getCurrentCrystalPriceExp();
            expValue += spinExp + diamondExp;
            expSpinToShow += spinExp;
            expDiamondToShow += diamondExp;

            bonus = new List<GameBonusRecord>();
            // A loop, so one spin can cross several levels. Each level pays Rules.LevelCoins times
            // the new level and records the bet cap and exp per spin from before and after it.
            while (expValue >= exp.getExpOfLevel(level + 1))
            {
                int maxBet = get_MaxBetlevelOfLevel();
                int expSpin = getCurrentExpSpin();
                level++;
                coins += Rules.LevelCoins * level;
                bonus.Add(new GameBonusRecord(GameClassBonus.cbCoins, Rules.LevelCoins * level, 0));
                bonus.Add(new GameBonusRecord(GameClassBonus.cbBigBetlevel, get_MaxBetlevelOfLevel(), maxBet));
                bonus.Add(new GameBonusRecord(GameClassBonus.cbExp, getCurrentExpSpin(), expSpin));
            }

            // Saved after every spin, so a restart resumes from the last result.
            save();
            return result;
        }

        // Each payline wins with 3 to 5 equal ordinary symbols from the first column, wilds standing for any.
        private int PayLines(SpinResult result, out int five)
        {
            int total = 0;
            five = 0;
            foreach (string line in Rules.Lines)
            {
                // symbol stays -1 while only wilds have been seen; the run stops at a key above
                // CardKeys.Wild or at a second ordinary symbol.
                int symbol = -1, n = 0;
                for (; n < 5; n++)
                {
                    // Each line is a string of five row digits, one for each column.
                    int key = result.Columns[n].Rows[line[n] - '0'];
                    if (key != CardKeys.Wild)
                    {
                        if (key > CardKeys.Wild || symbol >= 0 && key != symbol)
                        {
                            break;
                        }

                        symbol = key;
                    }
                }

                if (n >= 3)
                {
                    // An all-wild run pays from the last row of Rules.Pays. Rows are by symbol and
                    // entries by run length from 3 to 5, times the bet level.
                    int pay = Rules.Pays[symbol < 0 ? Rules.Pays.Length - 1 : symbol][n - 3] * betLevel;
                    total += pay;
                    // Every cell of the line is recorded, but only cells inside the run are marked
                    // as winning.
                    result.AllSimpleLines.Add(new GameWinRecord(
                        Enumerable.Range(0, 5).Select(c => new GameWinCellRecord(c, line[c] - '0', c < n)).ToList()));
                    five += n == 5 ? pay : 0;
                }
            }

            return total;
        }

        private static List<GameWinCellRecord> Cells(SlotColumn[] columns, Func<int, int, bool> match)
        {
            var cells = new List<GameWinCellRecord>();
            for (int c = 0; c < columns.Length; c++)
            {
                for (int r = 0; r < 3; r++)
                {
                    if (match(c, r))
                    {
                        cells.Add(new GameWinCellRecord(c, r, true));
                    }
                }
            }

            return cells;
        }

        private static GameWinRecord Line(SlotColumn[] columns, int key)
        {
            List<GameWinCellRecord> cells = Cells(columns, (c, r) => columns[c].Rows[r] == key);
            // null when the key is not on the screen, which callers take as no line.
            return cells.Count > 0 ? new GameWinRecord(cells) : null;
        }

        #endregion
    }
}
