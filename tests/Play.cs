using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Launches the start's scenes as a player would and feeds it commands.</summary>
public static class Play
{
    /// <summary>A new launch of the scene, with a fixed seed and its own prefs file unless one is given.</summary>
    public static void Launch(string scene = "Main", int seed = 1, string prefs = null)
    {
        Random.InitState(seed);
        PlayerPrefs.FilePath = prefs ?? Path.GetTempFileName();
        Time.timeScale = 1;
        // A new process starts in the first language.
        CPLocalization.Locale.ChangeLanguage(0);
        Program.Launch(scene);
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public static string Do(string commands)
    {
        var output = new StringWriter();
        var run = new Commands(output);
        foreach (string line in commands.Split('\n'))
        {
            if (Engine.QuitRequested) break;
            run.Run(line);
        }
        return output.ToString();
    }

    /// <summary>From the menu, a new game with these settings, started and run for a few seconds.</summary>
    public static void NewGame(string settings = "", float seconds = 1)
    {
        Launch();
        Do("wait 1\nPages NewGame\nwait 0.5\n" + settings + "\nStartButton onClick\nwait " + seconds);
    }
}

public static class Private
{
    /// <summary>Calls a script's own method that the engine or another script would call.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .Invoke(target, args);
    }
}
