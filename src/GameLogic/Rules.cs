using System.Linq;

namespace GameLogic
{
    // Card keys: 0..5 are the ordinary symbols (0 pays least), then the special ones.
    public static class CardKeys
    {
        public const int Wild = 6;
        public const int Scatter = 7;
        public const int Diamond = 8;
        public const int Bonus = 9;
        public const int Advertise = 10;

        public static readonly int[] All = { 0, 1, 2, 3, 4, 5, Wild, Scatter, Diamond, Bonus, Advertise };
    }

    // All the numbers of the game.
    public static class Rules
    {
        // One strip per column, a card key per letter ("012345WSDBA"[key]); a spin stops each at a random place
        // and shows 3 cells from there. Wilds only on the middle reels, whose longer strips keep them rare.
        public static readonly int[][] Reels = new[]
        {
            "0B131101000A105DS1102D02DBS0004423132D2A",
            "22101S3DA22AS2B0001010300A0D112D333B03D5"
                + "2020DB12A3424D21B01D0B0401D40031100D3W00"
                + "21210AD1SD4111501D250322B1S100SA4010S000",
            "3112S001D22S01D3321101A0022SD04043D03010"
                + "1034251S10D4B1D10111022A20D50B10B0A0000S"
                + "2043DA0101B3031B0D2A2BD2SD3010521WA4D200",
            "204B011A2140B21D1104D12W00D10D5BD310D102"
                + "02211A1S030A305S3402D30D302010A22D3A014D"
                + "1S3B0220210001S0D14200AB032S11B015DS0030",
            "0D111201B0A2D2BS004022530A3D013DS0104101"
        }.Select(strip => strip.Select(letter => "012345WSDBA".IndexOf(letter)).ToArray()).ToArray();

        // Paylines: the row of each column.
        public static readonly string[] Lines =
            { "11111", "00000", "22222", "01210", "21012", "00122", "22100", "10001", "12221", "10101" };

        // Pay per line bet for 3, 4 and 5 of a kind of each ordinary symbol (a line of wilds pays as the last).
        public static readonly int[][] Pays =
        {
            new[] { 6, 16, 60 }, new[] { 8, 20, 80 }, new[] { 10, 25, 100 },
            new[] { 12, 40, 160 }, new[] { 25, 80, 300 }, new[] { 40, 150, 800 }
        };

        // Total win classes: cwSmall below 1 bet, cwMedium below 5 bets, cwBig below 15, cwExtraBig below 30.
        public static readonly int[] WinClassBets = { 1, 5, 15, 30 };

        // Free spins for scatters in 3, 4, 5 columns.
        public static readonly int[] FreeSpins = { 10, 15, 20 };

        public const int StartCoins = 2000;
        public const int BonusPrizeBets = 10;
        public const int FirstMaxBetLevel = 3;
        public const int LevelExp = 100; // exp of level L: LevelExp * L * L
        public const int CrystalPriceSpins = 2; // a diamond is worth this many spins' exp
        public const int LevelCoins = 200; // coins bonus: LevelCoins * level reached
        public const int GiftCoins = 500;
        public const int GiftSeconds = 3600;
    }
}
