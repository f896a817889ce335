/*
 * Wraps collection groups as grid rows. UpdateList either rebuilds the rows and passes them to
 * setData, or, when refresh is true, keeps them and only reselects and reloads through Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionPageGrid : ListGridBase
{
    private List<ListDataBase> collectionPageItems;

    public void UpdateList(List<CollectData> collectionDatas, int index, bool refresh)
    {
        if (collectionPageItems == null)
        {
            collectionPageItems = new List<ListDataBase>();
        }

        if (refresh == false)
        {
            // A null source list empties the grid.
            if (collectionDatas != null)
            {
                collectionPageItems.Clear();
                for (int i = 0; i < collectionDatas.Count; ++i)
                {
                    collectionPageItems.Add(new CollectionPageData(collectionDatas[i]));
                }
            }
            else
            {
                collectionPageItems.Clear();
            }

            // Unlike the other grids, -1 always maps to the top row here, with no clip-height
            // check.
            if (index == -1)
            {
                index = 0;
            }
            SpringPanel panel = mPanelTrans.GetComponent<SpringPanel>();
            setData(collectionPageItems, index);
        }
        else
        {
            // Visible rows plus one; any index up to that count is treated as the top. With clip
            // height 300 and cellHeight 100 that is 4, so index 2 becomes 0.
            int height = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
            if (index <= height)
            {
                index = 0;
            }
            Refresh(index);
        }
    }

    public void Refresh(int index = -1)
    {
        if (index != -1)
        {
            SetSelectedIndex(index);
        }
        setAllItemImgLoad();
    }
}
