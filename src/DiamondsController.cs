/*
 * Drives the diamond (experience) visuals for a Diamonds logic object: level label, progress bar,
 * particle bursts on winning cards or the spin button, and the level-up popup. Initialize must run
 * first, since every other method reads the diamonds field it sets. Each animation coroutine shows
 * particles, asks the logic to start an operation, and if that returns a positive id waits
 * delayBeforeFX, plays the sound and FX, then finishes the operation by id before refreshing the
 * view.
 */
using GameLogic;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class DiamondsController : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected float animationDuration;

    [SerializeField]
    protected float delayBeforeFX;

    [SerializeField]
    protected DiamondsAnimation diamondsAnimation;

    [SerializeField]
    protected DiamondsAnimationsRow[] diamondsAnimationsRows;

    [SerializeField]
    protected ParticleSystem diamondsFX;

    [SerializeField]
    protected UILabel levelLabel;

    [SerializeField]
    protected DiamondsProgressBar progressBar;

    private Diamonds diamonds;

    #endregion

    #region Public properties

    public LevelPopup LevelPopup
    {
        get { return PopupsManager.Instance.levelPopup; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns true only when the logic reports a move to the next level; it then shows the popup
    /// and sends a stat event named like Level_5 for level 5.
    /// </summary>
    public bool CheckNewLevel()
    {
        if (diamonds.IsMoveToNextLevel)
        {
            LevelPopup.Show(diamonds);
            string statLevel = string.Format("Level_{0}", diamonds.CurrentLevel);
            SlibBridge.SendEvent(statLevel);
            return true;
        }

        return false;
    }

    public void Initialize(Diamonds diamondsLogic)
    {
        diamonds = diamondsLogic;
        progressBar.Initialize(this.diamonds);
        SetLevelLabel();
    }

    public void ShowCardsAnimations(GameWinRecord gameWinRecord)
    {
        // Runs as a coroutine because the effect waits delayBeforeFX before finishing the
        // experience operation.
        StartCoroutine(ShowCardsAnimationsCoroutine(gameWinRecord));
    }

    public void ShowDiamondsMovingFromSpinButton()
    {
        int diamondsForSpin = diamonds.DiamondsForSpin;
        // Nothing is animated or started when the spin awards no diamonds.
        if (diamondsForSpin > 0)
        {
            StartCoroutine(ShowMovingFromSpinCoroutine());
        }
    }

    public void UpdateView()
    {
        progressBar.UpdateView();
        SetLevelLabel();
    }

    #endregion

    #region Private methods

    private void SetLevelLabel()
    {
        // Invariant culture keeps the digits the same regardless of the device locale.
        levelLabel.text = diamonds.CurrentLevel.ToString(CultureInfo.InvariantCulture);
    }

    #endregion

    #region Coroutines

    private IEnumerator ShowCardsAnimationsCoroutine(GameWinRecord gameWinRecord)
    {
        float animationRate = diamonds.RateForDiamond;

        foreach (var cell in gameWinRecord.cells)
        {
            if (cell.win)
            {
                // Rows are indexed in reverse, so cell.row 0 uses diamondsAnimationsRows[2] and
                // row 2 uses index 0; this needs at least three rows and rows in 0 to 2.
                diamondsAnimationsRows[2 - cell.row].cardsAnimations[cell.col].Show(animationRate);
            }
        }

        int id = diamonds.StartExpFromCards();
        // A non-positive id means no operation was started, so the sound, FX and FinishOperation
        // are skipped and only the view is refreshed.
        if (id > 0)
        {
            yield return new WaitForSeconds(delayBeforeFX);
            MasterAudio.PlaySound("exp-appear");
            diamondsFX.Play(true);
            // The id from StartExpFromCards is passed back here to close that same operation after
            // the delay.
            diamonds.FinishOperation(id);
        }

        UpdateView();
    }

    private IEnumerator ShowMovingFromSpinCoroutine()
    {
        float animationRate = diamonds.RateForSpin;

        diamondsAnimation.Show(animationRate);

        int id = diamonds.StartExpFromSpin();

        if (id > 0)
        {
            yield return new WaitForSeconds(delayBeforeFX);
            MasterAudio.PlaySound("exp-appear");
            diamondsFX.Play(true);
            diamonds.FinishOperation(id);

            UpdateView();

            yield return new WaitForSeconds(animationDuration);
        }
    }

    #endregion
}
