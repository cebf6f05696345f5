/*
 * Holds the bundle list that AssetsBundlesManager searches by name.
 */
using Assets.Scripts.Controllers.AssetBundles;

public class AssetBundlesConfigData
{
    public AssetBundleData[] bundles;
}
