/*
 * Shows a prebuilt list of products in a grid, either loading new data or reselecting a row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductGrid : ListGridBase
{
	public void UpdateList(List<ListDataBase> productDatas, int index, bool refresh) {
		if (!refresh) {
			// A full update passes the caller's list straight to setData, and an index of -1
			// starts at the first row.
			if (index == -1) {
				index = 0;
			}

			setData(productDatas, index);
		} else {
			int count = Mathf.CeilToInt (mPanel.baseClipRegion.w / cellHeight) + 1;
			if (index <= count) {
				index = 0;
			}

			Refresh(index);
		}
	}

	
	public void Refresh(int index= -1) {
		if (index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}
		
		setAllItemImgLoad ();
	}
}
