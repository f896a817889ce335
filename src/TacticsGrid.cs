/*
 * Fills a tactics grid from TacticsObjectData entries, or reselects a row without rebuilding the
 * grid. tacticItems is reused across calls and refilled on each full update.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsGrid : ListGridBase
{
	private List<ListDataBase> tacticItems;
	
	public void UpdateList(List<TacticsObjectData> tacticDatas, int index, bool refresh) {
		if (tacticItems == null) {
			tacticItems = new List<ListDataBase> ();
		}
		
		if (!refresh) {
			if (tacticDatas != null) {
				tacticItems.Clear ();
				for (int i = 0; i < tacticDatas.Count; i++) {
					tacticItems.Add (tacticDatas [i]);
				}
			} else {
				tacticItems.Clear ();
			}

			// Only the default -1 is checked here; any other index passes to setData unchanged.
			if (index == -1) {
				int count = Mathf.CeilToInt (mPanel.baseClipRegion.w / cellHeight) + 1;
				if (index <= count) {
					index = 0;
				}
			}

			setData (tacticItems, index);
		} else {
			int count = Mathf.CeilToInt (mPanel.baseClipRegion.w / cellHeight) + 1;
			if (index <= count) {
				index = 0;
			}
			
			Refresh (index);
		}
	}
	
	public void Refresh(int index= -1) {
		if (index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}
		
		setAllItemImgLoad ();
	}
}
