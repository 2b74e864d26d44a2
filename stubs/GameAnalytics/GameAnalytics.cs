// Stand-in for the GameAnalytics SDK: GameAnalyticsSDK.GameAnalytics writes each event it is given on the log and sends nothing.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    /// <summary>Analytics events; each call writes "GameAnalytics: ..." on the log.</summary>
    public static class GameAnalytics
    {
        public static void Start()
        {
            Debug.Log("GameAnalytics: Start");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics: NewDesignEvent(" + eventName + ", " + eventValue.ToString(CultureInfo.InvariantCulture) + ")");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics: NewProgressionEvent(" + progressionStatus + ", " + progression01 + ")");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics: NewProgressionEvent(" + progressionStatus + ", " + progression01 + ", " + score + ")");
        }
    }
}
