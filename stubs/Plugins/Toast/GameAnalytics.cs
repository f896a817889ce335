// Stand-in for Toast Analytics (outside code): Toast.Analytics.GameAnalytics and GameAnalyticsUnityPluginController.
// Each event is written to the log.
using UnityEngine;

namespace Toast.Analytics
{
    public class GameAnalytics
    {
        public static void initializeSdk(string appKey, string companyId, string appVersion, bool useLoggingUserId)
        {
            Debug.Log("[analytics] initializeSdk " + appKey + " " + companyId + " " + appVersion + " " + useLoggingUserId);
        }

        public static void traceActivation()
        {
            Debug.Log("[analytics] traceActivation");
        }

        public static void traceDeactivation()
        {
            Debug.Log("[analytics] traceDeactivation");
        }

        public static void tracePurchase(string itemCode, float payment, float unitCost, string currency, int level)
        {
            Debug.Log("[analytics] tracePurchase " + itemCode + " " + payment + " " + unitCost + " " + currency + " " + level);
        }
    }

    /// <summary>The object the native plug-in reports to; kept across scene loads.</summary>
    public class GameAnalyticsUnityPluginController : MonoBehaviour
    {
        bool awake;

        public void Awake()
        {
            if (awake) return;
            awake = true;
            DontDestroyOnLoad(gameObject);
            Debug.Log("[analytics] plugin controller ready");
        }
    }
}
