/*
 * Shows the star achievement's rewards as a scrollable list inside a popup. SetPopupInfo records
 * the popup type, layers the scroll panel above the popup panel, resets the tab index and then
 * calls SetList. SetList builds one entry per reward index from the user's Star achievement and
 * hands the whole list to the grid. Refresh redraws the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRewardPopup : EarthKeeperPopupUI 
{
	#region UI Components
	public UIPanel scrollPanel;
	public StarRewardGrid starRewardGrid;
	public GameObject scrollItem;
	public int lineCount = 4;

	int currentTap;
	#endregion

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "",
	                                  System.Action okAction = null, System.Action cancelAction = null)
	{
		m_popupType = popupType;

		// The scroll panel gets depth and sorting order one above the popup panel so its list
		// draws over the popup background.
		scrollPanel.depth = popupPanel.depth + 1;
		scrollPanel.sortingOrder = popupPanel.sortingOrder + 1;

		currentTap = 0;

		SetList();
	}

	void SetList()
	{
		Achievement achievement = User.myInfo.achievements[AchievementData.AchievementType.Star];

		List<StarAchievementData> itemList = new List<StarAchievementData>();
		// The loop runs over rewardValues, so rewardTypes must hold at least as many entries at
		// the same indices.
		for(int i=0; i<achievement.achievementData.rewardValues.Length; i++)
		{
			itemList.Add (new StarAchievementData(i, achievement.achievementData.rewardValues[i], achievement.achievementData.rewardTypes[i],
			                                      achievement.achievementData.targetValues(i), achievement.grade));
		}

		starRewardGrid.UpdateList(itemList, 0, false);

		// The scroll indicator is hidden by scaling it to zero. With lineCount 4, five rewards
		// show it and four hide it.
		if(scrollItem) scrollItem.transform.localScale = itemList.Count > lineCount ? Vector3.one : Vector3.zero;
	}

	protected override void Refresh()	{	starRewardGrid.Refresh(-1);	}
}
