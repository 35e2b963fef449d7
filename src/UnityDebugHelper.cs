using UnityEngine;

public static class UnityDebugHelper
{
    /// <summary>Whether this is a development build: the engine's own flag.</summary>
    public static bool DebugBuildFlag { get { return Debug.isDebugBuild; } }
}
