// Stand-in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): each call is recorded and logged.
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// appKey is ignored here and only the channel is recorded, whereas the Umeng SDK uses the
        /// app key to start its session.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { SdkStandIn.Record("Umeng.StartWithAppKeyAndChannelId " + channelId); }
        public static void Event(string eventId) { SdkStandIn.Record("Umeng.Event " + eventId); }
        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            SdkStandIn.Record("Umeng.Event " + eventId + " {" + string.Join(", ", attributes.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }

    public static class GA
    {
        public static void StartLevel(string level) { SdkStandIn.Record("GA.StartLevel " + level); }
        public static void FinishLevel(string level) { SdkStandIn.Record("GA.FinishLevel " + level); }
        public static void FailLevel(string level) { SdkStandIn.Record("GA.FailLevel " + level); }
        public static void Use(string item, int amount, double price) { SdkStandIn.Record("GA.Use " + item + " " + amount + " " + price); }
        public static void SetUserLevel(int level) { SdkStandIn.Record("GA.SetUserLevel " + level); }
    }
}
