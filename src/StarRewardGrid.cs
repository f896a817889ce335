using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling list of the star-achievement reward steps, one StarAchievementData per row.
/// </summary>
public class StarRewardGrid : ListGridBase
{
	private List<ListDataBase> rewardItems;

	public void UpdateList(List<StarAchievementData> rewardDatas, int index, bool refresh) {
		if (rewardItems == null) {
			rewardItems = new List<ListDataBase> ();
		}

		if (!refresh) {
			rewardItems.Clear ();
			if (rewardDatas != null) {
				for (int i = 0; i < rewardDatas.Count; i++) {
					rewardItems.Add (rewardDatas [i]);
				}
			}

			setData (rewardItems, index);
		} else {
			Refresh (index);
		}
	}

	/// <summary>
	/// -1 keeps the current scroll position and only reloads the rows.
	/// </summary>
	public void Refresh(int index= -1) {
		if (index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}

		setAllItemImgLoad ();
	}
}
