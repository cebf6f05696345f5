/*
 * Keeps one instance per derived component type across scene loads: the first to wake becomes
 * Instance, survives loading and runs UniqueAwake, and later copies destroy their game object.
 */
using UnityEngine;

public class BaseGenericSingleton<T> : MonoBehaviour where T : BaseGenericSingleton<T>
{
    public static T Instance { get; private set; }

    protected void Awake()
    {
        if (Instance == null)
        {
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
            UniqueAwake();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void UniqueAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
