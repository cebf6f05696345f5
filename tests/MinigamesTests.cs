/*
 * Builds the bonus-game and doubler scenes by hand in the test engine and drives them frame by
 * frame. The constructor resets the engine, the saved prefs and the recorded bridge calls. It also
 * replaces scene loading with a delegate that only records the loaded name. Components are added
 * on inactive objects with their private fields set by reflection, so Awake sees them already
 * wired when the object is activated. Tests cover the doubler's two outcomes, the prize and ad
 * variants of the bonus game with its clock, repeated scene reloads, and the fallbacks of the sync
 * preload.
 */
using System.Linq;
using System.Reflection;
using GameLogic;
using UnityEngine;
using Xunit;
using Bridge = com.lanrizo.slib.Bridge;

[Collection("scene")]
public class MinigamesTests
{
    /// <summary>
    /// Name passed to the replaced scene loader; null until a load happens.
    /// </summary>
    private string loaded;
    /// <summary>
    /// Value the advertisement controller reported through Hided; null means no hide has happened
    /// yet.
    /// </summary>
    private int? hided;
    private BonusGameCardDescriptionView view;
    private UILabel name, text, coins;
    private UITexture icon;
    private UIButton install;

    public MinigamesTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Bridge.Calls.Clear();
        Engine.SceneLoader = name => loaded = name;
    }

    // A component on a new object, its serialized fields set before Awake as the scene loader does.
    private static T Add<T>(GameObject parent = null, params (string, object)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Inactive while the fields are set, so Awake runs only on SetActive(true), after them.
        go.SetActive(false);
        go.transform.parent = parent?.transform;
        var component = Set(go.AddComponent<T>(), fields);
        go.SetActive(true);
        return component;
    }

    private static T Set<T>(T target, params (string, object)[] fields)
    {
        foreach (var (name, value) in fields)
            typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    private static string[] Descriptions(CardOfFate[] cards)
    {
        // Translated descriptions, used to check that a shown label came from the given card list.
        return cards.Select(c => LocalizationManager.Instance.GetTranslationText(c.descriptionKey)).ToArray();
    }

    /// <summary>
    /// Advances the engine the given number of frames; zero or less runs none.
    /// </summary>
    private static void Step(int frames)
    {
        while (frames-- > 0) Engine.Step();
    }

    // The slot UI, the managers, the bonus game and its card view (hidden until shown).
    private void AddBonusGame()
    {
        // The managers come first so the card view and bonus game find them when they wake.
        Add<UIBridge>();
        Add<MinigamesManager>();
        Add<Configuration>();
        Add<ResourcesManager>(null, ("assetsBundlesManager", Add<Assets.Scripts.Controllers.AssetBundles.AssetsBundlesManager>()));
        Add<LocalizationManager>();
        var root = new GameObject("CardView");
        (name, icon, text, coins, install) = (Add<UILabel>(root), Add<UITexture>(root), Add<UILabel>(root), Add<UILabel>(root), Add<UIButton>(root));
        view = Set(root.AddComponent<BonusGameCardDescriptionView>(), ("gameIcon", icon), ("gameName", name), ("descriptionLabel", text),
            ("installButton", install), ("clock", Add<CircleClock>(root, ("timeLabel", Add<UILabel>(root)))));
        // Deactivated after wiring so the card view starts hidden.
        root.SetActive(false);
        // The bonus game gets a three-second clock, which the frame counts in the bonus-game tests
        // rely on.
        Add<BonusGame>(null, ("view", view), ("coinsLabel", coins), ("seconds", 3));
        AdvertisementController.Instance.Hided += c => hided = c;
    }

    [Fact]
    public void DoublerStakesTheWinThenDoublesOrLosesIt()
    {
        // Placed in GameContext so the controllers act on this game.
        var game = GameContext.GameLogic = new GameLogicWrapper(GameLogicList.glMythicMaiden);
        Add<MinigamesManager>();
        Add<PopupsManager>(null, ("levelPopup", Add<LevelPopup>()));
        var (button, label) = (Add<UIButton>(), Add<UILabel>());
        var controller = Add<CoinsController>(null, ("doubleButton", button.gameObject.AddComponent<DoublerButtonController>()),
            ("odometer", Add<Odometer>(null, ("label", Add<UILabel>()))), ("winLabel", label), ("coinsFX", Add<ParticleSystem>()),
            ("giftCoinsController", Add<GiftCoinsController>(null, ("clockSprite", Add<UISprite>()), ("coinsSprite", Add<UISprite>()))));
        Add<UIBridge>(null, ("coinsController", controller));
        controller.Initialize(game.Coins);
        Step(1);
        // Select is lazy, so the spins and clicks run only when Distinct enumerates it. Each seed
        // is set just before the click, so every run gives the same outcomes.
        var outcomes = Enumerable.Range(0, 8).Select(seed =>
        {
            // Spins until there is a win to stake.
            while (!game.Spin().IsWin()) { }
            game.Coins.FinishOperation(game.Coins.StartCoinsWin());
            int before = game.Coins.Value, win = game.Coins.CurrentWin;
            controller.UpdateWinResult();
            controller.TryEnableDoubleButton(true);
            Random.InitState(seed);
            button.OnClick();
            // The stake is taken off and then 0 or twice the win is paid. For example, with before
            // 1000 and win 50, a loss leaves 950 (result 0) and a double gives 1050 (result 100).
            var result = game.Coins.Value - before + win;
            Assert.Contains(result, new[] { 0, 2 * win });
            // The win label shows the outcome, and the button is disabled after one use.
            Assert.Equal((result.ToString(), false), (label.text, button.isEnabled));
            return result > 0;
        });
        // Both a loss and a double must occur among the eight seeds.
        Assert.Equal(2, outcomes.Distinct().Count());
    }

    [Fact]
    public void BonusGameWithPrizeShowsCoinsCardAndReloadsWhenTheClockEnds()
    {
        AddBonusGame();
        MinigamesManager.Instance.ShowBonusGameWithPrize(500);
        // Showing moves the slot UI off-screen and puts the prize in the coins label.
        Assert.Equal((-10000f, true, "500"), (UIBridge.Instance.transform.localPosition.x, view.IsShown, coins.text));
        Assert.Contains(text.text, Descriptions(ResourcesManager.LoadDataFromJson<CardsConfig>("Configuration/CardsConfig").coinsCards));
        // After 50 frames nothing has been hidden yet; 15 more frames end the clock, which hides
        // the ad with the prize, hides the card, puts the UI back and loads Game.
        Step(50);
        Assert.Null(hided);
        Step(15);
        Assert.Equal((500, false, 0f, "Game"), (hided, view.IsShown, UIBridge.Instance.transform.localPosition.x, loaded));
    }

    [Fact]
    public void BonusGameWithAdShowsPromotedGameAndInstallLaunchesSync()
    {
        Add<SlibBridge>();
        AddBonusGame();
        // Runs frames before the ad game is shown, so the bridge's own start-up steps have run.
        Step(2);
        MinigamesManager.Instance.ShowBonusGameWithAd();
        Step(1);
        Assert.Equal(("Lucky Reels", "slib/icon.png"), (name.text, icon.mainTexture.name));
        Assert.Contains(text.text, Descriptions(ResourcesManager.LoadDataFromJson<CardsConfig>("Configuration/CardsConfig").bonusGameCards));
        install.OnClick();
        Step(1);
        // Install records a LaunchSync call, hides the ad with 0 and reloads Game.
        Assert.Equal((true, 0, "Game"), (Bridge.Calls.Contains("LaunchSync"), hided, loaded));
    }

    [Fact]
    public void BonusGameOfEachReloadedSceneReloadsAgain()
    {
        AddBonusGame();
        var loads = 0;
        // Each reload builds a fresh bonus game, as a new scene would, so the second show runs on
        // the reloaded objects.
        Engine.SceneLoader = name => { loads++; AddBonusGame(); };
        MinigamesManager.Instance.ShowBonusGameWithPrize(1);
        Step(70);
        MinigamesManager.Instance.ShowBonusGameWithPrize(1);
        Step(70);
        // Both shows must end in a reload.
        Assert.Equal(2, loads);
    }

    [Fact]
    public void SyncPreloadFallsBackToDefaults()
    {
        // Bridge.SyncInfo is static, so it is restored in finally even when an assertion fails.
        var saved = Bridge.SyncInfo;
        // Each case gives the sync JSON, the expected name, the expected texture name and the code
        // the sent event must end with. Empty or unreadable JSON falls back to both defaults; JSON
        // with one field takes that field and the default for the other.
        var cases = new[]
        {
            ("", "Default", "default", 112), ("{broken", "Default", "default", 113), ("{\"icon\":\"slib/icon.png\"}", "Default", "slib/icon.png", 114),
            ("{\"name\":\"Reels\"}", "Reels", "default", 115),
        };
        try
        {
            foreach (var (json, name, icon, code) in cases)
            {
                // The engine and calls are reset for each case, so only this case's bridge and
                // events are seen.
                Engine.Reset();
                Bridge.Calls.Clear();
                Bridge.SyncInfo = json;
                var bridge = Add<SlibBridge>(null, ("defaultGameName", "Default"), ("defaultTexture", new Texture2D { name = "default" }));
                // Three frames for the preload to finish.
                Step(3);
                Assert.Equal((name, icon), (bridge.LastSyncInfo.name, bridge.LastSyncInfo.texture.name));
                Assert.Contains(Bridge.Calls, c => c.StartsWith("SendEvent") && c.EndsWith(" " + code));
            }
        }
        finally
        {
            Bridge.SyncInfo = saved;
        }
    }
}
