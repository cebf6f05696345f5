/*
 * Shows level progress as a slider and a percent label. After a period with no change, it
 * alternates the label with a scrolling line that gives the experience needed for the next level.
 * Initialize must run before UpdateView, because UpdateView reads the Diamonds object that
 * Initialize stores.
 */
using System.Collections;
using UnityEngine;

public class DiamondsProgressBar : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected UILabel label;

    [SerializeField]
    protected UISlider progressBar;

    [SerializeField]
    protected RunningLine runningLine;

    [SerializeField]
    protected float timeAfterIdleToShowRunningLine;

    [SerializeField]
    protected float timeBetweenRunningLineRepeating;

    private int diamondsForNextLevel;
    private Diamonds diamondsLogic;
    /// <summary>
    /// Starts at -1 so the first UpdateView redraws.
    /// </summary>
    private int lastValue = -1;

    #endregion

    #region Public methods

    public void Initialize(Diamonds diamonds)
    {
        this.diamondsLogic = diamonds;
        UpdateView();
    }

    public void UpdateView()
    {
        if (lastValue != diamondsLogic.Value)
        {
            label.enabled = true;
            runningLine.Hide();
            // Stopping coroutines keeps a single Idle loop running and restarts the idle wait on
            // every change.
            StopAllCoroutines();

            float value = Mathf.Clamp01(diamondsLogic.LevelProgress);
            progressBar.value = value;
            // Progress 0.4567 shows as 45.67%.
            label.text = (value * 100).ToString("0.00") + "%";
            lastValue = diamondsLogic.Value;
            StartCoroutine(Idle());
        }
    }

    #endregion

    #region Coroutines

    private IEnumerator Idle()
    {
        float startIdleTime = Time.time;
        while (Time.time - startIdleTime < timeAfterIdleToShowRunningLine)
        {
            yield return null;
        }

        while (true)
        {
            label.enabled = false;
            string line = string.Format("NEXT LEVEL AT {0}", diamondsLogic.NextLevelValue);
            runningLine.Show(line);
            // Waits for RunningLine to clear IsShowing when its tween finishes.
            while (runningLine.IsShowing)
            {
                yield return null;
            }

            label.enabled = true;

            yield return new WaitForSeconds(timeBetweenRunningLineRepeating);
        }
    }

    #endregion
}
