using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup listing the friends it is given (the friends shown at a world map stage), one FriendObject
/// row each.
/// </summary>
public class FriendListPopup : EarthKeeperPopupUI
{
	public UIPanel scrollPanel;
	public FriendGrid friendGrid;

	private List<User.FriendInfo> m_friendList;

	/// <summary>
	/// param must be a List of User.FriendInfo.
	/// </summary>
	public override void SetPopupInfo(PopupType popupType, object param)
	{
		base.SetPopupInfo(popupType, param);

		// The list draws one step above the popup panel, in depth and sorting order.
		scrollPanel.depth = popupPanel.depth + 1;
		scrollPanel.sortingOrder = popupPanel.sortingOrder + 1;

		m_friendList = (List<User.FriendInfo>)param;
		friendGrid.UpdateList(m_friendList, 0, false);
	}

	/// <summary>
	/// Refills the rows and keeps the scroll position.
	/// </summary>
	protected override void Refresh()
	{
		friendGrid.UpdateData(m_friendList);
	}
}
