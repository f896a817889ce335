/*
 * Lobby window where the player picks an item or summon, or a friend or NPC, from a three-column
 * grid. GetShowInventoryItem builds the entry list depending on isItemWindow, and ShowUI opens the
 * info panels and fills selectGrid. SelectInventoryItem stores the chosen entry and pushes it to
 * both info panels, then refreshes everything once the window is shown. m_isShow ties these calls
 * together and is set only after the grid is filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectWindow : LobbyUI
{
    public bool			isItemWindow;
    
    private ListDataBase m_selectInventoryItem;

	public SkeletonAnimation selectObject;

    public SelectGrid selectGrid;

    public AppearUnitIconList appearUnitIconListUI;

    public SelectItemInfoPanel selectItemInfoPanel;

    public SelectFriendInfoPanel selectFriendInfoPanel;

    /// <summary>
    /// True between ShowUI and HideUI; guards the refresh in SelectInventoryItem.
    /// </summary>
    private bool m_isShow = false;

    public ListDataBase selectInventoryItem
    {
        get { return m_selectInventoryItem; }
    }

    public void SelectInventoryItem(ListDataBase item)
    {
        m_selectInventoryItem = item;

        if (selectItemInfoPanel != null)
		{
            selectItemInfoPanel.SetInventoryItem(item);
		}

        if (selectFriendInfoPanel != null)
        {
            selectFriendInfoPanel.SetInventoryItem(item);
        }

        // Selecting before ShowUI only stores the item, and ShowUI fills the panels later.
        if (m_isShow)
            Refresh();
    }

    public override void ShowUI()
    {
        base.ShowUI();

        if (selectItemInfoPanel != null)
            selectItemInfoPanel.ShowUI();

        if (selectFriendInfoPanel != null)
            selectFriendInfoPanel.ShowUI();

        if (appearUnitIconListUI != null)
            appearUnitIconListUI.ShowUI();

        // The game-ready item and summon slots under the window show what is equipped now.
        foreach (ItemButton itemButton in GetComponentsInChildren<ItemButton>(true))
            itemButton.ShowButton();
		
		if (selectObject && selectObject.transform.parent == transform) 
		{
			// Only when the animation is a direct child of the window is it moved to y 9999, far
			// from the window's content.
			selectObject.transform.localPosition = new Vector3(0, 9999f, 0);
		}

        // Rebuilds the rows from scratch at row 0 each time the window opens.
        selectGrid.UpdateList(GetShowInventoryItem(), 0, false);

        m_isShow = true;
    }

    public override void HideUI()
    {
        base.HideUI();

        if (selectItemInfoPanel != null)
            selectItemInfoPanel.HideUI();

        if (selectFriendInfoPanel != null)
            selectFriendInfoPanel.HideUI();

        if (appearUnitIconListUI != null)
            appearUnitIconListUI.HideUI();

        m_isShow = false;
    }

    public List<ListDataBase> GetShowInventoryItem()
    {
        List<ListDataBase> tInventoryList = new List<ListDataBase>();
        if (isItemWindow)
        {
            foreach (Item item in User.myInfo.hasItems.Values)
            {
                tInventoryList.Add(item);
            }

            // Every summon in the table is listed, owned or not; an unowned summon appears as a
            // new Unit built from its ID, so there is one entry per summon data.
            foreach (UnitData unitData in UnitTable.summonUnitDataList.Values)
            {
                Unit unit = null;
                foreach (Unit hasUnit in User.myInfo.hasSummons.Values)
                {
                    if (hasUnit.unitData == unitData)
                    {
                        unit = hasUnit;
                        break;
                    }
                }
                if (unit == null)
                {
                    unit = new Unit(unitData.unitID);
                }
                tInventoryList.Add(unit);
            }
        }
        else
        {
            foreach (User.FriendInfo friend in User.myInfo.friends.Values)
            {
                // Friends still waiting on their call cooldown are left out.
                if (friend.RemainCallTime() <= 0)
                {
                    tInventoryList.Add(friend);
                }
            }

            // Orders friends by level, highest first; equal levels compare as 0, and List.Sort
            // doesn't keep their order.
            tInventoryList.Sort(delegate(ListDataBase x, ListDataBase y)
            {
                if (x is User.FriendInfo && y is User.FriendInfo)
                {
                    int result = 0;

                    if (((User.FriendInfo)x).level < ((User.FriendInfo)y).level)
                    {
                        result = 1;
                    }
                    else if(((User.FriendInfo)x).level > ((User.FriendInfo)y).level)
                    {
                        result = -1;
                    }

                    return result;
                }
                else
                {
                    return 0;
                }
            });

            // Keeps the 30 highest-level friends.
            if (tInventoryList.Count > 30)
            {
                tInventoryList.RemoveRange(30, tInventoryList.Count - 30);
            }

            // NPC products are appended after the cap, so they never count against the 30 and
            // always come last.
            foreach (ProductData npcProduct in ProductTable.itemDataList)
            {
                if (npcProduct.productType == ProductData.ProductType.Npc)
                {
                    tInventoryList.Add(npcProduct);
                }
            }
        }

        return tInventoryList;
    }

    /// <summary>
    /// Rereads the current selection into the panels and item buttons and reloads grid images
    /// without rebuilding rows, so newly eligible friends appear only after ShowUI.
    /// </summary>
    public override void Refresh()
    {
        if (selectItemInfoPanel != null)
            selectItemInfoPanel.Refresh();

        if (selectFriendInfoPanel != null)
            selectFriendInfoPanel.Refresh();

        if (appearUnitIconListUI != null)
            appearUnitIconListUI.Refresh();

        foreach (ItemButton itemButton in GetComponentsInChildren<ItemButton>(true))
            itemButton.ShowButton();

        selectGrid.Refresh();
    } 
}
