using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.AssetBundles
{
    public enum LoadBundleMode
    {
        Local
    }

    public class AssetBundleData
    {
    }

    public class LoadAssetBundleEventArgs : EventArgs
    {
    }

    public class LoadAssetBundleProgressEventArgs : EventArgs
    {
    }

    public class AssetsBundlesManager : MonoBehaviour
    {
        public event EventHandler<LoadAssetBundleEventArgs> AssetBundleLoaded;

        public event EventHandler<LoadAssetBundleProgressEventArgs> AssetBundleLoadProgress;

        public void Initialize(AssetBundlesConfigData config)
        {
        }

        public void UnloadBundles()
        {
        }

        public void SaveAssetBundlesVersion(AssetBundleData data)
        {
        }

        public string GetAssetBundlesLocalVersion(AssetBundleData data)
        {
            return null;
        }

        public bool IsAssetBundleLoaded(string assetBundleName)
        {
            return false;
        }

        public bool IsAssetBundleNeedToBeLoaded(string assetBundleName, LoadBundleMode mode)
        {
            return false;
        }

        public void LoadAssetBundle(string assetBundleName, LoadBundleMode mode)
        {
        }

        public UnityEngine.Object LoadAssetFromAssetBundle(string assetName)
        {
            return null;
        }
    }
}
