using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the units that appear in the selected stage (Stage.selectStageData), one icon each, in
/// the stage's order and without repeats. Icons beyond the number of units are hidden; units
/// beyond the number of icons are not shown.
/// </summary>
public class AppearUnitIconList : LobbyUI
{
	public AppearUnitIcon[] unitIcons;

	public override void ShowUI()
	{
		gameObject.SetActive(true);
		_ApplyData();
	}

	public override void HideUI()
	{
		gameObject.SetActive(false);
	}

	public override void Refresh()
	{
		_ApplyData();
	}

	void _ApplyData()
	{
		StageData stageData = Stage.selectStageData;

		List<int> unitIds = new List<int>();
		for (int i = 0; i < stageData.se_appearUnit.Length; i++)
		{
			int unitId = stageData.GetAppearUnit(i);
			if (!unitIds.Contains(unitId))
			{
				unitIds.Add(unitId);
			}
		}

		for (int i = 0; i < unitIcons.Length; i++)
		{
			if (i < unitIds.Count)
			{
				unitIcons[i].ShowUI((object)unitIds[i]);
			}
			else
			{
				unitIcons[i].HideUI();
			}
		}
	}
}
