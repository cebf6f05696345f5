/*
 * Shows the remaining free-spin count. An open popup is hidden and shown again so its tweens
 * restart.
 */
using System.Globalization;
using UnityEngine;

public class SpinLeftPopup : Popup
{
    [SerializeField]
    protected UILabel label;

    public override void Show()
    {
        if (IsShowing)
        {
            Hide();
        }

        base.Show();

        int freeSpinsCount = GameContext.GameLogic.FreeSpinsCount;
        label.text = freeSpinsCount.ToString(CultureInfo.InvariantCulture);
    }
}
