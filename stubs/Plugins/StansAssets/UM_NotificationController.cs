// Stand-in for Stan's Assets Ultimate Mobile push (outside code): UM_NotificationController, UM_PushRegistrationResult.
// Registration succeeds on the next frame with a device id made from SystemInfo.deviceUniqueIdentifier.
using System;
using UnityEngine;

public class UM_PushRegistrationResult
{
    public bool IsSucceeded;
    public string deviceId;
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult;

    public void RetrieveDevicePushId()
    {
        Debug.Log("[push] registering for remote notifications");
        Invoke("FinishRegistration", 0f);
    }

    void FinishRegistration()
    {
        UM_PushRegistrationResult result = new UM_PushRegistrationResult();
        result.IsSucceeded = true;
        result.deviceId = "push." + SystemInfo.deviceUniqueIdentifier;
        if (OnPushIdLoadResult != null) OnPushIdLoadResult(result);
    }
}
