/*
 * Counts whole seconds down on a label and raises TimeFinished when it reaches zero.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class CircleClock : MonoBehaviour
{
    [SerializeField]
    protected UILabel timeLabel;

    public event Action TimeFinished;

    public void StartTime(int seconds)
    {
        // Restarting cancels the running countdown, so only the latest one raises TimeFinished.
        StopAllCoroutines();
        StartCoroutine(CountDown(seconds));
    }

    private IEnumerator CountDown(int seconds)
    {
        // With 0 or fewer seconds the label shows 0 and the event fires at once.
        for (var left = seconds; left > 0; left--)
        {
            timeLabel.text = left.ToString(CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(1.0f);
        }

        timeLabel.text = "0";
        var local = TimeFinished;
        if (local != null)
        {
            local();
        }
    }
}
