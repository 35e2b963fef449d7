using System;

public static class ECGameUtility
{
    /// <summary>Ends the process the way a crash would, for testing crash reporting.</summary>
    public static void SimuCrash()
    {
        Environment.FailFast("GameUtil.SimuCrash");
    }
}
