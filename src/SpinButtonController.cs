/*
 * Turns a UI button into a Pressed flag: a click sets it and asks the coins controller to disable
 * the double button, and disabling the button clears it.
 */
using UnityEngine;

public class SpinButtonController : MonoBehaviour
{
    [SerializeField]
    protected UIButton button;

    public bool IsButtonEnable
    {
        get { return button.isEnabled; }

        set
        {
            button.isEnabled = value;

            if (!value)
            {
                Pressed = false;
            }
        }
    }

    protected void Start()
    {
        GameObjectUtility.SetEventDelegate(button, OnButtonClick);
    }

    public bool Pressed { get; set; }

    private void OnButtonClick()
    {
        UIBridge.Instance.coinsController.TryEnableDoubleButton(false);
        Pressed = true;
    }
}
