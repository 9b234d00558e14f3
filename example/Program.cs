/*
 * Runs a headless session: it registers the scenes, loads one, then steps the engine one second at
 * a time. After each step it prints a line with the dialogs under Canvas and, once a battle
 * controller exists, its score, player HP, enemy count, play state and crystal HP.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Loads the scene named on the command line and prints once a second what it shows.
/// Usage: [sceneName (MenuSence)] [seconds (10)]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MenuSence";
        // int.Parse throws on a second argument that is not a number; zero or a negative count
        // prints nothing.
        int seconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 10;
        Scenes.RegisterAll();
        EngineHost.LoadScene(scene);
        for (int s = 1; s <= seconds; s++)
        {
            EngineHost.Run(1);
            Console.WriteLine(Describe(s));
        }
    }

    static string Describe(int second)
    {
        List<string> dialogs = new List<string>();
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            foreach (UIDialog dialog in canvas.GetComponentsInChildren<UIDialog>())
                dialogs.Add(dialog.GetType().Name);
        }
        string line = string.Format("[{0,3}s] dialogs: {1}", second, dialogs.Count > 0 ? string.Join(", ", dialogs) : "-");
        CtrlGameController game = CtrlGameController.gGameController;
        if (game != null)
        {
            // A crystal lost in battle is inactive, so this lookup misses it and the line shows
            // gone.
            Crystal crystal = UnityEngine.Object.FindObjectOfType<Crystal>();
            line += string.Format(" | score {0}, HP {1}, enemies {2}, {3}, crystal {4}", game.GetScores(), game.GetPlayerHP(),
                game.GetmEnemyExistNum(), game.GetIsPlaying() ? "playing" : "not playing", crystal != null ? crystal.GetHP().ToString() : "gone");
        }
        return line;
    }
}
