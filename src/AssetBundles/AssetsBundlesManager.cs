/*
 * Downloads asset bundles listed in a config, keeps them by name and serves assets out of them.
 * Initialize must be called before any lookup by name, because GetData searches the config's
 * bundle array. A load runs as a coroutine over a WWW download, raising a progress event each
 * frame and a loaded event once the bundle has replaced any earlier one of the same name. Versions
 * are kept in PlayerPrefs under a key built from each bundle name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.AssetBundles
{
    public enum LoadBundleMode
    {
        Local
    }

    public class AssetBundleData
    {
        public string name;

        public string version;

        public string path;
    }

    public class LoadAssetBundleEventArgs : EventArgs
    {
        public LoadAssetBundleEventArgs(AssetBundleData data)
        {
            Data = data;
        }

        public AssetBundleData Data { get; private set; }
    }

    public class LoadAssetBundleProgressEventArgs : LoadAssetBundleEventArgs
    {
        public LoadAssetBundleProgressEventArgs(AssetBundleData data, float progress) : base(data)
        {
            Progress = progress;
        }

        public float Progress { get; private set; }
    }

    public class AssetsBundlesManager : MonoBehaviour
    {
        /// <summary>
        /// One entry per bundle name; a reload unloads the previous bundle before replacing its
        /// entry.
        /// </summary>
        private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

        private AssetBundlesConfigData config;

        public event EventHandler<LoadAssetBundleEventArgs> AssetBundleLoaded;

        public event EventHandler<LoadAssetBundleProgressEventArgs> AssetBundleLoadProgress;

        public void Initialize(AssetBundlesConfigData config)
        {
            this.config = config;
        }

        public void UnloadBundles()
        {
            foreach (var bundle in loadedBundles.Values)
            {
                // Unload(false) frees the bundle's data but keeps alive the assets already loaded
                // from it.
                bundle.Unload(false);
            }
            loadedBundles.Clear();
        }

        public void SaveAssetBundlesVersion(AssetBundleData data)
        {
            // The key prefix must match the one in GetAssetBundlesLocalVersion, or saved versions
            // are never found.
            PlayerPrefs.SetString("AssetBundleVersion_" + data.name, data.version);
        }

        public string GetAssetBundlesLocalVersion(AssetBundleData data)
        {
            return PlayerPrefs.GetString("AssetBundleVersion_" + data.name);
        }

        public bool IsAssetBundleLoaded(string assetBundleName)
        {
            return loadedBundles.ContainsKey(assetBundleName);
        }

        public bool IsAssetBundleNeedToBeLoaded(string assetBundleName, LoadBundleMode mode)
        {
            var data = GetData(assetBundleName);
            // True when the bundle is not in memory or its saved version differs from the
            // config's; a loaded bundle whose version was never saved also counts as needing a
            // load.
            return !IsAssetBundleLoaded(assetBundleName) || GetAssetBundlesLocalVersion(data) != data.version;
        }

        public void LoadAssetBundle(string assetBundleName, LoadBundleMode mode)
        {
            StartCoroutine(LoadAssetBundleCoroutine(GetData(assetBundleName)));
        }

        public UnityEngine.Object LoadAssetFromAssetBundle(string assetName)
        {
            // The first bundle that contains the name wins, in dictionary order; null when none
            // has it.
            foreach (var bundle in loadedBundles.Values)
            {
                if (bundle.Contains(assetName))
                {
                    return bundle.LoadAsset(assetName);
                }
            }
            return null;
        }

        private AssetBundleData GetData(string assetBundleName)
        {
            return Array.Find(config.bundles, data => data.name == assetBundleName);
        }

        private IEnumerator LoadAssetBundleCoroutine(AssetBundleData data)
        {
            using (var www = new WWW(data.path))
            {
                // The do-while reports progress at least once, even for a download already done,
                // and waits a frame between reports.
                do
                {
                    var progress = AssetBundleLoadProgress;
                    if (progress != null)
                    {
                        progress(this, new LoadAssetBundleProgressEventArgs(data, www.progress));
                    }
                    yield return null;
                } while (!www.isDone);

                if (!string.IsNullOrEmpty(www.error))
                {
                    Logger.LogError(www.error, "ASSET_BUNDLES");
                    // On an error nothing is stored and the loaded event is not raised.
                    yield break;
                }

                AssetBundle loadedBundle;
                if (loadedBundles.TryGetValue(data.name, out loadedBundle))
                {
                    loadedBundle.Unload(false);
                }

                // The bundle is read inside the using block, before the WWW is disposed.
                loadedBundles[data.name] = www.assetBundle;
            }

            // The handler is copied to a local so an unsubscribe between the check and the call
            // can't leave it null.
            var loaded = AssetBundleLoaded;
            if (loaded != null)
            {
                loaded(this, new LoadAssetBundleEventArgs(data));
            }
        }
    }
}
