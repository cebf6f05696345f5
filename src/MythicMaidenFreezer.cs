/*
 * Freezer returned for the Mythic Maiden logic; its FreezeCards override leaves the reels
 * untouched.
 */
using System.Collections.Generic;
using GameLogic;

public class MythicMaidenFreezer : Freezer
{
    public MythicMaidenFreezer(SlotsController controller) : base(controller)
    {
    }

    public override void FreezeCards(IEnumerable<GameWinCellRecord> indexes)
    {
    }
}
