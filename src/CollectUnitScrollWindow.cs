/*
 * Collection browser that lists either the player's unit types or the enemy types in a
 * CollectUnitGrid, sorted by grade and then id. A pair of tabs switches between the two lists.
 * Picking a unit through SelectMainUnit feeds UnitInfoUI and redraws the grid. ShowUI always
 * returns to the player tab with nothing selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectUnitScrollWindow : LobbyUI
{
    public delegate void CollectUnitScrollWindowEventListner(UnitData CollectUnitItem);

    public enum FilterType
    {
        Player, Enemy
    }

    public CollectUnitGrid CollectUnitGrid;

    /// <summary>
    /// Decides which table GetShowCollectUnitItem reads; it changes only through ShowUI and
    /// SetFilterType.
    /// </summary>
    private FilterType m_filterType;
    bool m_isShow = false;

    public SkeletonAnimation selectObject;

    private UnitData m_mainSelectUnit;
    public FilterType currentFilterType
    {
        get
        {
            return m_filterType;
        }
    }
    public UnitData mainSelectUnit
    {
        get
        {
            return m_mainSelectUnit;
        }
    }

    public UnitInfoUI unitInfoUI;
    public GameObject helpMessage;
    /// <summary>
    /// Index 0 is the player tab icon and index 1 is the enemy tab icon; each swaps between its on
    /// and off sprite.
    /// </summary>
    public UISprite[] filterIcons;

    public void SelectMainUnit( UnitData unitItem, bool refresh, bool isShow)
    {
        m_mainSelectUnit = unitItem;
        if (isShow)
        {


            // A unit missing from the user's collection, or no unit at all, is passed to
            // UnitInfoUI as empty.
            bool isEmpty = unitItem == null ? true : !User.myInfo.unitCollectIds.ContainsKey(unitItem.unitID);
            unitInfoUI.ShowUI(unitItem, 25, isEmpty);


            // The help text stands in for the info panel while nothing is selected.
            helpMessage.SetActive(m_mainSelectUnit == null);

            // Redraws the grid after the selection changes, without rebuilding its list.
            CollectUnitGrid.Refresh(-1);
        }
    }

    public override void ShowUI()
    {
        base.ShowUI();
        m_filterType = FilterType.Player;
        filterIcons[0].spriteName = "btn_earthkeeper_on";
        filterIcons[1].spriteName = "btn_enemy_off";
       

        // Parks the selection effect far off-screen so it shows on no cell.
        if (selectObject )
            selectObject.transform.localPosition = new Vector3(0, 9999, 0);
        
        SelectMainUnit(null, false,true);
        CollectUnitGrid.UpdateList(GetShowCollectUnitItem(), 0, false);
    }

    public void SetFilterType(FilterType filterType)
    {

        // Choosing the tab that is already active does nothing, so the list is not rebuilt.
        if (m_filterType != filterType)
        {
            m_filterType = filterType;
            CollectUnitGrid.UpdateList(GetShowCollectUnitItem(), 0, false);
            switch (m_filterType)
            {
                case FilterType.Player:
                    filterIcons[0].spriteName = "btn_earthkeeper_on";
                    filterIcons[1].spriteName = "btn_enemy_off";
                    break;

                case FilterType.Enemy:
                    filterIcons[0].spriteName = "btn_earthkeeper_off";
                    filterIcons[1].spriteName = "btn_enemy_on";
                    break;

            }
        }
    }



    public List<UnitData> GetShowCollectUnitItem()
    {
        List<UnitData> unitList = new List<UnitData>();

      

        if (unitList != null)
        {
            switch (m_filterType)
            {
                case FilterType.Player:
                    foreach (UnitData unitItem in UnitTable.playerUnitDataList.Values)
                    {
                        unitList.Add(unitItem);
                    }
                    break;
                case FilterType.Enemy:
                    foreach (UnitData unitItem in UnitTable.enemyUnitDataList.Values)
                    {
                        // Summon-type enemies are left out of the enemy tab.
                        if (unitItem.unitType != UnitData.UnitType.Summon)
                        {
                            unitList.Add(unitItem);
                        }
                    }
                    break;
            }

        }
        // Sorts by grade ascending, then unitID ascending: (grade 2, id 10), (grade 1, id 30),
        // (grade 2, id 5) come out as (1, 30), (2, 5), (2, 10).
        unitList.Sort((x, y) =>
        {
            if (x.grade < y.grade)
            {
                return -1;
            }
            else if (x.grade > y.grade)
            {
                return 1;
            }

            if (x.unitID < y.unitID)
            {
                return -1;
            }
            else if (x.unitID > y.unitID)
            {
                return 1;
            }
            return 0;
        });
        return unitList;
    }

    public override void Refresh()
    {
        CollectUnitGrid.Refresh(-1);
    }

    public void OnClickEarthKeeperTap()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        SetFilterType(FilterType.Player);
    }

    public void OnClickEnemyTap()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        SetFilterType(FilterType.Enemy);
    }
}
