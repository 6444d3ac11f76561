// Stand-in for the GameAnalytics SDK (an analytics service): prints each event that it is sent.
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// The real SDK's enums have more members, such as Undefined, than this stub does.
    /// </summary>
    public enum GAErrorSeverity { Warning, Error }
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score = 0)
        {
            Console.WriteLine("[analytics] progression " + status + " " + progression01 + ":" + progression02 + " score " + score);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[analytics] design " + eventName + " " + eventValue);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Console.WriteLine("[analytics] error " + severity + " " + message);
        }
    }
}
