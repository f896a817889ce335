/*
 * Holds the ID of one event message.
 */
using UnityEngine;

public class CEventMessage
{
    public EventMessageID messageID;
}
