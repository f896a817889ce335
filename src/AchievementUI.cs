/*
 * Lobby panel that lists every achievement except the Star type in an AchievementGrid, grouped by
 * type in enum order. Star rewards are reached through a separate popup instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementUI :LobbyUI
{
    public AchievementGrid achievementGridGrid;

    public override void ShowUI()
    {
        this.gameObject.SetActive(true);
        List<AchievementData> achievementList=new List<AchievementData>();
        foreach(AchievementData data in AchievementTable.itemDataList.Values)
        {
            // Star achievements are left out of this list; OnClickStarReward covers them through
            // the star reward popup.
            if (data.achievementType != AchievementData.AchievementType.Star)
            achievementList.Add(data);
        }
        // Orders by achievement type only. List.Sort is not stable, so achievements that share a
        // type keep no guaranteed order.
        achievementList.Sort((x, y) =>
        {
            if (x.achievementType < y.achievementType)
            {
                return -1;
            }
            else if (x.achievementType > y.achievementType)
            {
                return 1;
            }
            return 0;
        });
        achievementGridGrid.UpdateList(achievementList,0, false);
    }

    public override void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickStarReward()
    {
        EarthKeeperPopupUI.ShowStarRewardPopup(LobbyUIManager.Instance.uiCamera.transform);
    }

    public override void Refresh()
    {
        achievementGridGrid.Refresh();
    }
   
}
