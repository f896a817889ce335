/*
 * Groups a flat unit list into fixed-width rows of CollectUnitData for the scroll grid. It also
 * shows or hides a scroll indicator by row count, and offers refresh and select-only paths that
 * keep the current rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectUnitGrid : ListGridBase
{
	private List<ListDataBase> CollectUnitItems;
	public CollectUnitScrollWindow CollectUnitScrollWindow;
    public GameObject scrollItem;

    public int rowColumnCount = 6;
    public int lineCount = 2;

	public void UpdateList(List<UnitData> CollectUnitList, int index, bool refresh)
	{
		if (CollectUnitItems == null)
		{
			CollectUnitItems = new List<ListDataBase>();
		}

		if (refresh == false)
		{
			if (CollectUnitList != null)
			{
                CollectUnitItems.Clear();
                

				// For example, 14 units with rowColumnCount 6 give three rows, i = 0, 6 and 12.
				// The last row holds units 12 and 13 followed by four nulls, which the item
				// objects hide.
				for (int i = 0; i < CollectUnitList.Count; i += rowColumnCount)
				{
					UnitData[] d = new UnitData[rowColumnCount];
					for (int j = 0; j < d.Length; j++)
					{
						d[j] = (CollectUnitList.Count > i + j) ? CollectUnitList[i + j] : null;
					}
					CollectUnitItems.Add(new CollectUnitData(CollectUnitScrollWindow, d));
				}
			}
			else
			{
				CollectUnitItems.Clear();
			}

			if (index == -1)
			{
				int height = Mathf.CeilToInt(mPanel.baseClipRegion.w / cellHeight) + 1;
				if (index <= height)
				{
					index = 0;
				}
			}
			
            // The indicator is scaled to zero rather than deactivated. It shows only when there
            // are more rows than lineCount, e.g. 3 rows against 2.
            if(scrollItem)
                scrollItem.transform.localScale = CollectUnitItems.Count > lineCount ? Vector3.one : Vector3.zero;

			SpringPanel panel = mPanelTrans.GetComponent<SpringPanel>();
			setData(CollectUnitItems, index);
		}
		else
		{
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

    /// <summary>
    /// Unlike Refresh, this changes the selection without calling setAllItemImgLoad.
    /// </summary>
    public void SetIndex(int index = -1)
    {
        if (index != -1)
        {
            SetSelectedIndex(index);
        }
    }
}
