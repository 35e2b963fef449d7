// Stand-in for the game engine's device services (UnityEngine): player preferences kept for the
// run, and the full-screen movie player, which logs the movie it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static string GetString(string key, string defaultValue = "")
        {
            return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void Save() { }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log(string.Format("Handheld.PlayFullScreenMovie {0} ({1})", path, controlMode));
            return true;
        }
    }
}
