using System;
using EngineHost;

/// <summary>
/// The start: builds the first scene and runs one frame after each input command read from
/// standard input, as the engine's host would.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // -launcher and -modded are read by Init itself from the command line.
        string first = "Intro";
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--scene") first = args[i + 1];

        Scenes.Register();
        Host.LoadScene(first);
        // The scene's first frame runs before any input, as the engine starts it.
        Host.Frame();

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Commands.Execute(line);
            if (Host.QuitRequested) break;
            Host.Frame();
        }

        if (!Host.QuitRequested) Host.Quit();
    }
}
