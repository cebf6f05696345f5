// A running game: the scene (built again when the game reloads it), the commands as clicks, the frame loop until
// the machine waits for the player, and the screen as text.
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
    // Game time a command may run at most, and how long the screen must stand still to count as waiting.
    public const float TimeLimit = 60, Settle = 1;

    public static readonly Dictionary<string, int> Mechanics = new Dictionary<string, int>
    {
        { "mythic", GameMechanic.MythicMaiden }, { "angler", GameMechanic.Angler }, { "starburst", GameMechanic.StarBurst }
    };

    private readonly List<string> errors = new List<string>();
    private int logSeen, callsSeen;

    public SceneBuilder Scene { get; private set; }

    // A fresh start: no game logic yet, the seed fixes the engine's and the rules' randomness.
    public Game(int gameMechanic, int seed)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        GameManager.Random = new System.Random(seed);
        EMail.SmtpHost = "localhost";
        GameContext.GameLogic = null;
        logSeen = Logger.GetText().Length;
        callsSeen = Bridge.Calls.Count;
        Engine.SceneLoader = name => Load(gameMechanic);
        Load(gameMechanic);
        RunUntilWaiting();
    }

    private string State { get { return Scene.Fsm.Fsm.ActiveStateName; } }

    // Runs one command and returns the screen (or a short note when the command does not apply).
    public string Run(string line)
    {
        var w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        var note = w.Length == 0 ? null : Do(w[0], w.Skip(1).ToArray());
        return note ?? Print();
    }

    private string Do(string command, string[] args)
    {
        var s = Scene;
        var popups = s.PopupsManager;
        switch (command)
        {
            case "spin":
                if (!Click(s.SpinButton)) return "the spin button is off";
                break;
            case "stop":
                if (State == "Idle" && Click(s.SpinButton))
                    Frames(0.3f);
                if (State != "Spin") return "the reels are not running";
                Click(s.SpinButton);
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
                if (!Click(popups.outOfCoinsPopup.IsShowing ? s.OutOfCoinsBuyButton : s.BuyButton)) return "the buy button is off";
                break;
            case "pack":
                int pack;
                if (args.Length != 1 || !int.TryParse(args[0], out pack) || pack < 1 || pack > 6) return "pack 1..6";
                if (!IsOpen(s.BuyCoinsPopup)) return "the buy popup is not open (buy)";
                s.PackToggles[pack - 1].value = true;
                s.BuyCoinsPopup.BuyCoins();
                break;
            case "level":
                if (!IsOpen(s.LevelPopup)) return "no level popup";
                s.LevelPopup.ButtonOnClick();
                break;
            case "rate":
                popups.ratePopup.Show();
                break;
            case "yes":
            case "no":
                if (!popups.ratePopup.IsShowing) return "no rate popup";
                if (command == "yes") popups.ratePopup.Yes();
                else popups.ratePopup.No();
                break;
            case "install":
                return "no bonus game"; // TODO: the bonus game's install button, once the minigames land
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

    private static bool Click(UIButton button)
    {
        if (!button.isEnabled || !button.gameObject.activeInHierarchy) return false;
        button.OnClick();
        return true;
    }

    // Frames until the machine waits for the player: idle (or a popup that waits for a click) with the screen still.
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
            if ((State == "Idle" || IsOpen(Scene.LevelPopup)) && Time.time - still >= Settle) return;
        }
        errors.Add(TimeLimit + " s passed in state " + State);
    }

    private void Frames(float seconds)
    {
        var end = Time.time + seconds;
        while (Time.time < end) Step();
    }

    // Unity logs an exception thrown in a frame and goes on.
    private void Step()
    {
        try { Engine.Step(); }
        catch (TargetInvocationException e)
        {
            var text = e.InnerException.GetType().Name + ": " + e.InnerException.Message;
            if (!errors.Contains(text)) errors.Add(text);
        }
    }

    private void Load(int gameMechanic)
    {
        Scene = new SceneBuilder(gameMechanic);
        errors.AddRange(Scene.Errors);
    }

    private string Signature()
    {
        var s = Scene;
        return string.Join("|", State, s.CoinsLabel.text, s.WinLabel.text, s.BetLabel.text, s.LevelLabel.text, s.ProgressLabel.text, OpenPopups());
    }

    private static bool IsOpen(Component popup)
    {
        var p = popup as Popup;
        if (p != null) return p.IsShowing;
        return popup is LevelPopup ? popup.gameObject.activeSelf : popup.transform.GetChild(0).gameObject.activeSelf;
    }

    private string OpenPopups()
    {
        return string.Concat(Scene.Popups.Where(p => IsOpen(p.Value)).Select(p => "\npopup " + p.Key + ": " + string.Join(" / ",
            p.Value.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(l => l.text))));
    }

    public string Print()
    {
        var s = Scene;
        var text = new StringBuilder();
        var progress = s.ProgressLabel.enabled ? s.ProgressLabel.text : s.RunningLineLabel.text;
        text.AppendFormat("coins {0} | win {1} | bet {2} | level {3} | progress {4}", s.CoinsLabel.text, s.WinLabel.text,
            s.BetLabel.text, s.LevelLabel.text, progress);
        var logic = GameContext.GameLogic;
        if (logic != null && logic.FreeSpinsCount > 0) text.Append(" | free spins " + logic.FreeSpinsCount);
        text.AppendFormat("\nspin {0} | double {1} | gift {2} | state {3}", s.SpinButton.isEnabled ? "on" : "off",
            s.DoubleButton.isEnabled ? "on" : "off", s.GiftReadySprite.enabled ? "ready" : "later", State);
        try
        {
            for (var row = 2; row >= 0; row--)
                text.Append("\n  " + string.Join(" ", s.Slots.columns.Select(c => Cell(c.GetVisibleCardByIndex(row)))));
        }
        catch (Exception)
        {
            text.Append("\n  (reels turning)");
        }
        text.Append(OpenPopups());
        var log = Logger.GetText();
        foreach (var line in log.Substring(logSeen).Split('\n', StringSplitOptions.RemoveEmptyEntries)) text.Append("\nlog " + line);
        logSeen = log.Length;
        foreach (var call in Bridge.Calls.Skip(callsSeen)) text.Append("\nslib " + call);
        callsSeen = Bridge.Calls.Count;
        foreach (var error in errors) text.Append("\nerror " + error);
        errors.Clear();
        return text.ToString();
    }

    // A card's key as one letter (W wild, S scatter...); * where an effect stands for the hidden card.
    private string Cell(Card card)
    {
        return card.gameObject.activeSelf ? SceneBuilder.KeyName(Scene.KeyOf(card)).Substring(0, 1) : "*";
    }
}
