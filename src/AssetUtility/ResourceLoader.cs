using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace AssetUtility
{
    /// <summary>
    /// Asynchronous loads: the bytes come from the calling thread or FileLoader's, and the assets
    /// are made on the main thread in Update, which EntryPoint runs each frame.
    /// </summary>
    public static class ResourceLoader
    {
        /// <summary>Seconds of asset making a frame; one load a frame goes whatever it takes.</summary>
        public static float LoadTimeLimit = 0.01f;
        /// <summary>Bundles under this many bytes are made as soon as they are read, while enabled.</summary>
        public static int CreateImmidiateThreshold = 16 * 1024;
        public static bool EnableCreateImmidiateThreshold = false;

        class Request
        {
            public string name;
            public bool cleanUp, createImmediate;
            public Action<UnityEngine.Object> cb;
            public byte[] bytes;
            public volatile bool read;
        }

        static readonly List<Request> s_Requests = new List<Request>();

        internal static void Load(string name, bool cleanUp, bool syncIO, bool createImmediate, Action<UnityEngine.Object> cb)
        {
            AssetBundle cached = ResourceManager.Cached(name);
            if (cached != null)
            {
                cb(ResourceManager.TakeAsset(name, cached, cleanUp));
                return;
            }
            Request r = new Request { name = name, cleanUp = cleanUp, createImmediate = createImmediate, cb = cb };
            string path = ResourceManager.BundlePath(name);
            if (syncIO)
            {
                r.bytes = FileLoader.ReadFile(path);
                r.read = true;
                if (Immediate(r))
                {
                    Make(r);
                    return;
                }
            }
            else
            {
                FileLoader.Read(path, bytes => { r.bytes = bytes; r.read = true; });
            }
            s_Requests.Add(r);
        }

        static bool Immediate(Request r)
        {
            return r.createImmediate || (EnableCreateImmidiateThreshold && r.bytes != null && r.bytes.Length < CreateImmidiateThreshold);
        }

        static void Make(Request r)
        {
            AssetBundle bundle = ResourceManager.Cached(r.name) ?? AssetBundle.LoadFromMemory(r.bytes);
            r.cb(ResourceManager.TakeAsset(r.name, bundle, r.cleanUp));
        }

        /// <summary>
        /// The per-frame work: makes the loads whose bytes are in, in the order asked, until
        /// LoadTimeLimit has passed; immediate ones are made whatever the time.
        /// </summary>
        public static void Update()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int made = 0;
            for (int i = 0; i < s_Requests.Count;)
            {
                Request r = s_Requests[i];
                if (!r.read || (made > 0 && watch.Elapsed.TotalSeconds >= LoadTimeLimit && !Immediate(r)))
                {
                    i++;
                    continue;
                }
                s_Requests.RemoveAt(i);
                made++;
                Make(r);
            }
        }
    }
}
