// Stand-in for the game engine's asset bundles (UnityEngine): a bundle is one plain file holding one
// asset; a `.prefab` lists the component type names of a GameObject one a line, any other file is a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class AssetBundle : Object
    {
        byte[] m_Bytes;
        readonly List<Object> m_Loaded = new List<Object>();

        /// <summary>Null when the file cannot be read.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try { return LoadFromMemory(File.ReadAllBytes(path)); }
            catch (IOException) { return null; }
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return binary == null ? null : new AssetBundle { m_Bytes = binary };
        }

        /// <summary>
        /// Makes the bundle's asset anew, named after the file part of name, whose extension says
        /// what it is; null once the bundle is unloaded.
        /// </summary>
        public Object LoadAsset(string name)
        {
            if (m_Bytes == null) return null;
            string assetName = Path.GetFileNameWithoutExtension(name);
            Object asset;
            if (Path.GetExtension(name) == ".prefab")
            {
                GameObject go = new GameObject(assetName);
                foreach (string line in Encoding.UTF8.GetString(m_Bytes).Split('\n'))
                {
                    string typeName = line.Trim();
                    if (typeName.Length == 0) continue;
                    Type type = FindType(typeName);
                    if (type == null) Debug.LogWarning("AssetBundle: no component type " + typeName + " for " + name);
                    else go.AddComponent(type);
                }
                asset = go;
            }
            else
            {
                asset = new TextAsset(m_Bytes) { name = assetName };
            }
            m_Loaded.Add(asset);
            return asset;
        }

        static Type FindType(string typeName)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(typeName);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        /// <summary>Frees the bundle's bytes; with unloadAllLoadedObjects, destroys the assets it made too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Bytes = null;
            if (unloadAllLoadedObjects) foreach (Object o in m_Loaded) Destroy(o);
            m_Loaded.Clear();
        }
    }
}
