/*
 * Keeps frozen wild cards on screen through a spin. When the game logic reports a cell as frozen,
 * FreezeCards stores a frozen copy of that visible card, keyed by the original card. When the
 * controller raises AnimationFinish, each copy is put back into its column at its recorded row and
 * unfrozen, and the store is emptied.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class AnglerFreezer : Freezer
{
    /// <summary>
    /// Keyed by the original card, so a card that is already frozen is not copied again before the
    /// next AnimationFinish.
    /// </summary>
    private readonly Dictionary<Card, AnglerWild> freezedCopies = new Dictionary<Card, AnglerWild>();

    public AnglerFreezer(SlotsController controller) : base(controller)
    {
        controller.AnimationFinish += UnfreezeCards;
    }

    public Card GetCardCopy(GameWinCellRecord slotIndex)
    {
        SlotColumnView view = controller.columns[slotIndex.col];
        Card card = view.CopyVisibleCardByIndex(slotIndex.row);

        return card;
    }

    public override void FreezeCards(IEnumerable<GameWinCellRecord> indexes)
    {
        GameLogicWrapper gameLogic = GameContext.GameLogic;

        foreach (GameWinCellRecord slotIndex in indexes)
        {
            if (gameLogic.IsFreeze(slotIndex.col, slotIndex.row))
            {
                // Get original freezed card
                Card card = controller.GetCard(slotIndex);
                if (!freezedCopies.ContainsKey(card))
                {
                    // Get copy of the original card
                    Card cardCopy = GetCardCopy(slotIndex);

                    // Store copy to dictionary
                    freezedCopies.Add(card, cardCopy as AnglerWild);

                    // Set freeze
                    cardCopy.Freeze(slotIndex.col, slotIndex.row);
                }
            }
        }
    }

    /// <summary>
    /// The column and row come from the copy's own Freeze call, not from the original card's
    /// current place.
    /// </summary>
    private void UnfreezeCards()
    {
        foreach (AnglerWild card in freezedCopies.Values)
        {
            SlotColumnView view = controller.columns[card.freezedCol];

            view.ReplaceCardByIndex(card.freezedRow, card);
            card.Unfreeze();
        }

        freezedCopies.Clear();
    }
}
