using System;
using System.Collections.Generic;

static class AudioCommand
{
    public static int Run(List<string> args)
    {
        Console.Error.WriteLine("not written yet");
        return 1;
    }
}
