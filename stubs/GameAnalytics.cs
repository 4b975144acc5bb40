// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): an analytics service that only logs each
// event it receives, with its values, through UnityEngine.Debug.Log. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// The name is logged as given, whereas the SDK validates a design event id and drops a
        /// malformed one with a warning.
        /// </summary>
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " value " + eventValue.ToString(CultureInfo.InvariantCulture));
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            Debug.Log(Describe(progressionStatus, progression01, progression02, progression03, null, fields));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            Debug.Log(Describe(progressionStatus, progression01, progression02, progression03, score, fields));
        }

        /// <summary>e.g. "GameAnalytics progression event: Complete level:3 score 120 {time=30}"; null tiers are left out.</summary>
        private static string Describe(GAProgressionStatus status, string p1, string p2, string p3, int? score, IDictionary<string, object> fields)
        {
            StringBuilder sb = new StringBuilder("GameAnalytics progression event: ");
            sb.Append(status).Append(' ');
            string sep = "";
            foreach (string p in new string[] { p1, p2, p3 })
            {
                if (p == null) continue;
                sb.Append(sep).Append(p);
                sep = ":";
            }
            if (score.HasValue) sb.Append(" score ").Append(score.Value);
            if (fields != null && fields.Count > 0)
            {
                sb.Append(" {");
                sep = "";
                foreach (KeyValuePair<string, object> f in fields)
                {
                    sb.Append(sep).Append(f.Key).Append('=').Append(f.Value);
                    sep = ", ";
                }
                sb.Append('}');
            }
            return sb.ToString();
        }
    }
}
