/*
 * A popup subclass whose SetPopupInfo override stores only the popup type; the title, description,
 * icon and action arguments are ignored.
 */
using UnityEngine;
using System;

public class EFCInfoPopup : EarthKeeperPopupUI
{

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "",
	                                  string iconSpriteName = "", string IconText = "",
	                                  Action okAction = null, Action cancelAction = null)

	{
		this.m_popupType = popupType;
	}
}
