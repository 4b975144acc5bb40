/*
 * Routes progression events to the analytics wrapper through six public overloads. They differ
 * only in how many progression levels (one to three) they take and whether they attach an integer
 * score. Each overload passes null for the levels it lacks and funnels into one private method,
 * which picks the scored or unscored wrapper call. No state is kept, and each call is forwarded at
 * once.
 */
using GameAnalyticsSDK.Wrapper;
using System.Collections.Generic;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        #region New Progression events, for Unity 5+

        /// <summary>
        /// Levels two and three go out as null, so only the first level reaches the wrapper with a
        /// value.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        /// <summary>
        /// Passing the int into the nullable parameter marks the event as scored, so even a score
        /// of 0 takes the scored wrapper call.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        #endregion New Progression events, for Unity 5+

        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            // HasValue decides the branch, not the score's size. A score of 0 still goes to
            // AddProgressionEventWithScore, while the score-less overloads pass null and reach
            // AddProgressionEvent.
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
            }
        }
    }
}
