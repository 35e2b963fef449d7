using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace AssetUtility
{
    /// <summary>Reads files on its own thread, one at a time in the order asked.</summary>
    public static class FileLoader
    {
        static readonly Queue<KeyValuePair<string, Action<byte[]>>> s_Jobs = new Queue<KeyValuePair<string, Action<byte[]>>>();
        static Thread s_Thread;
        static ThreadPriority s_Priority = ThreadPriority.Normal;

        public static void SetThreadPriority(ThreadPriority priority)
        {
            lock (s_Jobs)
            {
                s_Priority = priority;
                if (s_Thread != null) s_Thread.Priority = priority;
            }
        }

        /// <summary>The file's bytes, or null when it cannot be read.</summary>
        internal static byte[] ReadFile(string path)
        {
            try { return File.ReadAllBytes(path); }
            catch (IOException) { return null; }
        }

        /// <summary>Queues the read; done gets the bytes (or null) on the reading thread.</summary>
        internal static void Read(string path, Action<byte[]> done)
        {
            lock (s_Jobs)
            {
                s_Jobs.Enqueue(new KeyValuePair<string, Action<byte[]>>(path, done));
                if (s_Thread == null)
                {
                    s_Thread = new Thread(Run) { IsBackground = true, Name = "FileLoader", Priority = s_Priority };
                    s_Thread.Start();
                }
                Monitor.Pulse(s_Jobs);
            }
        }

        static void Run()
        {
            while (true)
            {
                KeyValuePair<string, Action<byte[]>> job;
                lock (s_Jobs)
                {
                    while (s_Jobs.Count == 0) Monitor.Wait(s_Jobs);
                    job = s_Jobs.Dequeue();
                }
                job.Value(ReadFile(job.Key));
            }
        }
    }
}
