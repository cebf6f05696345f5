/*
 * Drives a UI button that pulses in scale while enabled and tints its label with the button's
 * disabled color while not, raising Click when it is pressed. IsEnabled can be set before Start:
 * Enable skips the button while it is missing, and Start reapplies the stored state.
 */
using System;
using UnityEngine;

public class DoublerButtonController : MonoBehaviour
{
    #region Private fields

    private UIButton button;
    private Transform cachedTransform;
    private UILabel label;
    private TweenScale tween;

    private bool isEnabled = true;

    #endregion

    #region Events

    public event Action Click;

    #endregion

    #region Public properties

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            Enable(isEnabled);
        }
    }

    #endregion

    #region Unity lifecycle

    protected void Start()
    {
        // Includes inactive children and takes the first label found; if there is none, the color
        // tweens are skipped.
        var labels = GetComponentsInChildren<UILabel>(true);

        if (labels != null && labels.Length > 0)
        {
            label = labels[0];
        }

        button = GetComponent<UIButton>();
        button.SetEventDelegate(OnButtonClick);
        Enable(IsEnabled);
    }

    #endregion

    #region Event handlers

    protected void OnButtonClick()
    {
        // Copying the event to a local keeps the null check and the call on the same subscriber
        // list.
        Action handler = Click;
        if (handler != null)
        {
            handler();
        }
    }

    #endregion

    #region Private methods

    private void Enable(bool enable)
    {
        if (button != null)
        {
            button.isEnabled = enable;
        }

        if (enable)
        {
            // Scales between the current size and 1.1 times that size over one second, back and
            // forth until disabled.
            tween = TweenScale.Begin(gameObject, 1, Vector3.one * 1.1f);
            tween.style = UITweener.Style.PingPong;

            if (label != null && button != null)
            {
                TweenColor.Begin(label.gameObject, 0.15f, button.defaultColor);
            }
        }
        else
        {
            if (label != null && button != null)
            {
                TweenColor.Begin(label.gameObject, 0.15f, button.disabledColor);
            }

            // Resets the scale, since disabling the tween leaves it wherever the pulse stopped.
            CachedTransform.localScale = Vector3.one;

            if (tween != null)
            {
                tween.enabled = false;
            }
        }
    }

    #endregion
}
