using System;
using System.Collections.Generic;

static class UiCommand
{
    public static int Run(List<string> args)
    {
        Console.Error.WriteLine("not written yet");
        return 1;
    }
}
