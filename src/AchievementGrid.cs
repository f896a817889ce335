/*
 * Feeds achievement entries into the shared ListGridBase list. UpdateList either rebuilds the
 * backing list and passes it to setData, or, when refresh is true, keeps the current data and only
 * reselects and reloads rows through Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementGrid : ListGridBase
{
    private List<ListDataBase> achievementItems;

    public void UpdateList(List<AchievementData> achievementDatas, int index, bool refresh)
    {
        if (achievementItems == null)
        {
            achievementItems = new List<ListDataBase>();
        }

        // A null source list empties the grid; it never keeps stale entries.
        if (refresh == false)
        {
            if (achievementDatas != null)
            {
                achievementItems.Clear();
                for (int i = 0; i < achievementDatas.Count; ++i)
                {
                    achievementItems.Add(achievementDatas[i]);
                }
            }
            else
            {
                achievementItems.Clear();
            }

            // Only -1 reaches this check, and it becomes 0 whenever the computed row count is at
            // least -1.
            if (index == -1)
            {
                int height = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
                if (index <= height)
                {
                    index = 0;
                }
            }
            setData(achievementItems, index);
        }
        else
        {
            // Visible rows plus one. For example, a clip height of 400 and a cellHeight of 100
            // give 5, so index 3 becomes 0 while index 8 stays 8.
            int height = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
            if (index <= height)
            {
                index = 0;
            }
            Refresh(index);
        }
    }

    /// <summary>
    /// With -1 no selection change is made, and only setAllItemImgLoad runs.
    /// </summary>
    public void Refresh(int index = -1)
    {
        if (index != -1)
        {
            SetSelectedIndex(index);
        }
        setAllItemImgLoad();
    }
}
