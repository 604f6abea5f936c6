/*
 * Static helpers that drive the example through Program.Command and capture its console output.
 * The console, the singletons and the prefs file are shared, so test parallelization is turned
 * off, and each test starts with Boot or Game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example as a player would: typed commands, with what it prints captured.
static class Play
{
    public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "magnet-tests-prefs.txt");
    public static readonly string Audio = Path.Combine(AppContext.BaseDirectory, "Audio");

    public static string Boot(string audioFolder = null, int? highScore = null)
    {
        // Deleting the file first means no value from an earlier test's file remains when the high
        // score is written.
        File.Delete(Prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        if (highScore != null) PlayerPrefs.SetInt("PP_highScore", highScore.Value);
        return Capture(() => Scenes.Boot(audioFolder ?? Audio));
    }

    // A game scene at the given difficulty, after its first frame.
    public static void Game(string difficulty, string audioFolder = null, int? highScore = null)
    {
        Boot(audioFolder, highScore);
        // The "wait 0.02" runs the game scene's first frame.
        Do("Play", difficulty, "wait 0.02");
    }

    /// <summary>
    /// Runs the commands in order and returns everything they printed.
    /// </summary>
    public static string Do(params string[] commands) => Capture(() => Array.ForEach(commands, Program.Command));

    public static string Capture(Action action)
    {
        TextWriter before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The finally block restores the console even when a command throws.
        try { action(); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }

    // The line that "look" prints for an object.
    public static string Line(string look, string name) =>
        look.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " ("));

    public static (float x, float y) At(string look, string name)
    {
        // Takes the first "(x, y)" pair on the object's line, parsed with the current culture.
        Match m = Regex.Match(Line(look, name), @"\((-?[\d.]+), (-?[\d.]+)\)");
        return (float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
