// Stand-in for the Chartboost SDK (outside code): ChartboostSDK.Chartboost and CBLocation. No ads: calls are logged.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static void setShouldPauseClickForConfirmation(bool shouldPause)
        {
            Debug.Log("[chartboost] setShouldPauseClickForConfirmation " + shouldPause);
        }

        public static void setAutoCacheAds(bool autoCache)
        {
            Debug.Log("[chartboost] setAutoCacheAds " + autoCache);
        }

        /// <summary>
        /// Only logs the location, whereas the Chartboost SDK would fetch and cache an interstitial
        /// ad there.
        /// </summary>
        public static void cacheInterstitial(CBLocation location)
        {
            Debug.Log("[chartboost] cacheInterstitial " + location);
        }
    }
}
