/*
 * Singleton screen holding the recruit buttons; showing it shows every button once, and Refresh
 * forwards to each button so its price and event state are recomputed.
 */
using UnityEngine;

public class RecruitUI : UI_Singleton<RecruitUI>
{
	public RecruitButtonUI[] recruitButtonUIs;

	public bool IsShow { get; private set;}

	public override void ShowUI(params object[] param)
	{
		if (!IsShow)
		{
			base.ShowUI(param);

			for (int loop = 0; loop < recruitButtonUIs.Length; loop++)
			{
				recruitButtonUIs[loop].ShowUI();
			}

			IsShow = true;
		}
	}

	public override void HideUI()
	{
		IsShow = false;
		base.HideUI();
	}

	public override void Refresh()
	{
		base.Refresh();
		for (int loop = 0; loop < recruitButtonUIs.Length; loop++)
		{
			recruitButtonUIs[loop].Refresh();
		}
	}
}
