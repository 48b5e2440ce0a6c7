// Stand-in for PubNub's C# SDK (PubNubMessaging.Core): its log writer, on the console.
using System;

namespace PubNubMessaging.Core
{
    public static class LoggingMethod
    {
        public static readonly int LevelInfo = 3;

        public static void WriteToLog(string logText, int level)
        {
            Console.WriteLine($"[pubnub] {logText}");
        }
    }
}
