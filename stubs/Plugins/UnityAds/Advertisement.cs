// Stand-in for Unity Ads (outside code): UnityEngine.Advertisements.Advertisement. No ads: initialization is logged.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string appId)
        {
            Debug.Log("[unityads] Initialize " + appId);
        }
    }
}
