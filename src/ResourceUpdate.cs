using UnityEngine;

/// <summary>
/// The server the client updates from: the region, the exp (test) server URL and the no-update
/// mode, kept in PlayerPrefs.
/// </summary>
public static class ResourceUpdate
{
    const string RegionKey = "ResourceUpdate.Region";
    const string ExpServerUrlKey = "ResourceUpdate.ExpServerUrl";
    const string NoUpdateModeKey = "ResourceUpdate.NoUpdateMode";

    public static void SaveCurrentServerInfo(string region, string exp_server_url, bool bNoUpdateMode)
    {
        PlayerPrefs.SetString(RegionKey, region);
        PlayerPrefs.SetString(ExpServerUrlKey, exp_server_url);
        PlayerPrefs.SetInt(NoUpdateModeKey, bNoUpdateMode ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>The current server is the exp server when a non-empty exp URL was saved.</summary>
    public static bool IsCurrentServerExp()
    {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString(ExpServerUrlKey));
    }
}
