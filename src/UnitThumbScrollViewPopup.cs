/*
 * Fills a popup with a scrollable grid of the player's units within a grade range, using the list
 * that GetShowCollectUnitItem builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitThumbScrollViewPopup : EarthKeeperPopupUI {
	public CollectUnitGrid CollectUnitGrid;
	public UIPanel scrollPanel;

	public void SetPopupInfo(PopupType popupType, string titleText, string descText, int minGrade, int maxGrade)
	{
		m_popupType = popupType;

		// Puts the scroll panel one step above the popup panel, in both depth and sorting order,
		// so the grid draws in front of it.
		scrollPanel.depth = popupPanel.depth + 1;
		scrollPanel.sortingOrder = popupPanel.sortingOrder + 1;
		
		if (titleLabel != null)
		{
			titleLabel.text = titleText;
		}
		
		// descCenterLabel takes priority and hides descLabel; descLabel is used only when
		// descCenterLabel is null.
		if (descCenterLabel != null)
		{
			descCenterLabel.gameObject.SetActive(true);
			descCenterLabel.text = descText;

			if (descLabel != null)
			{
				descLabel.gameObject.SetActive(false);
			}
		}
		else if (descLabel != null)
		{
			descLabel.gameObject.SetActive(true);
			descLabel.text = descText;
		}

		if (CollectUnitGrid != null)
		{
			CollectUnitGrid.UpdateList(GetShowCollectUnitItem(minGrade, maxGrade), 0, false);
		}
	}

	public List<UnitData> GetShowCollectUnitItem(int minGrade, int maxGrade)
	{
		List<UnitData> itemList = new List<UnitData>();
		
		foreach (UnitData unitData in UnitTable.playerUnitDataList.Values)
		{
			// Both grade bounds are inclusive, so minGrade 3 and maxGrade 3 give only grade 3.
			// SupportL units and units with a unitID of 500 or more are left out.
			if (unitData.grade >= minGrade && unitData.grade <= maxGrade && unitData.unitType != UnitData.UnitType.SupportL && unitData.unitID < 500)
			{
				itemList.Add(unitData);
			}
		}
		
		// Sorts by grade first, then by unitID.
		itemList.Sort((x, y) => 
		              {
			if (x.grade < y.grade) return -1;
			if (x.grade > y.grade) return 1;
			
			if (x.unitID < y.unitID) return -1;
			if (x.unitID > y.unitID) return 1;
			
			return 0;
		});
		
		return itemList;
	}
}
