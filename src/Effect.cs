/*
 * A pooled visual effect that activates itself with a sound on Use and deactivates on Hide or
 * Free, tracking through FreeToUse whether the pool may hand it out again. The Transform property
 * caches the component's transform on first access.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IPoolable
{
    #region Private fields

    [SerializeField]
    protected string showSound;

    [SerializeField]
    protected string hideSound;

    private Transform myTransform;

    #endregion

    #region Protected properties

    protected Transform Transform
    {
        get
        {
            if (myTransform == null)
            {
                myTransform = transform;
            }

            return myTransform;
        }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// False while the effect is in use; Free is the only place that sets it back to true.
    /// </summary>
    public bool FreeToUse { get; private set; }

    /// <summary>
    /// Assignable by the owner; nothing in this class reads it.
    /// </summary>
    public GameObject Prefab { get; set; }

    #endregion

    #region Public methods

    public virtual void Use()
    {
        gameObject.SetActive(true);
        FreeToUse = false;
        MasterAudio.PlaySound(showSound);
    }

    public virtual void Hide()
    {
        // Hide frees the object before playing the hide sound; calling Free directly deactivates
        // without any sound.
        Free();
        MasterAudio.PlaySound(hideSound);
    }

    public void Free()
    {
        gameObject.SetActive(false);
        FreeToUse = true;
    }

    #endregion

    #region Event Handlers

    protected virtual void OnDestroy()
    {
        // Marks the effect free on destruction as well.
        Free();
    }

    #endregion
}
