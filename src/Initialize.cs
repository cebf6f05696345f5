/*
 * Sets up the game at the start of the state machine. It fills the inherited controller, popup and
 * visualiser fields from the UI bridge, the popups manager and the FSM's game objects. Then it
 * reuses the game logic held in GameContext or creates one for the current mechanic. It hands that
 * logic's bet, diamonds, coins and reels to the controllers.
 */
using GameLogic;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Multi slot")]
public class Initialize : GameStateFsmAction
{
    public FsmGameObject slotsControllerGameObject;
    public FsmGameObject uiBridgeGameObject;
    public FsmGameObject winVisualiserGameObject;

    private static bool initialized;

    protected GameLogicList GetGameLogic()
    {
        // Mechanics not listed fall back to the MythicMaiden logic.
        switch (game.gameMechanic)
        {
            case GameMechanic.MythicMaiden:
                return GameLogicList.glMythicMaiden;
            case GameMechanic.Angler:
                return GameLogicList.glAngler;
            case GameMechanic.StarBurst:
                return GameLogicList.glStarburst;
            default:
                return GameLogicList.glMythicMaiden;
        }
    }

    private void InitializeControllers(GameLogicWrapper gameLogic)
    {
        betController.Initialize(gameLogic.Bet);
        diamondsController.Initialize(gameLogic.Diamonds);
        coinsController.Initialize(gameLogic.Coins);

        SlotColumn[] columns = gameLogic.GetRoller();
        slotsController.Initialize(columns);
    }

    /// <summary>
    /// Only switches free-spin visuals on; passing false leaves the current mode untouched.
    /// </summary>
    private void SetFreeSpins(bool freeSpin)
    {
        if (freeSpin)
        {
            slotsController.SetFreeSpinMode(true);
            background.SetFreeSpinMode(true);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // InitializeData must come first, because GetGameLogic reads the game field and
        // InitializeControllers uses the controllers it assigns.
        InitializeData();
        InitializeGameLogic();

        FinishState();
    }

    protected void InitializeData()
    {
        UIBridge uiBridge = GetComponentFromFSM<UIBridge>(uiBridgeGameObject);
        game = uiBridge;

        coinsController = uiBridge.coinsController;
        betController = uiBridge.betController;
        diamondsController = uiBridge.diamondsController;

        spinButtonController = uiBridge.spinButtonController;
        background = uiBridge.background;

        // PopupsManager sets Instance in its Awake, so that must have run before this state is
        // entered.
        var popupsManager = PopupsManager.Instance;

        ratePopup = popupsManager.ratePopup;
        spinLeftPopup = popupsManager.spinLeftPopup;
        winPopup = popupsManager.winPopup;
        slotsController = GetComponentFromFSM<SlotsController>(slotsControllerGameObject);

        winVisualiser = GetComponentFromFSM<WinVisualiser>(winVisualiserGameObject);
        // Called directly on the result, so winVisualiserGameObject must be set and carry a
        // WinVisualiser.
        winVisualiser.Initialize(diamondsController);

        minigamesManager = BaseGenericSingleton<MinigamesManager>.Instance;
    }

    private void InitializeGameLogic()
    {
        GameLogicWrapper wrapper;

        // An existing wrapper is kept, so re-entering this state does not reset the game logic.
        if (GameContext.GameLogic == null)
        {
            GameLogicList gl = GetGameLogic();
            wrapper = new GameLogicWrapper(gl);
            GameContext.GameLogic = wrapper;
        }
        else
        {
            wrapper = GameContext.GameLogic;
        }

        InitializeControllers(wrapper);
        SetFreeSpins(wrapper.GameMode == GameState.gsFreespin);
    }

    /// <summary>
    /// Gives null when the FSM variable holds no object or the object lacks the component.
    /// </summary>
    private TComponent GetComponentFromFSM<TComponent>(FsmGameObject fsmGameObject) where TComponent : Component
    {
        TComponent component = null;

        if (fsmGameObject.Value != null)
        {
            component = fsmGameObject.Value.GetComponent<TComponent>();
        }

        return component;
    }
}
