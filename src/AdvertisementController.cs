/*
 * Abstract ad view: the last one whose Awake runs becomes Instance, and subclasses raise Hided
 * through OnHided.
 */
using System;
using UnityEngine;

public abstract class AdvertisementController : MonoBehaviour
{
    public event Action<int> Hided;

    protected void Awake()
    {
        Instance = this;
    }

    public static AdvertisementController Instance { get; private set; }

    protected void OnHided(int obj)
    {
        // Copied locally so the null check and the call see the same handler.
        var local = Hided;
        if (local != null)
        {
            local(obj);
        }
    }

    public abstract void ShowCoinsAnimations(int coins);

    public abstract void ShowMiniGameAnimations();
}
