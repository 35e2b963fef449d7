// Stand-in for the game engine's player loop (UnityEngine): Engine.Frame is the one call a host
// makes to advance a frame; the rest is the engine API the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Advances one frame of deltaTime seconds: Start, then Update on active and enabled
        /// behaviours, then coroutines, then the objects destroyed during the frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (GameObject go in s_Objects.ToList())
            {
                foreach (Behaviour b in go.m_Components.OfType<Behaviour>().ToList())
                {
                    if (b.m_Destroyed || !b.enabled || !go.activeInHierarchy) continue;
                    if (!b.m_Started) { b.m_Started = true; Send(b, "Start"); }
                    if (b.enabled && go.activeInHierarchy && !b.m_Destroyed) Send(b, "Update");
                }
            }
            foreach (Coroutine co in s_Coroutines.ToList()) Resume(co);
            s_Coroutines.RemoveAll(c => c.m_Done);
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (o is GameObject g) DestroyGameObject(g);
                else if (o is Component c && !c.m_Destroyed) DestroyComponent(c);
                else o.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Transform child in go.transform) DestroyGameObject(child.gameObject);
            foreach (Component c in go.m_Components.ToList()) DestroyComponent(c);
            go.m_Destroyed = true;
            go.transform.SetParent(null);
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            foreach (Coroutine co in s_Coroutines.Where(x => x.m_Owner == (object)c)) co.m_Done = true;
            c.m_Destroyed = true;
            c.gameObject.m_Components.Remove(c);
        }

        /// <summary>Awake, then OnEnable when enabled: what a component gets on becoming live.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.m_Awoken) return;
            b.m_Awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed) Send(b, "OnEnable");
        }

        /// <summary>An object became active or inactive in the hierarchy, with its children.</summary>
        internal static void Activation(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToList())
            {
                if (!(c is Behaviour b) || b.m_Destroyed) continue;
                if (active && !b.m_Awoken) Wake(b);
                else if (b.m_Awoken && b.enabled) Send(b, active ? "OnEnable" : "OnDisable");
            }
            if (!active)
                foreach (Coroutine co in s_Coroutines.Where(x => x.m_Owner.gameObject == (object)go)) co.m_Done = true;
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activation(child.gameObject, active);
        }

        internal static void Send(Component c, string message)
        {
            Type t = c.GetType();
            if (!s_Messages.TryGetValue((t, message), out MethodInfo m))
            {
                for (Type k = t; k != null && m == null; k = k.BaseType)
                    m = k.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Messages[(t, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Resume(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; return; }
                if (Time.time < co.m_WaitUntil || (co.m_WaitFor != null && !co.m_WaitFor.m_Done)) return;
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (!more)
                {
                    co.m_Stack.Pop();
                    co.m_Done = co.m_Stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                else if (y is Coroutine other) co.m_WaitFor = other;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object s_Lock = new object();
#if DEBUG
        public static bool isDebugBuild { get { return true; } }
#else
        public static bool isDebugBuild { get { return false; } }
#endif
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                Console.WriteLine("[{0}] {1}", type, text);
                Application.Raise(text, type);
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(text, "", type);
        }

        /// <summary>The data folder that ships beside the assemblies; a host may point it elsewhere.</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static bool isPlaying { get { return true; } }
    }
}
