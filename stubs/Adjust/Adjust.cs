// Stand-in for the ad-attribution SDK (com.adjust.sdk): keeps and logs what it is told, sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public enum AdjustEnvironment { Sandbox, Production }

    public class AdjustConfig { }

    public class AdjustAttribution { }

    public class AdjustEvent
    {
        public string Token { get; private set; }
        public double Revenue { get; private set; }
        public string Currency { get; private set; }
        public string TransactionId { get; private set; }
        public string Receipt { get; private set; }

        public AdjustEvent(string eventToken) { Token = eventToken; }

        public void setRevenue(double amount, string currency) { Revenue = amount; Currency = currency; }
        public void setTransactionId(string transactionId) { TransactionId = transactionId; }
        public void setReceipt(string receipt, string transactionId) { Receipt = receipt; TransactionId = transactionId; }
    }

    public class Adjust
    {
        public bool startManually;
        public bool eventBuffering;
        public bool sendInBackground;
        public bool launchDeferredDeeplink;
        public string appToken;
        public AdjustLogLevel logLevel;
        public AdjustEnvironment environment;

        static readonly string s_deviceAdId = Guid.NewGuid().ToString();
        static bool s_enabled = true;
        static string s_adid;
        static AdjustAttribution s_attribution;

        public static AdjustConfig Config { get; private set; }
        public static bool OfflineMode { get; private set; }
        public static string DeviceToken { get; private set; }
        public static string Referrer { get; private set; }
        public static string OpenedUrl { get; private set; }
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        static void Log(string what) { UnityEngine.Debug.Log("Adjust: " + what); }

        /// <summary>
        /// Where the SDK starts tracking, this only stores config and, for a non-null config, makes
        /// a random adid and attribution; until then both getters give null.
        /// </summary>
        public static void start(AdjustConfig config)
        {
            Config = config;
            if (config != null)
            {
                s_adid = Guid.NewGuid().ToString();
                s_attribution = new AdjustAttribution();
            }
            Log("start " + (config != null));
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null) return;
            // Events are only kept and logged; the SDK would send them.
            TrackedEvents.Add(adjustEvent);
            Log(string.Format("trackEvent {0} revenue {1} {2} transaction {3} receipt {4}", adjustEvent.Token,
                adjustEvent.Revenue, adjustEvent.Currency, adjustEvent.TransactionId, adjustEvent.Receipt));
        }

        public static void setEnabled(bool enabled) { s_enabled = enabled; Log("enabled " + enabled); }
        public static bool isEnabled() { return s_enabled; }
        public static void setOfflineMode(bool enabled) { OfflineMode = enabled; Log("offline " + enabled); }
        public static void setDeviceToken(string deviceToken) { DeviceToken = deviceToken; Log("device token " + deviceToken); }
        public static void appWillOpenUrl(string url) { OpenedUrl = url; Log("open url " + url); }
        public static void setReferrer(string referrer) { Referrer = referrer; Log("referrer " + referrer); }
        public static void sendFirstPackages() { Log("send first packages"); }
        public static void resetSessionPartnerParameters() { Log("reset session partner parameters"); }
        public static void resetSessionCallbackParameters() { Log("reset session callback parameters"); }
        public static string getAdid() { return s_adid; }
        public static AdjustAttribution getAttribution() { return s_attribution; }
        public static string getWinAdid() { return null; }
        public static string getIdfa() { return null; }
        public static string getAmazonAdId() { return null; }
        /// <summary>
        /// Calls back at once with a per-process random GUID, where the SDK reads the Google
        /// advertising ID.
        /// </summary>
        public static void getGoogleAdId(Action<string> onDeviceIdsRead) { onDeviceIdsRead(s_deviceAdId); }
    }
}
