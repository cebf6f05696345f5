/*
 * Scrolls a label from the right of its origin to the left of it with a position tween, and
 * reports through IsShowing whether a scroll is in progress. Show starts a run, the tween's finish
 * callback clears IsShowing, and Hide cancels a run and resets the position.
 */
using System;
using UnityEngine;

public class RunningLine : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected UILabel label;

    [SerializeField]
    protected float speed;

    private Transform cachedTransform;
    private EventDelegate finishEventDelegate;
    private TweenPosition tween;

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

    public bool IsShowing { get; private set; }

    #endregion

    #region Unity lifecycle

    protected void Awake()
    {
        // Created once so that Show can check for it and avoid adding the same finish callback on
        // repeated runs.
        finishEventDelegate = new EventDelegate(OnHided);
    }

    #endregion

    #region Public methods

    public void Hide()
    {
        IsShowing = false;
        SetToStartPosition();
        label.enabled = false;

        if (tween != null)
        {
            tween.enabled = false;
        }
    }

    public void Show(string text)
    {
        IsShowing = true;
        label.enabled = true;
        label.text = text;

        SetToStartPosition();

        // The label travels twice its width at speed units per second. A label width of 200 gives
        // a width of 220, so with speed 110 the run takes 440 / 110 = 4 seconds.
        float duration = GetWidth() * 2 / speed;
        tween = TweenPosition.Begin(gameObject, duration, GetEndPosition());
        // Follows Time.timeScale, so pausing the game pauses the scroll.
        tween.ignoreTimeScale = false;
        if (!tween.onFinished.Contains(finishEventDelegate))
        {
            tween.onFinished.Add(finishEventDelegate);
        }
    }

    #endregion

    #region Private methods

    private Vector3 GetEndPosition()
    {
        float width = GetWidth() * -1;
        var position = CachedTransform.localPosition;
        // Only x changes; y and z keep the current local position.
        position.x = width;

        return position;
    }

    private Vector3 GetStartPosition()
    {
        float width = GetWidth();
        var position = CachedTransform.localPosition;
        position.x = width;

        return position;
    }

    private float GetWidth()
    {
        return label.width * 1.1f;
    }

    private void OnHided()
    {
        IsShowing = false;
    }

    private void SetToStartPosition()
    {
        CachedTransform.localPosition = GetStartPosition();
    }

    #endregion
}
