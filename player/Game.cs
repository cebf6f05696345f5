// A running game: the scene (built again when the game reloads it), commands as clicks, frames until the machine
// waits for the player, and the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GameLogic;
using UnityEngine;
using Bridge = com.lanrizo.slib.Bridge;

public class Game
{
    // Game time a command may run at most; how long the screen must stand still to count as waiting.
    public const float TimeLimit = 60, Settle = 1;

    public static readonly Dictionary<string, int> Mechanics = new Dictionary<string, int>
    {
        { "mythic", GameMechanic.MythicMaiden }, { "angler", GameMechanic.Angler }, { "starburst", GameMechanic.StarBurst }
    };

    private readonly List<string> errors = new List<string>();
    // The popups open at the last frame; those that opened while the command ran, with their texts (key null once closed).
    private readonly HashSet<Component> open = new HashSet<Component>();
    private readonly List<KeyValuePair<Component, string>> opened = new List<KeyValuePair<Component, string>>();
    private int logSeen, callsSeen;

    public SceneBuilder Scene { get; private set; }

    // A fresh start (no game logic yet); the seed fixes the engine's and the rules' randomness.
    public Game(int gameMechanic, int seed)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        GameManager.Random = new System.Random(seed);
        GameContext.GameLogic = null;
        logSeen = Logger.GetText().Length;
        callsSeen = Bridge.Calls.Count;
        Engine.SceneLoader = name => Load(gameMechanic);
        Load(gameMechanic);
        RunUntilWaiting();
    }

    private string State { get { return Scene.Fsm.Fsm.ActiveStateName; } }

    // Runs one command line; returns the screen, or a short note when the command does not apply.
    public string Run(string line)
    {
        var w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        return (w.Length == 0 ? null : Do(w[0], w.Skip(1).ToArray())) ?? Print();
    }

    private string Do(string command, string[] args)
    {
        var s = Scene;
        var rate = s.PopupsManager.ratePopup;
        int n;
        switch (command)
        {
            case "spin":
                if (!Click(s.SpinButton)) return "the spin button is off";
                break;
            case "stop": // from Idle: spin, and press again while the reels run
                if (State == "Idle" && Click(s.SpinButton)) Frames(0.3f);
                if (State != "Spin" || !Click(s.SpinButton)) return "the reels are not running";
                break;
            case "bet+":
            case "bet-":
                s.UI.betController.gameObject.SendMessage(command == "bet+" ? "NextBet_Click" : "PrevBet_Click");
                break;
            case "double":
                if (!Click(s.DoubleButton)) return "the double button is off";
                break;
            case "gift":
                s.Gift.OnGiftCoinsButtonClick();
                break;
            case "buy":
                if (!Click(s.PopupsManager.outOfCoinsPopup.IsShowing ? s.OutOfCoinsBuyButton : s.BuyButton)) return "the buy button is off";
                break;
            case "pack":
                if (args.Length != 1 || !int.TryParse(args[0], out n) || n < 1 || n > 6) return "pack 1..6";
                if (!IsOpen(s.BuyCoinsPopup)) return "the buy popup is not open (buy)";
                s.PackToggles[n - 1].value = true;
                s.BuyCoinsPopup.BuyCoins();
                break;
            case "level":
                if (!IsOpen(s.LevelPopup)) return "no level popup";
                s.LevelPopup.ButtonOnClick();
                break;
            case "rate":
                rate.Show();
                break;
            case "yes":
            case "no":
                if (!rate.IsShowing) return "no rate popup";
                if (command == "yes") rate.Yes();
                else rate.No();
                break;
            case "install":
                if (!IsOpen(s.BonusGameView) || !Click(s.InstallButton)) return "no bonus game";
                break;
            case "wait":
                float seconds;
                if (args.Length != 1 || !float.TryParse(args[0], out seconds)) return "wait SECONDS";
                Frames(seconds);
                return null;
            case "mail":
                if (args.Length != 2) return "mail ADDRESS TEXT";
                s.MailAddress.value = args[0];
                s.MailText.value = args[1];
                s.Mail.Send();
                break;
            default:
                return "commands: spin, stop, bet+, bet-, double, gift, buy, pack N, level, rate, yes, no, install, wait SECONDS, mail ADDRESS TEXT, quit";
        }
        RunUntilWaiting();
        return null;
    }

    // A button moved off the screen (the slot UI while the bonus game shows) can't be clicked.
    private static bool Click(UIButton button)
    {
        if (!button.isEnabled || !button.gameObject.activeInHierarchy || Math.Abs(button.transform.position.x) > Screen.width) return false;
        button.OnClick();
        return true;
    }

    // Frames until the machine waits for the player: idle, or the level popup or the bonus game open, the screen still.
    private void RunUntilWaiting()
    {
        float start = Time.time, still = start;
        var last = Signature();
        while (Time.time - start < TimeLimit)
        {
            Step();
            var now = Signature();
            if (now != last) still = Time.time;
            last = now;
            if ((State == "Idle" || IsOpen(Scene.LevelPopup) || IsOpen(Scene.BonusGameView)) && Time.time - still >= Settle) return;
        }
        errors.Add(TimeLimit + " s passed in state " + State);
    }

    private void Frames(float seconds)
    {
        for (var end = Time.time + seconds; Time.time < end;) Step();
    }

    // An exception thrown in a frame is logged, and the game goes on (as in Unity).
    private void Step()
    {
        try { Engine.Step(); }
        catch (TargetInvocationException e)
        {
            var text = e.InnerException.GetType().Name + ": " + e.InnerException.Message;
            if (!errors.Contains(text)) errors.Add(text);
        }
        NotePopups();
    }

    // A popup that hides and shows again within a frame (the win popups one after another) is told by its Hided event.
    private void NotePopups()
    {
        foreach (var c in open.Where(c => !Scene.Popups.ContainsValue(c) || !IsOpen(c)).ToList()) Closed(c);
        foreach (var p in Scene.Popups.Where(p => IsOpen(p.Value) && open.Add(p.Value)))
            opened.Add(new KeyValuePair<Component, string>(p.Value, Describe(p, l => l.text)));
    }

    private void Closed(Component popup)
    {
        open.Remove(popup);
        for (var i = 0; i < opened.Count; i++)
            if (opened[i].Key == popup) opened[i] = new KeyValuePair<Component, string>(null, opened[i].Value);
    }

    private void Load(int gameMechanic)
    {
        Scene = new SceneBuilder(gameMechanic);
        foreach (var popup in Scene.Popups.Values.OfType<Popup>()) popup.Hided += () => Closed(popup);
        errors.AddRange(Scene.Errors);
    }

    private string Signature()
    {
        var s = Scene;
        return string.Join("|", State, s.CoinsLabel.text, s.WinLabel.text, s.BetLabel.text, s.LevelLabel.text, s.ProgressLabel.text,
            OpenPopups(l => l.name));
    }

    private static bool IsOpen(Component popup)
    {
        var p = popup as Popup;
        if (p != null) return p.IsShowing;
        return (popup is BuyCoinsPopup ? popup.transform.GetChild(0) : popup.transform).gameObject.activeSelf;
    }

    // The open popups with their labels (the text, or for the signature the name: a countdown is not a change).
    private string OpenPopups(Func<UILabel, string> label)
    {
        return string.Concat(Scene.Popups.Where(p => IsOpen(p.Value)).Select(p => "\n" + Describe(p, label)));
    }

    private static string Describe(KeyValuePair<string, Component> popup, Func<UILabel, string> label)
    {
        return "popup " + popup.Key + string.Concat(
            popup.Value.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(label).Where(t => t != "").Select(t => " | " + t));
    }

    // The screen: figures, buttons, the cards (top row first), the popups that opened and closed since the last one, the
    // open popups, then what was logged since the last one.
    public string Print()
    {
        var s = Scene;
        var logic = GameContext.GameLogic;
        var text = new StringBuilder(string.Format("coins {0} | win {1} | bet {2} | level {3} | progress {4}{5}\nspin {6} | double {7} | gift {8} | state {9}",
            s.CoinsLabel.text, s.WinLabel.text, s.BetLabel.text, s.LevelLabel.text,
            s.ProgressLabel.enabled ? s.ProgressLabel.text : s.RunningLineLabel.text,
            logic != null && logic.FreeSpinsCount > 0 ? " | free spins " + logic.FreeSpinsCount : "",
            s.SpinButton.isEnabled ? "on" : "off", s.DoubleButton.isEnabled ? "on" : "off", s.GiftReadySprite.enabled ? "ready" : "later", State));
        try
        {
            for (var row = 2; row >= 0; row--)
                text.Append("\n  " + string.Join(" ", s.Slots.columns.Select(c => Cell(c.GetVisibleCardByIndex(row)))));
        }
        catch (Exception)
        {
            text.Append("\n  (reels turning)");
        }
        foreach (var shown in opened.Where(o => o.Key == null)) text.Append("\nshown " + shown.Value);
        opened.Clear();
        text.Append(OpenPopups(l => l.text));
        var log = Logger.GetText();
        foreach (var line in log.Substring(logSeen).Split('\n', StringSplitOptions.RemoveEmptyEntries)) text.Append("\nlog " + line);
        logSeen = log.Length;
        foreach (var call in Bridge.Calls.Skip(callsSeen)) text.Append("\nslib " + call);
        callsSeen = Bridge.Calls.Count;
        foreach (var error in errors) text.Append("\nerror " + error);
        errors.Clear();
        return text.ToString();
    }

    // A card as the first letter of its key's name (W wild, S scatter...); * where an effect stands in for it.
    private string Cell(Card card)
    {
        return card.gameObject.activeSelf ? SceneBuilder.KeyName(Scene.KeyOf(card)).Substring(0, 1) : "*";
    }
}
