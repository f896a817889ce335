/*
 * Popup that lists the player's missions under two tabs, with currentTap deciding which missions
 * pass the filter. SetPopupInfo and both tab handlers reset the tab sprites and rebuild the grid
 * through SetList. Refresh filters the same way but only updates the data already in the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 미션 목록 표시용 팝업
/// </summary>
public class MissionListPopup : EarthKeeperPopupUI {
	/***** members*****/
	public UISprite todayTapImg;
	public UISprite weeklyTapImg;
	public UIPanel scrollPanel;
	public MissionGrid missionGrid;
	public GameObject scrollItem;
	int currentTap;
	public int lineCount = 4;

	/***** functions*****/

	public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null) {
		m_popupType = popupType;
		// The scroll panel sits one step above popupPanel in both depth and sorting order, so the
		// list draws over the popup's own panel.
		scrollPanel.depth = popupPanel.depth + 1;
		scrollPanel.sortingOrder = popupPanel.sortingOrder + 1;
		
		currentTap = 0;
		todayTapImg.spriteName = "btn_today_on";
		weeklyTapImg.spriteName = "btn_weekly_off";
		SetList();
	}

	public void OnClickToDayTap() {
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
		currentTap = 0;
		todayTapImg.spriteName = "btn_today_on";
		weeklyTapImg.spriteName = "btn_weekly_off";
		SetList();
	}
	public void OnClickWeeklyTap() {
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
		currentTap = 1;
		todayTapImg.spriteName = "btn_today_off";
		weeklyTapImg.spriteName = "btn_weekly_on";
		SetList();
	}

	private void SetList() {
		List<Mission> showMissions = new List<Mission>();
		foreach(var mission in User.myInfo.hasmissions) {
			// Tab 0 lists the daily missions (a term other than 0) and tab 1 the cumulative ones (term 0).
			if((mission.Value.term != 0) == (currentTap == 0)) {
				showMissions.Add(mission.Value);
			}
		}

		missionGrid.UpdateList(showMissions);

		if(scrollItem) {
			// The scroll item is shown at full scale only when the list overflows lineCount. With
			// the default of 4, five missions show it and four shrink it to zero.
			scrollItem.transform.localScale = showMissions.Count > lineCount ? Vector3.one : Vector3.zero;
		}
	}

	protected override void Refresh() {
		List<ListDataBase> showMissions = new List<ListDataBase>();
		foreach(var mission in User.myInfo.hasmissions) {
			if((mission.Value.term != 0) == (currentTap == 0)) {
				showMissions.Add(mission.Value);
			}
		}

		// Refresh leaves the scroll item at whatever scale SetList last gave it.
		missionGrid.UpdateData(showMissions);
	}
}
