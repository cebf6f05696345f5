public class AssetBundlesConfigData
{
}
