/*
 * Popup for a large or special win: Show sets a title from the win class and the amount, and when
 * the popup hides it raises HideWinPopup with that class so listeners know which win was shown.
 */
using System;
using System.Globalization;
using GameLogic;
using UnityEngine;

public class WinPopup : Popup
{
    [SerializeField]
    protected UILabel titleLabel;

    [SerializeField]
    protected UILabel valueLabel;

    /// <summary>
    /// Kept from Show for the hide event, which has no other way to know the class.
    /// </summary>
    private GameClassWin classWin;

    public event EventHandler<HideWinPopupArgs> HideWinPopup;

    public void Show(GameClassWin win, int value)
    {
        classWin = win;
        titleLabel.text = GetTitle(win);
        valueLabel.text = value.ToString(CultureInfo.InvariantCulture);
        Show();
    }

    protected override void OnHided()
    {
        base.OnHided();

        var handler = HideWinPopup;
        if (handler != null)
        {
            handler(this, new HideWinPopupArgs(classWin));
        }
    }

    /// <summary>
    /// Only five of a kind, free spins, extra big and ultra big get their own titles; every other
    /// class, cwBig included, reads BIG WIN.
    /// </summary>
    private static string GetTitle(GameClassWin win)
    {
        switch (win)
        {
            case GameClassWin.cw5OfKind:
                return "FIVE OF A KIND";
            case GameClassWin.cwFreeSpin:
                return "FREE SPINS";
            case GameClassWin.cwExtraBig:
                return "EXTRA BIG WIN";
            case GameClassWin.cwUltraBig:
                return "ULTRA BIG WIN";
            default:
                return "BIG WIN";
        }
    }

    public class HideWinPopupArgs : EventArgs
    {
        public HideWinPopupArgs(GameClassWin classWin)
        {
            ClassWin = classWin;
        }

        public GameClassWin ClassWin { get; private set; }
    }
}
