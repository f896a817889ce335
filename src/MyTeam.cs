using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The my-team screen: the team's unit slots, the team's own inventory window and the sell window
/// beside it. A unit dropped on a slot is put in the team; with a unit to level up (levelUpUnit, from
/// the status popup) the list offers materials for it (fusion materials once it is at its maximum
/// level).
/// </summary>
public class MyTeam : LobbyUI
{
    public InventoryScrollWindow inventoryScrollWindow;
    public InventorySellWindow unitSellWindow;
    public UnitSlot[] unitSlots;

    /// <summary>The unit the next ShowUI picks for levelling up; null shows the plain team list.</summary>
    public Unit levelUpUnit { get; set; }

    void OnEnable()
    {
        UIMessageManager.AddReceiver(OnUIMessage);
    }

    void OnDisable()
    {
        UIMessageManager.RemoveReceiver(OnUIMessage);
    }

    public override void ShowUI()
    {
        unitSellWindow.gameObject.SetActive(false);
        inventoryScrollWindow.SelectSubUnit(null, false, false);
        inventoryScrollWindow.SelectMainUnit(levelUpUnit, false, false);
        inventoryScrollWindow.SetFilterType(levelUpUnit == null ? InventoryScrollWindow.FilterType.None : levelUpUnit.isMaxLevel ? InventoryScrollWindow.FilterType.Fusion : InventoryScrollWindow.FilterType.Equip);
        inventoryScrollWindow.ShowUI();
        for (int i = 0; i < unitSlots.Length; i++)
        {
            unitSlots[i].ShowUI(User.myInfo.equipSlot.unitSlots[i]);
        }
    }

    public override void Refresh()
    {
        for (int i = 0; i < unitSlots.Length; i++)
        {
            unitSlots[i].SetUnitItem(User.myInfo.equipSlot.unitSlots[i]);
            unitSlots[i].Refresh();
        }
        inventoryScrollWindow.Refresh();
        unitSellWindow.Refresh();
    }

    /// <summary>
    /// Rebuilds both lists, so a unit picked for sale is marked in the team list and shown in the
    /// sell list.
    /// </summary>
    public void RefreshScrollItems()
    {
        inventoryScrollWindow.RefreshScrollItems();
        unitSellWindow.RefreshScrollItems();
    }

    /// <summary>
    /// A unit dropped on a slot's drag handle (param: the unit, the handle) goes in that slot; the
    /// unit that was there takes the dropped unit's old slot, if it had one.
    /// </summary>
    void OnUIMessage(UIMessageID messageID, object[] param)
    {
        if (messageID != UIMessageID.MyTeamDropItem || !(param[0] is Unit))
            return;

        for (int i = 0; i < unitSlots.Length; i++)
        {
            if (unitSlots[i].lobbyDragUI != (LobbyDragUI)param[1])
                continue;

            // A slot not bought yet takes no unit.
            if (i >= User.myInfo.equipSlot.slotNumber)
            {
                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
                return;
            }

            Unit unit = (Unit)param[0];
            List<int> slotIds = new List<int> { i };
            List<Unit> units = new List<Unit> { unit };
            int from = User.myInfo.equipSlot.GetUnitEquipSlotIndex(unit);
            if (from != -1 && from != i)
            {
                slotIds.Add(from);
                units.Add(User.myInfo.equipSlot.unitSlots[i]);
            }
            EquipSlot.EquipUnit(slotIds, units, (HttpManager.HttpStatus httpStatus, JSONObject result) => OnAnswer(httpStatus, result));
            return;
        }
    }

    /// <summary>
    /// Levels the chosen unit up with the chosen material, or fuses the two when the unit is at its
    /// maximum level, and shows the level-up effect with the unit as it was.
    /// </summary>
    public void OnClickLevelUp()
    {
        Unit baseUnit = inventoryScrollWindow.mainSelectUnit;
        Unit material = inventoryScrollWindow.subSelectUnit;
        if (baseUnit == null || material == null)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
            return;
        }

        Unit before = new Unit(baseUnit);
        if (inventoryScrollWindow.currentFilterType == InventoryScrollWindow.FilterType.Fusion)
        {
            Unit.CombineUnit(baseUnit, material, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
            {
                if (OnAnswer(httpStatus, result))
                {
                    levelUpUnit = User.myInfo.hasUnits[result.GetJSONObject("takeUnit").GetInt("id")];
                    ShowUI();
                    LobbyUIManager.Instance.lobbyPopupUI.ShowPopup(LobbyPopupUI.PopupType.LevelUpEffect, before, material, levelUpUnit);
                }
            });
        }
        else
        {
            Unit.EarnExp(baseUnit, material, (HttpManager.HttpStatus httpStatus, JSONObject result) =>
            {
                if (OnAnswer(httpStatus, result))
                {
                    levelUpUnit = baseUnit;
                    ShowUI();
                    LobbyUIManager.Instance.lobbyPopupUI.ShowPopup(LobbyPopupUI.PopupType.LevelUpEffect, before);
                }
            });
        }
    }

    /// <summary>
    /// Opens the sell window and lets taps on the team list pick units for sale; a second tap closes
    /// it again.
    /// </summary>
    public void OnClickSell()
    {
        if (inventoryScrollWindow.currentFilterType == InventoryScrollWindow.FilterType.Sell)
        {
            levelUpUnit = null;
            ShowUI();
            return;
        }

        inventoryScrollWindow.SelectMainUnit(null, false, false);
        unitSellWindow.gameObject.SetActive(true);
        unitSellWindow.ShowUI();
        inventoryScrollWindow.SetFilterType(InventoryScrollWindow.FilterType.Sell);
    }

    // Redraws the lobby after an accepted request; shows why a request was refused.
    bool OnAnswer(HttpManager.HttpStatus httpStatus, JSONObject result)
    {
        if (httpStatus != HttpManager.HttpStatus.Ok)
        {
            ConnectErrorPopup.Show();
            return false;
        }
        if (!result.GetBoolean("success"))
        {
            InfoPopup.ShowWarningPopup(LobbyUIManager.GetErrorMessage(result), true);
            return false;
        }
        LobbyUIManager.Instance.Refresh();
        return true;
    }
}
