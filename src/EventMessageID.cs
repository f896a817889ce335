/// <summary>
/// The id that a CEventMessage carries. No file sends or reads an event message yet, so no id is
/// named.
/// </summary>
public enum EventMessageID
{
}
