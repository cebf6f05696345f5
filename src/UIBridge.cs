/*
 * Exposes the most recently awoken instance through a static property, and hides the UI by moving
 * it away instead of deactivating it.
 */
using UnityEngine;

public class UIBridge : MonoBehaviour
{
    public BetController betController;

    public CoinsController coinsController;

    public DiamondsController diamondsController;

    public SpinButtonController spinButtonController;

    public Background background;

    public int gameMechanic;

    public static UIBridge Instance { get; private set; }

    protected void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        transform.localPosition = Vector3.zero;
    }

    public void Hide()
    {
        // The object stays active while hidden, so its scripts keep updating.
        transform.localPosition = new Vector3(-10000, 0, 0);
    }
}
