/*
 * Holds the scene's popup instances and exposes the most recently awakened manager through a
 * static Instance, which stays null until Awake has run.
 */
using UnityEngine;

public class PopupsManager : MonoBehaviour
{

    public NotificationPopup notificationPopup;
    public BetPopup betPopup;
    public BuyCoinsPopup buyCoinsPopup;
    public LevelPopup levelPopup;
    public MenuPopup menuPopup;
    public OutOfCoinsPopup outOfCoinsPopup;
    public RateUsPopup ratePopup;
    public SpinLeftPopup spinLeftPopup;
    public WinPopup winPopup;
    public PopupWithButton minigameFinish;

    public static PopupsManager Instance { get; private set; }

    protected void Awake()
    {
        Instance = this;
    }
}
