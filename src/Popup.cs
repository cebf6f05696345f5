/*
 * A popup that shows its view with forward tweens and hides it with reversed tweens, or at once.
 * It can hide itself after a set time and raises Hided when fully closed. Start wires every
 * tween's finish callback to OnTweenFinish, so a finishing tween closes the view only when the
 * popup is no longer showing.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{

    [SerializeField]
    protected float showTime;

    [SerializeField]
    protected UITweener[] tweens;

    [SerializeField]
    protected GameObject view;

    [SerializeField]
    protected bool reverseTweenOnHide = true;
    
    private float startTime;

    public event Action Hided;

    public bool IsShowing { get; private set; }

    protected virtual void Start()
    {
        var eventDelegate = new EventDelegate(OnTweenFinish);

        foreach (var tween in tweens)
        {
            // Clearing first stops handlers added elsewhere from also running when a tween ends.
            tween.onFinished.Clear();
            tween.onFinished.Add(eventDelegate);
        }
    }

    protected virtual void Update()
    {
        if (IsShowing)
        {
            // A showTime of zero or less keeps the popup open until Hide is called.
            if (showTime > 0 && Time.time - startTime > showTime)
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Forward tweens finishing while shown land here too and do nothing; with several tweens, each
    /// finishing reverse tween runs this again.
    /// </summary>
    public virtual void OnTweenFinish()
    {
        if (!IsShowing)
        {
            view.SetActive(false);
            OnHided();
        }
    }

    public virtual void Show()
    {
        if (!IsShowing)
        {
            IsShowing = true;

            view.SetActive(true);

            foreach (var tween in tweens)
            {
                tween.Reset();
                tween.Play(true);
            }
        }

        // Set even when already showing, so calling Show again restarts the auto-hide countdown.
        startTime = Time.time;
    }

    protected virtual void Hide()
    {
        if (IsShowing)
        {
            IsShowing = false;

            // Without tweens, or with reversing turned off, the view closes immediately instead of
            // waiting for a tween.
            if (tweens.Length != 0 && reverseTweenOnHide)
            {
                foreach (var tween in tweens)
                {
                    tween.Play(false);
                }
            }
            else
            {
                OnTweenFinish();
            }
        }
    }

    protected virtual void OnHided()
    {
        // The local copy keeps a handler that unsubscribes after the null check from leaving a
        // null delegate to invoke.
        var onHided = Hided;
        if (onHided != null)
        {
            onHided();
        }
    }
}
