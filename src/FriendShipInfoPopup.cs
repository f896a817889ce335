using UnityEngine;
using System;

/// <summary>
/// Popup about friendship points: how many the user has, and to how many of the friends a point
/// gift can be sent now (once a day to each friend).
/// </summary>
public class FriendShipInfoPopup : EarthKeeperPopupUI
{
	public UILabel friendPointLabel;
	public UILabel sendableCountLabel;

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		// As the other list popups do, the texts of the prefab are kept: only the numbers are filled.
		m_popupType = popupType;
		_ApplyData();
	}

	protected override void Refresh()
	{
		_ApplyData();
	}

	void _ApplyData()
	{
		friendPointLabel.text = string.Format("{0}", User.myInfo.wealth.friendPoint);

		// Shown as "ready/friends", e.g. 3 of 10 friends ready gives "3/10".
		int sendableCount = 0;
		foreach (User.FriendInfo friend in User.myInfo.friends.Values)
		{
			if (friend.RemainFriendPointTime() <= 0)
			{
				sendableCount++;
			}
		}
		sendableCountLabel.text = string.Format("{0}/{1}", sendableCount, User.myInfo.friends.Count);
	}
}
