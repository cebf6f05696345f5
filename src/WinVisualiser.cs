/*
 * Highlights winning cards as chainable actions. Each Get method returns a ShowLinesAction that,
 * when executed, animates the cards of the won cells, waits lineShowTime seconds on a coroutine of
 * this component, optionally stops the animation and then runs its next actions. Terminate stops
 * the animation at once and keeps the next actions from running. Initialize must be called before
 * a diamonds line is shown.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class WinVisualiser : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected SlotsController slotsController;

    [SerializeField]
    protected float lineShowTime = 1.5f;

    private DiamondsController diamondsController;

    #endregion

    #region Public methods

    public void Initialize(DiamondsController controller)
    {
        diamondsController = controller;
    }

    public ExecutingAction GetShowAllLinesAction(SpinResult spinResult)
    {
        // All ordinary lines are shown together for a single wait, then hidden.
        return new ShowLinesAction(this, spinResult.AllSimpleLines, true);
    }

    /// <summary>
    /// With hide false the cards keep animating after the wait while the next actions run.
    /// </summary>
    public ExecutingAction GetShowSingleLineAction(GameWinRecord record, bool hide)
    {
        return new ShowLinesAction(this, new List<GameWinRecord> { record }, hide);
    }

    public ExecutingAction GetShowSpecialLineAction(GameWinRecord record)
    {
        // Compared by reference with the current spin's diamonds line; that card animation starts
        // when the action is created, not when it runs.
        if (record == GameContext.GameLogic.SpinResult.DiamondsLine)
        {
            diamondsController.ShowCardsAnimations(record);
        }

        return new ShowLinesAction(this, new List<GameWinRecord> { record }, true);
    }

    #endregion

    #region Nested types

    private class ShowLinesAction : ExecutingAction, ITerminated
    {
        private readonly WinVisualiser visualiser;
        private readonly List<GameWinRecord> records;
        private readonly bool hide;
        private readonly List<Card> cards = new List<Card>();
        private bool terminated;

        public ShowLinesAction(WinVisualiser visualiser, List<GameWinRecord> records, bool hide)
        {
            this.visualiser = visualiser;
            this.records = records;
            this.hide = hide;
        }

        public override void Execute()
        {
            foreach (var record in records)
            {
                foreach (var cell in record.cells)
                {
                    // Only cells flagged win are animated; the other cells of a line stay still.
                    if (cell.win)
                    {
                        cards.Add(visualiser.slotsController.GetCard(cell));
                    }
                }
            }

            // The coroutine belongs to the visualiser, so it stops if that component's object is
            // deactivated.
            SetAnimated(true);
            visualiser.StartCoroutine(Show());
        }

        public void Terminate()
        {
            terminated = true;
            SetAnimated(false);
        }

        private IEnumerator Show()
        {
            yield return new WaitForSeconds(visualiser.lineShowTime);
            // A terminated action neither hides the cards again nor calls its next actions, so the
            // chain stops here.
            if (!terminated)
            {
                if (hide)
                {
                    SetAnimated(false);
                }

                InvokeNextActions();
            }
        }

        private void SetAnimated(bool animated)
        {
            foreach (var card in cards)
            {
                card.Animated = animated;
            }
        }
    }

    #endregion
}
