/*
 * Like the info popup, this override keeps only popupType. Text, icon and callbacks passed by
 * callers have no effect on this popup.
 */
using UnityEngine;
using System;

public class EFCRewardPopup : EarthKeeperPopupUI
{

	public override void SetPopupInfo(EarthKeeperPopupUI.PopupType popupType,
	                                  string titleText = "", string descText = "",
	                                  string iconSpriteName = "", string IconText = "",
	                                  Action okAction = null, Action cancelAction = null)
	                                       
	{
		this.m_popupType = popupType;
	}
}
