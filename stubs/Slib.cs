// Stand-in for the Java class com.lanrizo.slib.Bridge (rater, cross-promotion sync, analytics) that SlibBridge calls
// through AndroidJavaClass. It records each call; its sync info is the promoted game of slib/sync.json.
using System;
using System.Collections.Generic;
using System.IO;

namespace com.lanrizo.slib
{
    public static class Bridge
    {
        private static bool syncReady;

        public static readonly List<string> Calls = new List<string>();

        // What GetAdditionalSyncInfo answers.
        public static string SyncInfo = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "slib", "sync.json"));

        public static void LaunchRater() { Calls.Add("LaunchRater"); }

        public static void LaunchSync() { Calls.Add("LaunchSync"); }

        public static void SendEvent(string eventName, long optInfo) { Calls.Add(string.Format("SendEvent {0} {1}", eventName, optInfo)); }

        public static void PreloadSync()
        {
            Calls.Add("PreloadSync");
            syncReady = true;
        }

        public static int IsNotificationSync() { return 1; }

        public static int IsGTMReady() { return 1; }

        public static int IsSyncReady() { return syncReady ? 1 : 0; }

        public static string GetAdditionalSyncInfo() { return SyncInfo; }

        public static string GetConfig() { return "{}"; }
    }
}
