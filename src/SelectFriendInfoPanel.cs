using UnityEngine;

/// <summary>
/// Tells about the helper chosen in a SelectWindow: a friend (photo, name, level and the first three
/// units of the friend's team, which are the ones that come to help) or a computer helper (its
/// units, the user's level at which they come, and its price). Any other choice, or none, hides
/// the details.
/// </summary>
public class SelectFriendInfoPanel : LobbyUI
{
	public GameObject infoObject;
	public UITexture photo;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public AppearUnitIcon[] unitIcons;
	public GameObject priceObject;
	public UISprite priceTypeIcon;
	public UILabel priceLabel;

	private ListDataBase m_inventoryItem;

	public void SetInventoryItem(ListDataBase inventoryItem)
	{
		m_inventoryItem = inventoryItem;
	}

	public override void ShowUI()
	{
		gameObject.SetActive(true);
		_ApplyData();
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
	}

	public override void Refresh()
	{
		_ApplyData();
	}

	void _ApplyData()
	{
		if (m_inventoryItem is User.FriendInfo)
		{
			User.FriendInfo friend = (User.FriendInfo)m_inventoryItem;
			infoObject.SetActive(true);
			ImageLoader.DisplayImage(photo, friend.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
			Util.ClampContentForNGUILabel(nameLabel, friend.fullname, "...");
			levelLabel.text = string.Format("{0}", friend.level);
			priceObject.SetActive(false);

			_ShowFriendUnits(friend);
			// The friend's team comes with the detail info, fetched when it is older than five
			// minutes; the units are shown again once it is in, if the friend is still chosen.
			friend.UpdateDetailInfo((bool success) => {
				if (success && this != null && m_inventoryItem == friend)
				{
					_ShowFriendUnits(friend);
				}
			});
		}
		else if (m_inventoryItem is ProductData)
		{
			ProductData npc = (ProductData)m_inventoryItem;
			infoObject.SetActive(true);
			nameLabel.text = npc.decript;
			// The computer helper's units fight at the user's level (ObjectManager).
			levelLabel.text = string.Format("{0}", User.myInfo.level);

			string[] unitIds = npc.data.Split('/');
			UnitData unitData = UnitTable.GetUnitData(int.Parse(unitIds[0]));
			photo.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitData.model, unitData.skin));
			for (int i = 0; i < unitIcons.Length; i++)
			{
				if (i < unitIds.Length && i < 3)
				{
					unitIcons[i].ShowUI((object)int.Parse(unitIds[i]));
				}
				else
				{
					unitIcons[i].HideUI();
				}
			}

			priceObject.SetActive(true);
			priceTypeIcon.spriteName = _GetPriceIconName(npc.priceType);
			priceLabel.text = string.Format("{0}", npc.price);
		}
		else
		{
			infoObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first three units in the team's slot order, empty slots skipped.
	/// </summary>
	void _ShowFriendUnits(User.FriendInfo friend)
	{
		Unit[] unitSlots = friend.equipSlot.unitSlots;
		int iconIndex = 0;
		for (int i = 0; i < unitSlots.Length && iconIndex < unitIcons.Length && iconIndex < 3; i++)
		{
			if (unitSlots[i] != null)
			{
				unitIcons[iconIndex].ShowUI((object)unitSlots[i].unitID);
				iconIndex++;
			}
		}
		for (; iconIndex < unitIcons.Length; iconIndex++)
		{
			unitIcons[iconIndex].HideUI();
		}
	}

	string _GetPriceIconName(Wealth.WealthType priceType)
	{
		switch (priceType)
		{
		case Wealth.WealthType.gold:
			return "frame_top_gold";
		case Wealth.WealthType.friendPoint:
			return "frame_top_friend";
		case Wealth.WealthType.stone:
			return "frame_top_godstone";
		}
		return string.Empty;
	}
}
