using System;
using System.Collections.Generic;

static class LuaCommand
{
    public static int Run(List<string> args)
    {
        Console.Error.WriteLine("not written yet");
        return 1;
    }
}
