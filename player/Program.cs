// The start: builds the scene for a game, then reads commands (one a line, each a click) and prints the screen.
using System;
using UnityEngine;

/// <summary>
/// The size is split only when there are exactly three arguments, and the length check comes first,
/// so size is never indexed when empty: "angler 800x600 7" gives the Angler mechanic, width 800,
/// height 600 and seed 7.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int mechanic = 0, seed = 0;
        var size = args.Length == 3 ? args[1].Split('x') : new string[0];
        int width = 0, height = 0;
        if (args.Length != 3 || !Game.Mechanics.TryGetValue(args[0], out mechanic) || size.Length != 2
            || !int.TryParse(size[0], out width) || !int.TryParse(size[1], out height) || !int.TryParse(args[2], out seed))
        {
            Console.Error.WriteLine("usage: player mythic|angler|starburst WIDTHxHEIGHT SEED");
            // Exit code 2 marks bad arguments; 0 is returned after "quit" or the end of input.
            return 2;
        }
        Screen.SetResolution(width, height, false);
        // The SMTP host falls back to localhost when the variable is unset.
        EMail.SmtpHost = Environment.GetEnvironmentVariable("SMTP_HOST") ?? "localhost";
        EMail.SmtpPassword = Environment.GetEnvironmentVariable("SMTP_PASSWORD");
        var game = new Game(mechanic, seed);
        // The first screen is printed before any command, once the constructor has run frames
        // until the machine waits.
        Console.WriteLine("quality " + (QualityOptions)QualitySettings.GetQualityLevel() + "\n" + game.Print());
        string line;
        // A null line means the input ended; each command is echoed first so the transcript pairs
        // it with its screen.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(game.Run(line));
        }
        return 0;
    }
}
