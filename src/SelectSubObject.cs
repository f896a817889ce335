using UnityEngine;

/// <summary>
/// One cell of a SelectObject row: an owned item, a summon, a friend or a computer helper from the
/// picker list, with its picture, name and a number (count of an item, level of a summon or
/// friend, price of a computer helper). A null entry hides the cell. Tapping it makes it the
/// window's choice, which is marked, and puts it in the game-ready slots that the start sends: an
/// item in the first free item slot (unless it is there already), a summon in the summon slot, a
/// friend or computer helper in the helper slot.
/// </summary>
public class SelectSubObject : MonoBehaviour
{
	public UITexture icon;
	public UILabel nameLabel;
	public UILabel valueLabel;
	public GameObject selectMark;

	private SelectWindow m_selectWindow;
	private ListDataBase m_inventoryItem;

	public void SetData(SelectWindow selectWindow, ListDataBase inventoryItem)
	{
		m_selectWindow = selectWindow;
		m_inventoryItem = inventoryItem;

		if (inventoryItem == null)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);

		if (inventoryItem is Item)
		{
			Item item = (Item)inventoryItem;
			icon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", item.itemData.itemIcon));
			nameLabel.text = item.itemData.name;
			valueLabel.text = string.Format("{0}", item.hasCount);
		}
		else if (inventoryItem is Unit)
		{
			// Summons use their item picture, named after the skin, as ItemButton does.
			Unit summon = (Unit)inventoryItem;
			icon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", summon.unitData.skin));
			nameLabel.text = summon.GetUnitName();
			valueLabel.text = string.Format("{0}", summon.level);
		}
		else if (inventoryItem is User.FriendInfo)
		{
			User.FriendInfo friend = (User.FriendInfo)inventoryItem;
			ImageLoader.DisplayImage(icon, friend.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
			Util.ClampContentForNGUILabel(nameLabel, friend.fullname, "...");
			valueLabel.text = string.Format("{0}", friend.level);
		}
		else if (inventoryItem is ProductData)
		{
			// A computer helper's data lists its unit ids, "id/id/id"; the first one is its picture.
			ProductData npc = (ProductData)inventoryItem;
			UnitData unitData = UnitTable.GetUnitData(int.Parse(npc.data.Split('/')[0]));
			icon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitData.model, unitData.skin));
			nameLabel.text = npc.decript;
			valueLabel.text = string.Format("{0}", npc.price);
		}

		selectMark.SetActive(selectWindow.selectInventoryItem == inventoryItem);
	}

	public void OnClickButton()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		EquipSlot equipSlot = User.myInfo.equipSlot;
		if (m_inventoryItem is Item)
		{
			if (!equipSlot.CheckItemEquip((Item)m_inventoryItem))
				equipSlot.EquipItem(System.Array.IndexOf(equipSlot.itemSlots, null), (Item)m_inventoryItem);
		}
		else if (m_inventoryItem is Unit)
			equipSlot.EquipSummon((Unit)m_inventoryItem);
		else
			equipSlot.EquipHelper((Entity)m_inventoryItem);
		m_selectWindow.SelectInventoryItem(m_inventoryItem);
		// The gold shown on the ready screen is what is left after the picks (a pick it can't pay is dropped).
		LobbyUIManager.Instance.Refresh();
	}
}
