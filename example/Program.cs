// The start: does the host's part. Loads the logo scene (or the scene named as the argument, e.g.
// Sandbox), then reads commands from standard input, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Launch(args.Length > 0 ? args[0] : "Logo");
        var commands = new Commands(Console.Out);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) commands.Run(line);
        if (Engine.QuitRequested) Console.WriteLine("the game quit");
        return 0;
    }

    public static void Launch(string scene)
    {
        Scenes.Register();
        Engine.LoadScene(scene);
    }
}
