using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetUtility
{
    /// <summary>
    /// Loads game resources from bundles: a resource's name is the path of its bundle file under
    /// Application.dataPath/Bundles. Bundles loaded without clean-up stay cached by name.
    /// </summary>
    public class ResourceManager
    {
        public static readonly ResourceManager Instance = new ResourceManager();
        const string BundleFolder = "Bundles";
        readonly Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

        internal static string BundlePath(string name)
        {
            return Path.Combine(Application.dataPath, BundleFolder, name);
        }

        internal static AssetBundle Cached(string name)
        {
            AssetBundle bundle;
            return Instance.m_Bundles.TryGetValue(name, out bundle) ? bundle : null;
        }

        /// <summary>
        /// Takes the asset out of the bundle, then caches the bundle or, with cleanUp, unloads it;
        /// a bundle that is already cached stays so.
        /// </summary>
        internal static UnityEngine.Object TakeAsset(string name, AssetBundle bundle, bool cleanUp)
        {
            if (bundle == null) return null;
            UnityEngine.Object asset = bundle.LoadAsset(name);
            if (Cached(name) == bundle) return asset;
            if (cleanUp) bundle.Unload(false);
            else Instance.m_Bundles[name] = bundle;
            return asset;
        }

        static UnityEngine.Object Load(string name, bool cleanUp)
        {
            AssetBundle bundle = Cached(name) ?? AssetBundle.LoadFromFile(BundlePath(name));
            return TakeAsset(name, bundle, cleanUp);
        }

        /// <summary>The asset named, or null when there is no such resource.</summary>
        public static UnityEngine.Object LoadResource(string name) { return Load(name, false); }
        public static UnityEngine.Object LoadResourceAndCleanUp(string name) { return Load(name, true); }

        /// <summary>cb gets the asset, or null; during the call when the bundle is cached.</summary>
        public static void AsyncLoadResource(string name, bool syncIO, bool createImmediate, Action<UnityEngine.Object> cb)
        {
            ResourceLoader.Load(name, false, syncIO, createImmediate, cb);
        }

        public static void AsyncLoadResourceAndCleanUp(string name, bool syncIO, bool createImmediate, Action<UnityEngine.Object> cb)
        {
            ResourceLoader.Load(name, true, syncIO, createImmediate, cb);
        }

        /// <summary>
        /// Drops the bundle and those loaded with it from the cache. A plain bundle has no
        /// dependencies, so no other bundle is ever loaded with it.
        /// </summary>
        public void UnloadCachedBundleRecursively(string name)
        {
            AssetBundle bundle = Cached(name);
            if (bundle == null) return;
            bundle.Unload(false);
            m_Bundles.Remove(name);
        }

        public static void PrintAllResources()
        {
            Debug.Log("ResourceManager: " + Instance.m_Bundles.Count + " cached bundle(s)");
            foreach (string name in Instance.m_Bundles.Keys) Debug.Log("ResourceManager: cached " + name);
        }

        public static void UnloadAllResources()
        {
            foreach (AssetBundle bundle in Instance.m_Bundles.Values) bundle.Unload(false);
            Instance.m_Bundles.Clear();
        }
    }
}
