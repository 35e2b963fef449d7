// The host's part: makes the engine objects a scene would, runs frames, and prints the log.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
    const string Usage = "usage: example [--data DIR] lua SCRIPT [SECONDS] | audio IN.wav OUT.wav | automove DATA sx sz ex ez | ui";

    static int Main(string[] argv)
    {
        List<string> args = new List<string>(argv);
        int d = args.IndexOf("--data");
        if (d >= 0 && d + 1 < args.Count)
        {
            Application.dataPath = System.IO.Path.GetFullPath(args[d + 1]);
            args.RemoveRange(d, 2);
        }
        switch (args.Count > 0 ? args[0] : "")
        {
            case "lua": return LuaCommand.Run(args);
            case "audio": return AudioCommand.Run(args);
            case "automove": return AutoMoveCommand.Run(args);
            case "ui": return UiCommand.Run(args);
        }
        Console.Error.WriteLine(Usage);
        return 2;
    }

    /// <summary>Runs frames at a fixed step until the given game time has passed.</summary>
    public static void RunFrames(float seconds, float step = 1f / 30f)
    {
        for (float t = 0; t < seconds; t += step) Engine.Frame(step);
    }
}
