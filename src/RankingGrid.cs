/*
 * Turns a list of friend infos into ranking rows for a grid. A scroll indicator is shown only when
 * the rows exceed lineCount. The grid can also reselect a row, with or without reloading images.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingGrid : ListGridBase
{
	private List<ListDataBase> rankingItems;
	public GameObject scrollItem;

	public int lineCount = 5;

	public void UpdateList(List<User.FriendInfo> rankingList, int index, bool refresh) {
		if (rankingItems == null) {
			rankingItems = new List<ListDataBase> ();
		}

		if (!refresh) {			
			if (rankingList != null) {
				rankingItems.Clear ();
				for (int i = 0; i < rankingList.Count; i++) {
					rankingItems.Add (new RankingData (rankingList [i]));
				}
			} else {
				rankingItems.Clear ();
			}
		
			if (index == -1) {
				int count = Mathf.CeilToInt (mPanel.baseClipRegion.w / cellHeight) + 1;
				if (index <= count) {
					index = 0;
				}
			}

			if (scrollItem) {
				// Scaling to zero hides the item. With lineCount 5, five rows hide it and six show
				// it.
				scrollItem.transform.localScale = (rankingItems.Count > lineCount) ? Vector3.one : Vector3.zero;
			}

			SpringPanel panel = mPanelTrans.GetComponent<SpringPanel> ();

			setData (rankingItems, index);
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

	/// <summary>
	/// Like Refresh, but skips reloading the row images.
	/// </summary>
	public void SetIndex(int index= -1) {
		if (index != -1) {
			SetSelectedIndex (index, 0, 13f);
		}
	}
}
