using System.Collections.Generic;

/// <summary>
/// The ids of the messages that buttons and list rows send through UIMessageManager.
/// </summary>
public enum UIMessageID
{
	NONE,

	// lobby
	ShowLobbyPopup,
	HideLobbyPopup,
	ShowMyTeamUI,
	ShowFriendInfoPopup,
	MyRoomChangeMainSlot,
	MyRoomChangeSubSlot,
	MyTeamAddSellUnit,
	MyTeamRemoveSellUnit,
	MyTeamDropItem,
	BuySlot,
	BuyChip,
	ClearItem,
	SendFriendShip,
	UpgradeTactics,
	StartEFC,

	// battle
	OnClickPause,
	OnClickExit,
	OnClickCreateButton,
	OnClickItemUse,
	OnClickSummon,
	SendResult,
}

/// <summary>
/// Hub between the UI that sends a message and the class that does its work. A receiver registers
/// one handler while it is alive (LobbyUIManager and IngameUIManager from Awake to OnDestroy, the
/// lobby screens while enabled); every message goes to every handler, and each handler acts only
/// on the ids that belong to it. A message that no live receiver handles is dropped.
/// </summary>
public static class UIMessageManager
{
	public delegate void UIMessageReceiver(UIMessageID messageID, object[] param);

	private static List<UIMessageReceiver> s_receivers = new List<UIMessageReceiver>();

	public static void AddReceiver(UIMessageReceiver receiver)
	{
		s_receivers.Add(receiver);
	}

	public static void RemoveReceiver(UIMessageReceiver receiver)
	{
		s_receivers.Remove(receiver);
	}

	public static void SendUIMessage(UIMessageID messageID, params object[] param)
	{
		// A copy is walked, because a handler may show or hide screens, which adds or removes
		// receivers while the message is delivered.
		foreach (UIMessageReceiver receiver in s_receivers.ToArray())
		{
			receiver(messageID, param);
		}
	}
}
