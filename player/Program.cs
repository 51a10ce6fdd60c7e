using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scenes, starts the Launcher scene and plays the
/// commands read from standard input, one a line, until `quit` or the end of the input.
/// </summary>
public static class Program
{
    private const string Usage =
        "usage: dotnet run --project player [-- [--ua] [--language English|French] [--prefs FILE] [--gdpr] [--seed N]]";

    public static int Main(string[] args)
    {
        bool ua = false;
        PlayerPrefs.File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player", "playerprefs.json");
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--ua":
                    ua = true;
                    continue;
                case "--gdpr":
                    VoodooSauce.GdprApplies = true;
                    continue;
                case "--language" when Enum.TryParse(value, out SystemLanguage language) && Enum.IsDefined(typeof(SystemLanguage), language):
                    EngineHost.Language = language;
                    break;
                case "--prefs" when value != null:
                    PlayerPrefs.File = value;
                    break;
                case "--seed" when int.TryParse(value, out int seed):
                    UnityEngine.Random.InitState(seed);
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
            i++;
        }

        Start(ua);
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Commands.Execute(line)) break;
        }

        // The engine saves PlayerPrefs when the app quits.
        PlayerPrefs.Save();
        return 0;
    }

    public static void Start(bool ua)
    {
        Scenes.Register(ua);
        EngineHost.StartScene("Launcher");
        // The launcher hands over to the game at the end of its first frame; the next one starts it.
        EngineHost.Frame();
        EngineHost.Frame();
    }
}
