/*
 * Looks up effect prefabs by string key and obtains instances from a shared pool of Effect
 * objects. Awake stores the singleton instance, creates the pool and builds the key-to-prefab
 * dictionary from the inspector array, so ShowEffect only works after Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    #region Private fields

    private Dictionary<string, Effect> effectsDictionary;
    private Pool<Effect> effectsPool;
    /// <summary>
    /// Filled in the inspector; each entry pairs a key with its effect prefab.
    /// </summary>
    public EffectPrefabInformation[] effectsPrefabs;

    #endregion

    #region Public properties

    public static EffectsManager Instance { get; private set; }

    #endregion

    #region Unity lifecycle

    protected void Awake()
    {
        // The most recently awakened manager becomes Instance.
        Instance = this;
        effectsPool = new Pool<Effect>(32);
        MakeDictionary();
    }

    #endregion

    #region Public methods

    public Effect ShowEffect(string key)
    {
        // An unknown key throws KeyNotFoundException from the dictionary indexer.
        Effect effect = effectsDictionary[key];
        // The prefab's GameObject is passed to the pool, which returns the Effect instance handed
        // back to the caller.
        Effect effectEntity = effectsPool.GetObject(effect.gameObject);
        return effectEntity;
    }

    #endregion

    #region Private methods

    private void MakeDictionary()
    {
        effectsDictionary = new Dictionary<string, Effect>(effectsPrefabs.Length);

        foreach (var effectPrefabInformation in effectsPrefabs)
        {
            // Add throws ArgumentException if two entries share a key, which aborts building the
            // dictionary in Awake.
            effectsDictionary.Add(effectPrefabInformation.key, effectPrefabInformation.effect);
        }
    }

    #endregion
}

[Serializable]
public class EffectPrefabInformation
{
    #region Public fields

    public Effect effect;
    public string key;

    #endregion
}
