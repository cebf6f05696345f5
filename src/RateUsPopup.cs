/*
 * Popup whose Yes launches the rater before hiding; No only hides.
 */
using UnityEngine;

public class RateUsPopup : Popup
{
    public void Yes()
    {
        SlibBridge.LaunchRater();
        Hide();
    }

    public void No()
    {
        Hide();
    }
}
