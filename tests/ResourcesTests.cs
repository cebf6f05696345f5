/*
 * Exercises ResourcesManager with local bundles: loading with progress and loaded events, minigame
 * and skin lookups, saved versions, unloading, failed loads and localization.
 * CreateResourcesManager resets the engine and prefs and builds the objects in scene order. It
 * wires the private bundles manager by reflection while the GameObject is inactive.
 * LoadAssetBundle only starts a load, and the tests run one Engine.Step to complete it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Controllers.AssetBundles;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class ResourcesTests
{
    private const LoadBundleMode Local = LoadBundleMode.Local;

    // As the scene holds them: Configuration first, then ResourcesManager's GameObject with its bundles manager.
    private static ResourcesManager CreateResourcesManager()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Configuration exists and asks for local bundles before the resources object is
        // activated.
        new GameObject("Configuration").AddComponent<Configuration>().useLocalBundles = true;
        var go = new GameObject("ResourcesManager");
        // Kept inactive until the private field is set, so ResourcesManager wakes with its bundles
        // manager.
        go.SetActive(false);
        var bundles = go.AddComponent<AssetsBundlesManager>();
        var resources = go.AddComponent<ResourcesManager>();
        typeof(ResourcesManager).GetField("assetsBundlesManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(resources, bundles);
        go.AddComponent<LocalizationManager>();
        go.SetActive(true);
        return resources;
    }

    private static ResourcesManager LoadMinigames()
    {
        var resources = CreateResourcesManager();
        resources.LoadAssetBundle("minigames", Local);
        // One frame completes the requested load.
        Engine.Step();
        return resources;
    }

    [Fact]
    public void LoadsBundleAndMinigameThroughResourcesManager()
    {
        // Cleared first, so the assertion shows that creating the manager sets a game flow.
        GameContext.CurrentGameFlow = null;
        var resources = CreateResourcesManager();
        Assert.NotNull(GameContext.CurrentGameFlow);
        var progress = new List<float>();
        AssetBundleData loaded = null;
        resources.AssetBundleLoadProgress += (sender, e) => progress.Add(e.Progress);
        resources.AssetBundleLoaded += (sender, e) => loaded = e.Data;
        resources.LoadAssetBundle("minigames", Local);
        resources.LoadAssetBundle("skins", Local);
        // Nothing is reported before a frame runs.
        Assert.Null(loaded);
        Engine.Step();
        // One progress report of 1 for each bundle; loaded keeps the last event, which is for
        // skins.
        Assert.Equal(new[] { 1f, 1f }, progress);
        Assert.Equal("skins", loaded.name);
        Assert.Equal("BonusGame", resources.LoadMinigame("BonusGame").name);
        Assert.Equal("GameSkins/Angler/Background", resources.LoadSkinItem("Angler", "Background").name);
        resources.SaveAssetBundlesVersion(loaded);
        // The saved version is read back as the loaded bundle's version.
        Assert.Equal("1", resources.GetAssetBundlesLocalVersion(loaded));
        resources.UnloadBundles();
        // After unloading, lookups give null.
        Assert.False(resources.IsAssetBundleLoaded("minigames"));
        Assert.Null(resources.LoadMinigame("BonusGame"));
    }

    [Fact]
    public void BundleNeedsLoadingWhenNotLoaded()
    {
        var resources = CreateResourcesManager();
        // A saved matching version alone is not enough: a bundle that was never loaded still needs
        // loading.
        resources.SaveAssetBundlesVersion(new AssetBundleData { name = "minigames", version = "1" });
        Assert.True(resources.IsAssetBundleNeedToBeLoaded("minigames", Local));
    }

    [Fact]
    public void BundleNeedsLoadingWhenSavedVersionDiffers()
    {
        var resources = LoadMinigames();
        // A saved 0 differs from the loaded bundle's version, so a reload is needed; saving 1
        // makes them match.
        resources.SaveAssetBundlesVersion(new AssetBundleData { name = "minigames", version = "0" });
        Assert.True(resources.IsAssetBundleNeedToBeLoaded("minigames", Local));
        resources.SaveAssetBundlesVersion(new AssetBundleData { name = "minigames", version = "1" });
        Assert.False(resources.IsAssetBundleNeedToBeLoaded("minigames", Local));

        // Loaded again (its version differed): the new load takes the old one's place.
        resources.LoadAssetBundle("minigames", Local);
        Engine.Step();
        Assert.Equal("BonusGame", resources.LoadMinigame("BonusGame").name);
    }

    [Fact]
    public void BundleThatFailsToLoadIsNotLoaded()
    {
        var resources = LoadMinigames();
        var loaded = false;
        resources.AssetBundleLoaded += (sender, e) => loaded = true;
        // A config listing only a bundle at a missing path; the already loaded minigames bundle
        // must stay usable.
        resources.Initialize(new AssetBundlesConfigData { bundles = new[] { new AssetBundleData { name = "lost", version = "1", path = "no/such.bundle" } } });
        resources.LoadAssetBundle("lost", Local);
        Engine.Step();
        Assert.Equal((false, false), (loaded, resources.IsAssetBundleLoaded("lost")));
        Assert.Equal("BonusGame", resources.LoadMinigame("BonusGame").name);
    }

    [Fact]
    public void AssetThatNoLoadedBundleHoldsIsNull()
    {
        var resources = LoadMinigames();
        // Only minigames is loaded, so a skin asset gives null.
        Assert.Null(resources.LoadSkinItem("Angler", "Background"));
    }

    [Fact]
    public void MissingLocalizationKeyGivesKeyBack()
    {
        CreateResourcesManager();
        Assert.Equal("no_such_key", LocalizationManager.Instance.GetTranslationText("no_such_key"));
    }

    [Fact]
    public void EveryCardKeyIsTranslated()
    {
        CreateResourcesManager();
        var cards = ResourcesManager.LoadDataFromJson<CardsConfig>("Configuration/CardsConfig");
        foreach (var card in cards.bonusGameCards.Concat(cards.coinsCards))
        {
            // A key without a translation would come back unchanged, so a differing text means the
            // key is translated.
            Assert.NotEqual(card.nameKey, LocalizationManager.Instance.GetTranslationText(card.nameKey));
            Assert.NotEqual(card.descriptionKey, LocalizationManager.Instance.GetTranslationText(card.descriptionKey));
        }
    }
}
