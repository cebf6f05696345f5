/*
 * Freezes whole reels for the Starburst logic: each frozen column gets a wild effect over its row
 * 1 card, is disabled and has its three visible cards hidden. Frozen columns stay until a spin
 * ends with no freeze line, then all are released together.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class StarburstFreezer : Freezer
{
    private readonly List<WildPair> wildPairs;

    public StarburstFreezer(SlotsController controller) : base(controller)
    {
        wildPairs = new List<WildPair>();
        controller.AnimationFinish += Controller_AnimationFinish;
    }

    private void Controller_AnimationFinish()
    {
        if (GameContext.GameLogic.SpinResult.FreezeLine == null && wildPairs.Count > 0)
        {
            controller.PlayFreeSpinParticles(false);
            // Each pair re-enables its column and starts hiding its effect; clearing the list lets
            // the next freeze request particles again.
            foreach (var wildPair in wildPairs)
            {
                wildPair.Hide();
            }
            wildPairs.Clear();
        }
    }

    private bool ContainColumn(SlotColumnView column)
    {
        foreach (var wildPair in wildPairs)
        {
            if (wildPair.Column == column)
            {
                return true;
            }
        }
        return false;
    }

    private Effect CreatEffect(Card card)
    {
        var effect = EffectsManager.Instance.ShowEffect("StarburstWild");
        var cardTransform = card.CachedTransform;
        var effectTransform = effect.transform;
        effectTransform.position = cardTransform.position;
        // The effect takes the card's position, parent and scale so it sits where the card was.
        effectTransform.parent = cardTransform.parent;
        effectTransform.localScale = cardTransform.localScale;

        return effect;
    }

    public override void FreezeCards(IEnumerable<GameWinCellRecord> indexes)
    {
        foreach (var index in indexes)
        {
            var column = controller.columns[index.col];
            // Only row 1 cells freeze a column, and each column once: a second cell in the same
            // column finds the pair added earlier.
            if (!ContainColumn(column) && index.row == 1)
            {
                if (wildPairs.Count == 0)
                {
                    controller.PlayFreeSpinParticles(true);
                }

                var card = column.GetVisibleCardByIndex(index.row);
                var effect = CreatEffect(card);
                wildPairs.Add(new WildPair(column, effect));
            }
        }
    }

    private class WildPair
    {
        public WildPair(SlotColumnView column, Effect effect)
        {
            Column = column;
            Effect = effect;
            Column.IsEnabled = false;

            for (int i = 0; i < 3; i++)
            {
                var card = column.GetVisibleCardByIndex(i);
                card.gameObject.SetActive(false);
            }
        }

        public Effect Effect { get; private set; }

        public SlotColumnView Column { get; private set; }

        public void Hide()
        {
            Column.IsEnabled = true;
            // The effect is freed on the column's next AnimationFinish, after this one-shot
            // handler removes itself.
            Column.AnimationFinish += Column_AnimationFinish;
            Effect.Hide();
        }

        private void Column_AnimationFinish(object sender, System.EventArgs e)
        {
            Column.AnimationFinish -= Column_AnimationFinish;
            Effect.Free();
        }
    }
}
