/*
 * Builds, filters and sorts the list of the player's units shown in a lobby inventory grid, using
 * the filter type and the sort choice held by unitSortUI. A main and a sub selected unit are kept;
 * the Equip and Fusion filters read the main one, and outside the None filter the sub one decides
 * what counts as equipped. While the component is enabled it listens for main and sub slot
 * messages, and each change can redraw the grid in one of three ways. ShowUI and Refresh also
 * write a count label that compares the number of owned units with 99 and sizes its background to
 * the text.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryScrollWindow : LobbyUI
{
    public InventoryScrollWindow() {
    }

    public bool m_isNewCheck;
    public InventoryGrid inventoryGrid;


    protected bool m_isShow;
    /// <summary>
    /// Starts as None, the enum's first member, so a fresh window lists every player unit until
    /// SetFilterType changes it.
    /// </summary>
    protected FilterType m_filterType;

    public FilterType currentFilterType
    {
        get
        {
            return m_filterType;
        }
    }
    public LobbyDragItemUI dragObject;
    public SkeletonAnimation selectObject;

    protected Unit m_mainSelectUnit;
    protected Unit m_subSelectUnit;

    public UnitSortUI unitSortUI;
    public UILabel countLabel;
    public UISprite countLabelBG;

    public MyTeam myTeam;
    public Unit mainSelectUnit
    {
        get
        {
            return m_mainSelectUnit;
        }
    }
    public Unit subSelectUnit
    {
        get
        {
            return m_subSelectUnit;
        }
    }

    /// <summary>
    /// The selection is stored on every call, and a null unit clears it. The grid redraws only when
    /// isShow is true: refresh without changeItem calls inventoryGrid.Refresh(-1), refresh with
    /// changeItem goes through the overridable RefreshScrollItems, and no refresh rebuilds the list
    /// and passes it to UpdateList. Under the Equip and Fusion filters the main unit decides which
    /// units are listed, so changing it changes the rebuilt list.
    /// </summary>
    public void SelectMainUnit(Unit unitItem, bool refresh, bool isShow, bool changeItem = false)
    {
        int _id = unitItem == null ? -1 : unitItem.id;
        m_mainSelectUnit = unitItem;
        if (isShow)
        {
            if (refresh)
            {
                if (changeItem == false)
                {
                    inventoryGrid.Refresh(-1);
                }
                else
                {
                    RefreshScrollItems();
                }
            }
            else
            {
                inventoryGrid.UpdateList(GetShowInventoryItem());
            }
        }
    }

    /// <summary>
    /// Same redraw paths as SelectMainUnit. The sub selection decides what CheckEquipInventoryItem
    /// reports whenever the filter is not None.
    /// </summary>
    public void SelectSubUnit(Unit unitItem, bool refresh, bool isShow, bool changeItem = false)
    {
        int _id = unitItem == null ? -1 : unitItem.id;
        m_subSelectUnit = unitItem;
        if (isShow)
        {
            if (refresh)
            {
                if (changeItem == false)
                {
                    inventoryGrid.Refresh(-1);
                }
                else
                {
                    RefreshScrollItems();
                }
            }
            else
            {
                inventoryGrid.UpdateList(GetShowInventoryItem());
            }
        }
    }

    /// <summary>
    /// The receiver is registered only while the component is enabled, and OnDisable removes it
    /// again, so a hidden or disabled window gets no slot messages.
    /// </summary>
    void OnEnable()
    {
        UIMessageManager.AddReceiver(OnUIMessage);
    }

    void OnDisable()
    {
        UIMessageManager.RemoveReceiver(OnUIMessage);
    }

    /// <summary>
    /// A tapped unit (param: the unit) becomes the main or the sub selection, and the list redraws
    /// its marks.
    /// </summary>
    void OnUIMessage(UIMessageID messageID, object[] param)
    {
        switch (messageID)
        {
            case UIMessageID.MyRoomChangeMainSlot:
                // param[0] must be a Unit or null; null clears the selection, and any other type
                // makes the cast throw.
                SelectMainUnit((Unit)param[0], true, true);
                break;
            case UIMessageID.MyRoomChangeSubSlot:
                SelectSubUnit((Unit)param[0], true, true);
                break;
        }
    }

    /// <summary>
    /// The sort UI is refreshed before the list is built because the comparator in
    /// GetShowInventoryItem reads unitSortUI.sortItem and sortType.
    /// </summary>
    public override void ShowUI()
    {
        base.ShowUI();
        if (unitSortUI != null)
        {
            unitSortUI.Refresh();
        }

        // Only a selectObject that is a child of this window is moved, to local height 9999.
        if (selectObject && selectObject.transform.parent == transform)
        {
            selectObject.transform.localPosition = new Vector3(0, 9999, 0);
        }
        inventoryGrid.UpdateList(GetShowInventoryItem());

        if (countLabel != null)
        {
            // Over 99 units the count is wrapped in a red color tag, otherwise a green one. With
            // 120 units the text is "[ff0000]120[-] / 99"; with 40 it uses [1ee81e].
            if (User.myInfo.hasUnits.Count > 99)
                countLabel.text = string.Format("[ff0000]{0}[-] / {1}", User.myInfo.hasUnits.Count, 99);
            else
                countLabel.text = string.Format("[1ee81e]{0}[-] / {1}", User.myInfo.hasUnits.Count, 99);

            if (countLabelBG)
            {
                // The background width is the printed text width plus two font sizes. A printed
                // width of 80 with font size 20 gives 120.
                countLabelBG.width = Mathf.RoundToInt(countLabel.printedSize.x + countLabel.fontSize * 2);
            }
        }
    }


    /// <summary>
    /// Returns true and rebuilds the grid through UpdateList only when the filter actually changes;
    /// passing the current filter does nothing and returns false.
    /// </summary>
    public virtual bool SetFilterType(FilterType filterType)
    {
        if (m_filterType != filterType)
        {
            this.m_filterType = filterType;
            this.inventoryGrid.UpdateList(GetShowInventoryItem());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the list and hands it to UpdateData, not UpdateList. SelectMainUnit, SelectSubUnit
    /// and Refresh all reach this through the virtual call, so an override changes all of them.
    /// </summary>
    public virtual void RefreshScrollItems()
    {
        inventoryGrid.UpdateData(GetShowInventoryItem());
    }

    public virtual void SortItem()
    {
        inventoryGrid.UpdateData(GetShowInventoryItem());
    }

    /// <summary>
    /// True only for a Unit that is in the sell window's sellList; any other item gives false.
    /// Needs myTeam and its unitSellWindow to be set.
    /// </summary>
    public virtual bool CheckSellInventoryItem(ListDataBase inventoryItem)
    {
        if (inventoryItem is Unit)
        {
            return myTeam.unitSellWindow.sellList.Contains(inventoryItem as Unit);
        }
        return false;
    }

    /// <summary>
    /// Under the None filter a unit counts as equipped when it is one of the first six equip slots.
    /// Under every other filter it counts only when it is the sub selected unit. Items that are not
    /// Units always give false.
    /// </summary>
    public virtual bool CheckEquipInventoryItem(ListDataBase inventoryItem)
    {
        Unit _unitItem = null;
        if (inventoryItem is Unit)
        {
            _unitItem = inventoryItem as Unit;
        }

        if (_unitItem != null)
        {
            if (m_filterType == FilterType.None)
            {
                // Reads slot indexes 0 to 5, so unitSlots must hold at least six entries.
                for (int i = 0; i < 6; ++i)
                {
                    Unit unit = User.myInfo.equipSlot.unitSlots[i];
                    if (_unitItem == unit)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (_unitItem == subSelectUnit)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a new list on each call. Every filter skips units whose unitGroup is not Player, and
    /// Equip, Fusion and Sell also skip equipped units.
    /// </summary>
    public virtual List<ListDataBase> GetShowInventoryItem()
    {
        List<ListDataBase> showingList = new List<ListDataBase>();

        switch (m_filterType)
        {
            case FilterType.Equip:
                foreach (Unit unit in User.myInfo.hasUnits.Values)
                {
                    if (User.myInfo.equipSlot.CheckUnitEquip(unit) == false && unit.unitGroup == Unit.UnitGroup.Player)
                    {
                        showingList.Add(unit);
                    }
                }
                // The main selected unit is left out of the Equip list even when it is unequipped.
                if (m_mainSelectUnit != null && showingList.Contains(m_mainSelectUnit))
                {
                    showingList.Remove(m_mainSelectUnit);
                }
                break;

            case FilterType.Sell:
                foreach (Unit unit in User.myInfo.hasUnits.Values)
                {
                    if (User.myInfo.equipSlot.CheckUnitEquip(unit) == false && unit.unitGroup == Unit.UnitGroup.Player)
                    {
                        showingList.Add(unit);
                    }
                }
                break;

            // With no main selection the Fusion list stays empty. Otherwise it holds unequipped
            // player units that have the main unit's grade and are at max level, minus the main
            // unit itself.
            case FilterType.Fusion:
                if (m_mainSelectUnit != null)
                {
                    foreach (Unit unit in User.myInfo.hasUnits.Values)
                    {
                        if (User.myInfo.equipSlot.CheckUnitEquip(unit) == false && unit.unitGroup == Unit.UnitGroup.Player && unit.GetGrade() == m_mainSelectUnit.GetGrade() && unit.isMaxLevel == true)
                        {
                            showingList.Add(unit);
                        }
                    }
                    if (showingList.Contains(m_mainSelectUnit))
                    {
                        showingList.Remove(m_mainSelectUnit);
                    }
                }
                break;

            // Covers FilterType.None, which lists player units whether equipped or not.
            default:
                foreach (Unit unit in User.myInfo.hasUnits.Values)
                {
                    if (unit.unitGroup == Unit.UnitGroup.Player)
                    {
                        showingList.Add(unit);
                    }
                }
                break;
        }

        if (showingList != null)
        {
            // Compares on the key chosen in unitSortUI, ascending, and breaks ties by unitID, then
            // flips the result for Descending. For a Level sort with two level 5 units whose
            // unitIDs are 3 and 7, the result is -1, and Descending turns it into 1, so unitID 7
            // comes first. A pair that is not two Units compares as 0. unitSortUI must be set
            // whenever two or more units are sorted.
            showingList.Sort((x, y) =>
            {
                if (x is Unit && y is Unit)
                {
                    int result = 0;

                    switch (unitSortUI.sortItem)
                    {
                        case UnitSortUI.SortItem.Grade:
                            if ((x as Unit).GetGrade() < (y as Unit).GetGrade())
                            {
                                result = -1;
                            }
                            else if ((x as Unit).GetGrade() > (y as Unit).GetGrade())
                            {
                                result = 1;
                            }
                            break;

                        case UnitSortUI.SortItem.Level:
                            if ((x as Unit).level < (y as Unit).level)
                            {
                                result = -1;
                            }
                            else if ((x as Unit).level > (y as Unit).level)
                            {
                                result = 1;
                            }
                            break;

                        case UnitSortUI.SortItem.Recent:
                            // Compares creation time in ticks, so ascending puts the oldest unit
                            // first.
                            if ((x as Unit).dateCreated.Ticks < (y as Unit).dateCreated.Ticks)
                            {
                                result = -1;
                            }
                            else if ((x as Unit).dateCreated.Ticks > (y as Unit).dateCreated.Ticks)
                            {
                                result = 1;
                            }
                            break;

                        case UnitSortUI.SortItem.UnitType:
                            if ((x as Unit).GetUnitType() < (y as Unit).GetUnitType())
                            {
                                result = -1;
                            }
                            else if ((x as Unit).GetUnitType() > (y as Unit).GetUnitType())
                            {
                                result = 1;
                            }
                            break;
                    }

                    // The unitID tie-break keeps equal keys in a fixed order, because List.Sort
                    // does not keep the input order for equal items.
                    if (result == 0)
                    {
                        if ((x as Unit).unitID < (y as Unit).unitID)
                        {
                            result = -1;
                        }
                        else if ((x as Unit).unitID > (y as Unit).unitID)
                        {
                            result = 1;
                        }
                    }

                    // Only 1 and -1 are swapped; a 0 result stays 0.
                    if (unitSortUI.sortType == UnitSortUI.SortType.Descending)
                    {
                        if (result == 1)
                        {
                            result = -1;
                        }
                        else if (result == -1)
                        {
                            result = 1;
                        }
                    }

                    return result;
                }
                return 0;
            });
        }
        return showingList;
    }

    public enum FilterType
    {
        /// <summary>
        /// None is the default filter and lists every player unit, including equipped ones.
        /// </summary>
        None,
        /// <summary>
        /// Unequipped player units, without the main selection.
        /// </summary>
        Equip,
        /// <summary>
        /// Unequipped max-level player units of the main unit's grade; empty with no main unit.
        /// </summary>
        Fusion,
        /// <summary>
        /// Unequipped player units, main selection included.
        /// </summary>
        Sell,
    }

    public delegate void InventoryScrollWindowEventListner(ListDataBase inventoryItem);

    /// <summary>
    /// Calls the overridable RefreshScrollItems, which uses UpdateData, and then writes the same
    /// count label and background width as ShowUI.
    /// </summary>
    public virtual void Refresh()
    {
        RefreshScrollItems();
        if (countLabel != null)
        {
            if (User.myInfo.hasUnits.Count > 99)
                countLabel.text = string.Format("[ff0000]{0}[-] / {1}", User.myInfo.hasUnits.Count, 99);
            else
                countLabel.text = string.Format("[1ee81e]{0}[-] / {1}", User.myInfo.hasUnits.Count, 99);
            if (countLabelBG != null)
            {
                countLabelBG.width = Mathf.RoundToInt(countLabel.printedSize.x + countLabel.fontSize * 2);
            }
        }
    }
}
