/*
 * Reuses instantiated prefab components: GetObject hands out a pooled object made from the same
 * prefab that is free to use, or instantiates a new one and keeps it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> where T : Component, IPoolable
{
    private readonly List<T> objects;

    /// <summary>
    /// Capacity only presizes the list; it does not cap how many objects are made.
    /// </summary>
    public Pool(int capacity)
    {
        objects = new List<T>(capacity);
    }

    public T GetObject(GameObject prefab, Transform parent = null)
    {
        // A match needs both FreeToUse and the same prefab; objects are never removed here, so the
        // list only grows.
        T result = objects.Find(o => o.FreeToUse && o.Prefab == prefab);
        if (result == null)
        {
            result = Object.Instantiate(prefab).GetComponent<T>();
            result.Prefab = prefab;
            objects.Add(result);
        }

        if (parent != null)
        {
            result.transform.parent = parent;
        }

        result.Use();
        return result;
    }
}
