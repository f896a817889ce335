/*
 * Forwards the configured message type and subtype to UIMessageManager when invoked.
 */
using UnityEngine;

public class UIButtonMessageSender : MonoBehaviour {
    public UIMessageID messageType;
    public int subType;
    public void SendUIMessage()
    {
        UIMessageManager.SendUIMessage(messageType, subType);
    }

}
