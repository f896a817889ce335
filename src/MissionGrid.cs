/*
 * Fills a mission grid from Mission objects, or reselects a row without rebuilding the grid. The
 * missions list is kept between calls, and each full update clears and refills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGrid : ListGridBase
{
	private List<ListDataBase> missions;

	public void UpdateList(List<Mission> missionDatas, int index = -1, bool refresh = false) {
		if (missions == null) {
			missions = new List<ListDataBase> ();
		}

		if (!refresh) {
			if (missionDatas != null) {
				missions.Clear ();
				for (int i = 0; i < missionDatas.Count; i++) {
					missions.Add (missionDatas [i]);
				}
			} else {
				missions.Clear ();
			}

			if (index == -1) {
				int count = Mathf.CeilToInt (mPanel.baseClipRegion.w / cellHeight) + 1;
				if (index <= count) {
					index = 0;
				}
			}

			setData (missions, index);
		} else {
			// Any index up to the visible row count plus one becomes 0. For example, a clip height
			// of 400 and a cellHeight of 100 give a count of 5, so index 3 scrolls to the top
			// while index 7 is kept.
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
