/*
 * Packs a flat list of selectable entries into rows of three SelectObjectData and hands them to
 * the base grid; on refresh it only reselects and reloads images without rebuilding rows.
 * SelectWindow calls it with the list from GetShowInventoryItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectGrid : ListGridBase
{
    /// <summary>
    /// Row data, reused across calls and cleared before each rebuild.
    /// </summary>
    private List<ListDataBase> inventoryItems;
    public SelectWindow selectWindow;

    public GameObject scrollItem;
    public int lineCount = 2;

    public void UpdateList(List<ListDataBase> inventoryList, int index, bool refresh)
    {
        if (inventoryItems == null)
            inventoryItems = new List<ListDataBase>();

        if (false == refresh)
        {
            if (inventoryList != null)
            {
                inventoryItems.Clear();

                int i;
                // Steps by three and pads the last row with null, e.g. 7 entries give rows
                // (0,1,2), (3,4,5), (6,null,null).
                for (i = 0; i < inventoryList.Count; i += 3)
                {
                    ListDataBase item = inventoryList[i];
                    ListDataBase item2 = inventoryList.Count > i + 1 ? inventoryList[i + 1] : null;
                    ListDataBase item3 = inventoryList.Count > i + 2 ? inventoryList[i + 2] : null;

                    inventoryItems.Add(new SelectObjectData(selectWindow, item, item2, item3));
                }
            }
            else
            {
                inventoryItems.Clear();
            }

            if (index == -1)
            {
                // Number of rows that fit in the clip height, plus one.
                int maxShowCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
                if (index <= maxShowCount)
                    index = 0;
            }

            if (scrollItem)
                scrollItem.transform.localScale = (inventoryItems.Count > lineCount) ? Vector3.one : Vector3.zero;

            setData(inventoryItems, index);
        }
        else
        {
            // A requested row within the first screen (e.g. clip height 400 and cellHeight 100
            // give 5) is replaced by 0, so the grid stays at the top.
            int maxShowCount = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
            if (index <= maxShowCount)
                index = 0;

            Refresh(index);
        }
    }

    /// <summary>
    /// -1 leaves the selection where it is and only reloads the item images.
    /// </summary>
    public void Refresh(int index = -1)
    {
        if (index != -1)
            SetSelectedIndex(index, 0, 13f);

        setAllItemImgLoad();
    }
}
