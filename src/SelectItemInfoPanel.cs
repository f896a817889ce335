using UnityEngine;

/// <summary>
/// Tells about the item or summon chosen in a SelectWindow: picture, name, description and, for an
/// item, how many are held or, when none are, the gold it costs to take one into the stage. Any
/// other choice, or none, hides the details.
/// </summary>
public class SelectItemInfoPanel : LobbyUI
{
	public GameObject infoObject;
	public UITexture icon;
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel countLabel;
	public GameObject priceObject;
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
		if (m_inventoryItem is Item)
		{
			Item item = (Item)m_inventoryItem;
			infoObject.SetActive(true);
			icon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", item.itemData.itemIcon));
			nameLabel.text = item.itemData.name;
			descLabel.text = Util.GetUTF16Encoding(item.itemData.descript);

			// An item the user holds none of is bought for the stage, as User.GetCalcGold counts it.
			countLabel.gameObject.SetActive(item.hasCount > 0);
			countLabel.text = string.Format("{0}", item.hasCount);
			priceObject.SetActive(item.hasCount < 1);
			priceLabel.text = string.Format("{0}", item.itemData.price);
		}
		else if (m_inventoryItem is Unit)
		{
			Unit summon = (Unit)m_inventoryItem;
			infoObject.SetActive(true);
			icon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", summon.unitData.skin));
			nameLabel.text = summon.GetUnitName();
			descLabel.text = Util.GetUTF16Encoding(summon.unitData.descript);
			countLabel.gameObject.SetActive(false);
			priceObject.SetActive(false);
		}
		else
		{
			infoObject.SetActive(false);
		}
	}
}
