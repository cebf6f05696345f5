/*
 * Base for per-game reel freezing: Create picks the subclass for the game logic value and passes
 * it the SlotsController, which each subclass uses through the protected field.
 */
using System;
using System.Collections.Generic;
using GameLogic;

public abstract class Freezer
{
    protected readonly SlotsController controller;

    protected Freezer(SlotsController controller)
    {
        this.controller = controller;
    }

    public static Freezer Create(GameLogicList logic, SlotsController controller)
    {
        switch (logic)
        {
            case GameLogicList.glMythicMaiden:
                return new MythicMaidenFreezer(controller);
            case GameLogicList.glAngler:
                return new AnglerFreezer(controller);
            case GameLogicList.glStarburst:
                return new StarburstFreezer(controller);
            default:
                // Any other logic value throws, so Create may only be called for the three listed.
                throw new ArgumentOutOfRangeException("logic");
        }
    }

    public abstract void FreezeCards(IEnumerable<GameLogic.GameWinCellRecord> indexes);
}
