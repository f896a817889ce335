/*
 * Scrolling inventory grid that packs a flat list of items into rows of rowCount entries. Each row
 * is wrapped in an InventoryData, which also carries the owning InventoryScrollWindow for its
 * cells. UpdateList either rebuilds the rows and hands them to the base grid, or, with refresh
 * set, only redraws the current rows. UpdateData rebuilds the rows the same way and passes them to
 * the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryData : ListDataBase
{
    /// <summary>
    /// Holds one row's items, with null where the row is padded past the end of the list.
    /// </summary>
    public ListDataBase[] InventoryItems;

    private InventoryScrollWindow m_inventoryScrollWindow;
    public InventoryScrollWindow inventoryScrollWindow
    {
        get
        {
            return m_inventoryScrollWindow;
        }
    }

    public InventoryData(InventoryScrollWindow inventoryScrollWindow , params ListDataBase[] items)
    {
        m_inventoryScrollWindow = inventoryScrollWindow;
        InventoryItems = items;
    }

    public InventoryData(params ListDataBase[] items)
    {
        m_inventoryScrollWindow = inventoryScrollWindow;
        InventoryItems = items;
    }
}

public class InventoryGrid : ListGridBase
{
    public InventoryScrollWindow inventoryScrollWindow;
    private List<ListDataBase> inventoryItems = null;

    public GameObject scrollItem;

    /// <summary>
    /// Items per row; each InventoryData row holds this many slots.
    /// </summary>
    public int rowCount = 3;
    /// <summary>
    /// Number of rows above which the scrollItem object is shown.
    /// </summary>
    public int lineCount = 2;

    public void UpdateList(List<ListDataBase> inventoryList, int index = -1, bool refresh = false)
    {
        if (inventoryItems == null)
        {
            inventoryItems = new List<ListDataBase>();
        }
        if (!refresh)
        {
            if (inventoryList != null)
            {
                inventoryItems.Clear();
                // Row packing: with 7 items and rowCount 3, the rows are [0,1,2], [3,4,5] and
                // [6,null,null].
                for (int i = 0; i < inventoryList.Count;)
                {
                    ListDataBase[] items = new ListDataBase[rowCount];
                    for (int j = 0; j < rowCount; j++)
                    {
                        items[j] = inventoryList.Count > i + j ? inventoryList[i + j] : null;
                    }
                    inventoryItems.Add(new InventoryData(inventoryScrollWindow, items));
                    i += rowCount;
                }
            }
            else
            {
                inventoryItems.Clear();
            }
            // An index of -1 is turned into 0 here, so a rebuilt list starts at the top.
            if (index == -1)
            {
                int visibleLineCount = Mathf.CeilToInt(this.mPanel.baseClipRegion.w / cellHeight) + 1;
                if (index <= visibleLineCount)
                {
                    index = 0;
                }
            }

            if (scrollItem)
            scrollItem.transform.localScale = inventoryItems.Count > lineCount ? Vector3.one : Vector3.zero;
            setData(inventoryItems, index);
        }
        else
        {
            //Refresh 로 호출하면 관리 용이함
            int visibleLineCount = Mathf.CeilToInt(this.mPanel.baseClipRegion.w / cellHeight) + 1;
            // Indices within the first visible lines snap to 0. A 500-high clip with 120-high
            // cells gives 5 + 1 = 6, so index 4 becomes 0 while index 10 stays.
            if (index <= visibleLineCount)
            {
                index = 0;
            }
            Refresh(index);
        }
        
    }


    

    public void Refresh(int index = -1)
    {
        // With -1 the scroll position is left as it is and only the images are reloaded.
        if (index != -1)
        {
            SetSelectedIndex(index, 0, 13f);

        }
        setAllItemImgLoad();
    }

    public override void UpdateData(List<ListDataBase> inventoryList, int index = 0)
    {
        if (inventoryItems == null)
        {
            inventoryItems = new List<ListDataBase>();
        }

        if (inventoryList != null)
        {
            inventoryItems.Clear();
            for (int i = 0; i < inventoryList.Count;)
            {
                ListDataBase[] items = new ListDataBase[rowCount];
                for (int j = 0; j < rowCount; j++)
                {
                    items[j] = inventoryList.Count > i + j ? inventoryList[i + j] : null;
                }
                inventoryItems.Add(new InventoryData(inventoryScrollWindow, items));
                i += rowCount;
            }
        }
        else
        {
            inventoryItems.Clear();
        }
        if (scrollItem)
        scrollItem.transform.localScale = inventoryItems.Count > lineCount ? Vector3.one : Vector3.zero;

        base.UpdateData(inventoryItems, index);
    }
}
