// Stand-in for Unity Ads (outside code): UnityEngine.Advertisements.Advertisement, ShowOptions and ShowResult.
// No ads: initialization is logged, and a shown ad is logged and answered at once as watched to the end.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[unityads] Initialize " + appId);
        }

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            Debug.Log("[unityads] Show " + zoneId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public enum ShowResult { Failed, Skipped, Finished }
}
