/*
 * Draws one equipped-slot button from the player's equip data, as either an active item or a
 * summon unit. It sends UI messages when used or cleared. ShowButton loads the slot and redraws,
 * whereas SetInventoryItem only stores an item for the click handlers. Using an item grays and
 * disables the button; using a summon hides the whole button.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour
{
    /// <summary>
    /// When set, the GameObject itself is activated or deactivated with the slot contents, not just
    /// the icon.
    /// </summary>
    public bool isAutoHide = false;
    public int equipSlotId = 0;

    public Color defaultColor;

    public UITexture itemIcon;
    public UISprite itemColorPanel;

    private ListDataBase m_inventoryItem;
    private UIButton m_uiButton;

    void Awake()
    {
        m_uiButton = GetComponent<UIButton>();
    }

    public void ShowButton()
    {
        // Slot id 3 reads summonSlot and every other id indexes itemSlots, so other ids must be
        // valid indexes there.
        if (equipSlotId != 3)
        {
            m_inventoryItem = User.myInfo.equipSlot.itemSlots[equipSlotId];
        }
        else
        {
            m_inventoryItem = User.myInfo.equipSlot.summonSlot;
        }
        _ApplyItemInfo();
    }

    /// <summary>
    /// Stores the item without calling _ApplyItemInfo, so the visuals are unchanged until
    /// ShowButton runs.
    /// </summary>
    public void SetInventoryItem(ListDataBase inventoryItem)
    {
        m_inventoryItem = inventoryItem;
    }

    private void _ApplyItemInfo()
    {
        if (m_inventoryItem != null)
        {
            if (isAutoHide)
            {
                gameObject.SetActive(true);
            }
            itemIcon.gameObject.SetActive(true);

            // Entries that are neither Unit nor Item keep the icon visible but set no texture or
            // colour.
            if (m_inventoryItem is Unit)
            {
                _ApplySummonItemInfo(m_inventoryItem as Unit);
            }
            else if (m_inventoryItem is Item)
            {
                _ApplyActiveItem(m_inventoryItem as Item);
            }

            if (m_uiButton)
            {
                m_uiButton.isEnabled = true;
            }
        }
        else
        {
            if (isAutoHide)
            {
                gameObject.SetActive(false);
            }
            itemIcon.gameObject.SetActive(false);
            if (itemColorPanel)
            {
                itemColorPanel.color = defaultColor;
            }

            if (m_uiButton)
            {
                m_uiButton.isEnabled = false;
            }
        }
    }

    private void _ApplySummonItemInfo(Unit summonItem)
    {
        // Non-summon units leave the texture and panel colour as they were.
        if (summonItem.unitData.unitType == UnitData.UnitType.Summon)
        {
            itemIcon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", summonItem.unitData.skin));

            if (itemColorPanel)
            {
                // A fixed opaque colour, built from 0–255 channel values divided by 255.
                itemColorPanel.color = new Color(89.0f / 255.0f, 91.0f / 255.0f, 92.0f / 255.0f, 1.0f);
            }
        }
    }
    private void _ApplyActiveItem(Item activeItem)
    {
        itemIcon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/item_{0}", activeItem.itemData.itemIcon));

        if (itemColorPanel)
        {
            itemColorPanel.color = activeItem.itemData.itemColor;
        }
    }

    public void OnClickUseItem()
    {
        if (m_inventoryItem != null)
        {
            // After use, the button shows the gray variant of the same icon and is disabled, so it
            // cannot be used again until ShowButton redraws it.
            if (m_inventoryItem is Item)
            {
                UIMessageManager.SendUIMessage(UIMessageID.OnClickItemUse, (m_inventoryItem as Item));
                itemIcon.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Item, string.Format("Item/gray/item_{0}", (m_inventoryItem as Item).itemData.itemIcon));

                if (itemColorPanel)
                {
                    itemColorPanel.color = defaultColor;
                }

                if (m_uiButton)
                {
                    m_uiButton.isEnabled = false;
                }
            }
            else if (m_inventoryItem is Unit)
            {
                // Summons hide the button outright instead of graying it; SetActive(false) applies
                // even when isAutoHide is off.
                UIMessageManager.SendUIMessage(UIMessageID.OnClickSummon);
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sends the held entry in a ClearItem message; this method does not change the button itself.
    /// </summary>
    public void OnClickClearItem()
    {
        if (m_inventoryItem != null)
        {
            UIMessageManager.SendUIMessage(UIMessageID.ClearItem, m_inventoryItem);
        }
    }
}
