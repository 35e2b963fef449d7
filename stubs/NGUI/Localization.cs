// Stand-in for NGUI's localization and helpers: the languages of Localization.txt, the chosen language, and object look-ups.
using System.IO;
using System.Linq;
using UnityEngine;

public static class Localization
{
    static string[] mLanguages;
    static string mLanguage;

    /// <summary>
    /// The language names in the header row of Localization.txt in the data folder (the first
    /// column is the key column); null when the file is missing.
    /// </summary>
    public static string[] knownLanguages
    {
        get
        {
            if (mLanguages == null)
            {
                string path = Path.Combine(Application.dataPath, "Localization.txt");
                if (!File.Exists(path)) return null;
                string header = File.ReadLines(path).FirstOrDefault() ?? "";
                mLanguages = header.Split(',').Skip(1).Select(s => s.Trim()).ToArray();
            }
            return mLanguages;
        }
    }

    /// <summary>The chosen language; the first known one until another is chosen.</summary>
    public static string language
    {
        get
        {
            if (mLanguage == null && knownLanguages != null && knownLanguages.Length > 0) return knownLanguages[0];
            return mLanguage;
        }
        set { mLanguage = value; }
    }
}

public static class NGUITools
{
    /// <summary>The first T on the object or, failing that, on the nearest of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>The first camera whose culling mask draws the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras)
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }
}
