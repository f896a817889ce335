using UnityEngine;

/// <summary>
/// Popup about one friend: photo, name, level, the last stage cleared and the units of the friend's
/// team with their levels. The stage and the team come with the friend's detail info, which is
/// fetched when it is older than five minutes, and are shown again when it arrives.
/// </summary>
public class FriendInfoPopup : EarthKeeperPopupUI
{
	public UITexture photo;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel clearStageLabel;
	public AppearUnitIcon[] unitIcons;
	public UILabel[] unitLevelLabels;

	private User.FriendInfo m_friendInfo;

	/// <summary>
	/// param must be a User.FriendInfo.
	/// </summary>
	public override void SetPopupInfo(PopupType popupType, object param)
	{
		base.SetPopupInfo(popupType, param);

		m_friendInfo = (User.FriendInfo)param;
		ImageLoader.DisplayImage(photo, m_friendInfo.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
		_ApplyData();

		m_friendInfo.UpdateDetailInfo((bool success) => {
			// The popup may have been closed before the answer came.
			if (success && this != null)
			{
				_ApplyData();
			}
		});
	}

	protected override void Refresh()
	{
		_ApplyData();
	}

	void _ApplyData()
	{
		Util.ClampContentForNGUILabel(nameLabel, m_friendInfo.fullname, "...");
		levelLabel.text = string.Format("{0}", m_friendInfo.level);
		clearStageLabel.text = Util.GetUTF16Encoding(string.Format(LangPack.Get("StageTitle_1"), m_friendInfo.stage.clearStageId));

		// Icon i shows team slot i; an empty slot hides its icon and level.
		Unit[] unitSlots = m_friendInfo.equipSlot.unitSlots;
		for (int i = 0; i < unitIcons.Length; i++)
		{
			if (i < unitSlots.Length && unitSlots[i] != null)
			{
				unitIcons[i].ShowUI((object)unitSlots[i].unitID);
				unitLevelLabels[i].gameObject.SetActive(true);
				unitLevelLabels[i].text = string.Format("{0}", unitSlots[i].level);
			}
			else
			{
				unitIcons[i].HideUI();
				unitLevelLabels[i].gameObject.SetActive(false);
			}
		}
	}
}
