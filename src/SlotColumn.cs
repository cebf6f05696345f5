using System;
using GameLogic;

public class SlotColumn
{
    public SlotColumn(int[] rows)
    {
        Rows = rows;
    }

    // Card keys of the visible cells, row 0..2.
    public int[] Rows { get; }

    public bool ContainsScatter => Array.IndexOf(Rows, CardKeys.Scatter) >= 0;
}
