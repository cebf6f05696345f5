/*
 * A pooled reel symbol that can pulse in scale and play particles while animated. Use and Free
 * switch FreeToUse and the active state together, so a pool can hand the object out and take it
 * back.
 */
using UnityEngine;

public class Card : MonoBehaviour, IPoolable
{
    [SerializeField]
    protected ParticleSystem particle;

    private bool animated;

    private Transform cachedTransform;

    private TweenScale tween;

    /// <summary>
    /// The setter acts only when the value changes, so setting true twice does not restart the
    /// tween or the particles.
    /// </summary>
    public bool Animated
    {
        get
        {
            return animated;
        }
        set
        {
            if (animated != value)
            {
                animated = value;
                if (animated)
                {
                    StartAnimation();
                }
                else
                {
                    StopAnimation();
                }
            }
        }
    }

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

    public bool FreeToUse { get; private set; }

    public GameObject Prefab { get; set; }

    public virtual void Use()
    {
        gameObject.SetActive(true);
        FreeToUse = false;
    }

    /// <summary>
    /// Clears the flag directly and stops unconditionally, so a card returned in mid-animation
    /// comes back at scale one with its particles stopped.
    /// </summary>
    public void Free()
    {
        animated = false;
        StopAnimation();
        gameObject.SetActive(false);
        FreeToUse = true;
    }

    private void StartAnimation()
    {
        // Ping-pongs between the current scale and 1.15 over 0.5 seconds in scaled time, so it
        // freezes while Time.timeScale is zero.
        tween = TweenScale.Begin(gameObject, 0.5f, Vector3.one * 1.15f);
        tween.style = UITweener.Style.PingPong;
        tween.ignoreTimeScale = false;

        if (particle != null)
        {
            particle.Play(true);
        }
    }

    protected void StopAnimation()
    {
        if (tween != null)
        {
            tween.enabled = false;
            tween.cachedTransform.localScale = Vector3.one;
        }

        if (particle != null)
        {
            particle.Stop(true);
        }
    }

    public virtual void Freeze(int col, int row)
    {
    }

    public virtual void Unfreeze()
    {
    }
}
