/*
 * Asks the notification controller for this device's push id and reports success or failure to a
 * single stored callback, giving up after five seconds. The result handler is subscribed only on
 * the first init call. Until a registration succeeds, each init call cancels any pending timeout,
 * replaces the stored callback and asks again; after success init answers true at once. Both
 * timeOut and OnPushIdLoaded clear the callback before invoking it, so a stored callback is
 * answered at most once.
 */
using UnityEngine;

public class PushManager : SA_Singleton<PushManager> {

	private static bool isPushInited = false;
	public static string deviceToken;
	private static bool IsInited = false;
	
    public static void init(System.Action<bool> callBack)
    {
		if (!IsInited) {
			UM_NotificationController.OnPushIdLoadResult += OnPushIdLoaded;
			
			IsInited = true;
		}
		
        if (!isPushInited)
		{
            SA_Singleton<PushManager>.instance.CancelInvoke ("timeOut");

            m_callBack = callBack;

            SA_Singleton<UM_NotificationController>.instance.RetrieveDevicePushId();
            SA_Singleton<PushManager>.instance.Invoke ("timeOut", 5);
        } 
		else {
            if (callBack != null) {
                callBack(true);
            }
        }
    }
 
    public void timeOut() {
        Debug.Log( "PushManager timeOut : " + m_callBack );
        if( m_callBack != null )
        {
            var callBack = m_callBack;
            m_callBack = null;
            callBack( false );
        }
    }

    private static System.Action<bool> m_callBack = null;

    static void OnPushIdLoaded (UM_PushRegistrationResult res) {
        SA_Singleton<PushManager>.Instance.CancelInvoke ("timeOut");
        if(res.IsSucceeded) {
            Debug.Log("Succeeded device id : " + res.deviceId);
            deviceToken = res.deviceId;
            isPushInited = true;
        }
        else {
            Debug.Log("Failed No device id");
        }

        if (m_callBack != null) {
            var callBack = m_callBack;
            m_callBack = null;
            callBack( res.IsSucceeded );
        }
    }
}
