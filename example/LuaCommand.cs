using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class LuaCommand
{
    /// <summary>lua SCRIPT [SECONDS]: boots the game with SCRIPT as its entry script and runs frames.</summary>
    public static int Run(List<string> args)
    {
        if (args.Count < 2)
        {
            Console.Error.WriteLine("usage: example [--data DIR] lua SCRIPT [SECONDS]");
            return 2;
        }
        float seconds = args.Count > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 1f;
        GameObject go = new GameObject("EntryPoint");
        go.AddComponent<EntryPoint>().entryScript = System.IO.Path.GetFullPath(args[1]);
        Program.RunFrames(seconds);
        UnityEngine.Object.Destroy(go);
        Engine.Frame(0f);
        return 0;
    }
}
