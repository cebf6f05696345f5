/*
 * Exposes debug switches through a static Instance, set by the last component to wake.
 */
using UnityEngine;

public class Configuration : MonoBehaviour
{
    public bool debug;

    public bool useLocalBundles;

    public static Configuration Instance { get; private set; }

    protected void Awake()
    {
        Instance = this;
    }
}
