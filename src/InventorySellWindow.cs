/*
 * Sell window that keeps the list of units picked for sale and shows only those units in its grid.
 * Sell messages add or remove units, and each change redraws the team list, shows the help text
 * when the list is empty and updates the total gold. SellUnits finds the highest grade unit, with
 * ties going to the higher level, and for grade 4 or above asks yes or no first; Sell then shows a
 * price popup, and only its confirm callback calls RequestSell. A successful server reply clears
 * the list and refreshes the lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InventorySellWindow : InventoryScrollWindow
{
    /// <summary>
    /// Holds no duplicates because AddSellUnit checks Contains first. ShowUI, HideUI, ResetPosition
    /// and a successful sale clear it.
    /// </summary>
    public List<Unit> sellList = new List<Unit>();
    public GameObject helpText;
    public TweenPosition showMove;
    public UILabel sellGoldText;

    /// <summary>
    /// No unit is ever marked as equipped in this window's grid.
    /// </summary>
    public override bool CheckEquipInventoryItem(ListDataBase inventoryItem)
    {
        return false;
    }
    public override void RefreshScrollItems()
    {
        inventoryGrid.UpdateData(GetShowInventoryItem());
    }

    /// <summary>
    /// Replaces the base window's OnEnable, so the sell window takes the sell messages and not the
    /// main and sub selection.
    /// </summary>
    void OnEnable()
    {
        UIMessageManager.AddReceiver(OnUIMessage);
    }

    void OnDisable()
    {
        UIMessageManager.RemoveReceiver(OnUIMessage);
    }

    void OnUIMessage(UIMessageID messageID, object[] param)
    {
        switch (messageID)
        {
            case UIMessageID.MyTeamAddSellUnit:
                AddSellUnit((Unit)param[0]);
                break;
            case UIMessageID.MyTeamRemoveSellUnit:
                RemoveSellUnit((Unit)param[0]);
                break;
        }
    }

    /// <summary>
    /// Adding a unit that is already listed leaves the list unchanged but still refreshes the team
    /// list, the help text and the gold text.
    /// </summary>
    public void AddSellUnit(Unit unit)
    {
        if (sellList.Contains(unit) == false)
        {
            sellList.Add(unit);
        }

        myTeam.RefreshScrollItems();

        helpText.SetActive(sellList.Count == 0);

        _UpdateSellGoldText();
    }

    /// <summary>
    /// Removing a unit that is not listed changes nothing in the list, but the refreshes still run.
    /// </summary>
    public void RemoveSellUnit(Unit unit)
    {
        if (sellList.Contains(unit) == true)
        {
            sellList.Remove(unit);
        }

        myTeam.RefreshScrollItems();

        helpText.SetActive(sellList.Count == 0);

        _UpdateSellGoldText();
    }
    private void _UpdateSellGoldText()
    {
        sellGoldText.text = string.Format("{0}", _calcSellGold());
    }

    public override bool CheckSellInventoryItem(ListDataBase inventoryItem)
    {
        return true;
    }


    /// <summary>
    /// Sums GetSellPrice over the list, so prices 100 and 250 give 350, and an empty list gives 0.
    /// </summary>
    private int _calcSellGold()
    {
        int sellGold = 0;
        for (int i = 0; i < sellList.Count; ++i)
        {
            sellGold += sellList[i].GetSellPrice();
        }
        return sellGold;
    }

    /// <summary>
    /// The last unit that beats the current pick on grade, or on level at equal grade, is chosen.
    /// For units (grade 3, level 10), (grade 4, level 2) and (grade 4, level 5), the third is
    /// chosen. An empty list returns before any popup.
    /// </summary>
    public void SellUnits()
    {
        Unit highPriceUnit = null;
        for (int i = 0; i < sellList.Count; ++i)
        {
            if (highPriceUnit == null || highPriceUnit.GetGrade() < sellList[i].GetGrade() || (highPriceUnit.GetGrade() == sellList[i].GetGrade() && highPriceUnit.level < sellList[i].level))
            {
                highPriceUnit = sellList[i];
            }
        }

        if (highPriceUnit == null)
            return;

        // Refuses a sale that would leave no units. With 3 owned and 3 selected, 3 - 3 = 0 and the
        // warning shows.
        if (User.myInfo.hasUnits.Count - sellList.Count < 1)
        {
            InfoPopup.ShowWarningPopup(LangPack.Get("LeastOneUnit"), true);
        }
        else
        {
            // Grade 4 or above first shows a yes/no popup naming the grade, and Sell runs only
            // from its yes callback.
            if (highPriceUnit.GetGrade() >= 4)
            {
                EarthKeeperPopupUI.ShowYesNoPopup(string.Format(LangPack.Get("SellWarningMessage"), highPriceUnit.GetGrade()), () => {
                    this.Sell(highPriceUnit);
                }, null, LobbyUIManager.Instance.uiCamera.transform);
            }
            else
            {
                this.Sell(highPriceUnit);
            }
        }
    }
    private void Sell(Unit highPriceUnit)
    {
        // Several units show the top unit's name and the count; a single unit shows its name and
        // level. Both popups show the total from _calcSellGold, and their cancel callbacks do
        // nothing.
        if (sellList.Count > 1)
        {
            EarthKeeperPopupUI.ShowPricePopup(string.Format(LangPack.Get("SellUnitsMessage"), highPriceUnit.GetUnitName(), sellList.Count), Wealth.WealthType.gold, _calcSellGold(), () => {
                RequestSell();
            }, () => {
                
            }, LobbyUIManager.Instance.transform);
        }
        else
        {
            EarthKeeperPopupUI.ShowPricePopup(string.Format(LangPack.Get("CharacterSell"), highPriceUnit.GetUnitName(), highPriceUnit.level), Wealth.WealthType.gold, _calcSellGold(), () => {
                RequestSell();
            }, () => {
                
            }, LobbyUIManager.Instance.transform);
        }
    }

    private void RequestSell()
    {
        // On an Ok HTTP status the reply's "success" flag picks between the success path and the
        // error popup. Any other status shows the connection error popup and keeps sellList.
        Unit.SellUnits(sellList, (httpStatus, result) => 
        {
            if (httpStatus == HttpManager.HttpStatus.Ok)
            {
                bool ok = result.GetBoolean("success");
                int status = result.GetInt("status");

                if (ok)
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString());
                    // The list is cleared before the help text, the gold text and the team list
                    // redraw, so all of them show an empty selection.
                    sellList.Clear();
                    helpText.SetActive(sellList.Count == 0);
                    _UpdateSellGoldText();

                    LobbyUIManager.Instance.Refresh();
                    myTeam.RefreshScrollItems();

                    // Each popup shows only when its list is not empty, so a sale can show both.
                    List<Achievement> clearedAchievements = User.myInfo.GetClearAchievements();
                    List<Mission> clearedMissions = User.myInfo.GetClearMissions();
                    if (clearedAchievements.Count > 0)
                    {
                        EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
                    }
                    if (clearedMissions.Count > 0)
                    {
                        EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
                    }
                }
                else
                {
                    // The message comes from an "error" object or from the first entry of an
                    // "error" list; if neither is present the warning shows an empty string.
                    string error = string.Empty;
                    if (result.GetJSONObject("error") != null)
                    {
                        error = result.GetJSONObject("error").GetString("message");
                    }
                    else if (result.GetJSONList("error") != null)
                    {
                        List<JSONObject> errors = result.GetJSONList("error");
                        if (errors.Count > 0)
                        {
                            error = errors[0].GetString("message");
                        }
                    }

                    InfoPopup.ShowWarningPopup(error, true);
                }
            }
            else
            {
                ConnectErrorPopup.Show(string.Empty, null, null);
            }
        });
    }

    /// <summary>
    /// Lists only the sellList units, in list order and unsorted. As a side effect it drops from
    /// sellList any unit that is now equipped, in a second loop so the first loop's indexes stay
    /// valid.
    /// </summary>
    public override List<ListDataBase> GetShowInventoryItem()
    {
        List<ListDataBase> showingList = new List<ListDataBase>();

        List<Unit> removeList = new List<Unit>();
        for (int i = 0; i < sellList.Count; ++i)
        {
            if (User.myInfo.equipSlot.CheckUnitEquip(sellList[i]) == false)
            {
                showingList.Add(sellList[i]);
            }
            else
            {
                removeList.Add(sellList[i]);
            }
        }
        for (int i = 0; i < removeList.Count; ++i)
        {
            sellList.Remove(removeList[i]);
        }

        return showingList;
    }

    /// <summary>
    /// base.ShowUI already fills the grid from the previous sellList; the list is then cleared and
    /// UpdateList redraws the grid empty. The filter is set to Sell only after both of these.
    /// </summary>
    public override void ShowUI()
    {
        base.ShowUI();
        sellList.Clear();
        if (unitSortUI != null)
        {
            unitSortUI.Refresh();
        }
        inventoryGrid.UpdateList(GetShowInventoryItem());

        helpText.SetActive(sellList.Count == 0);

        _UpdateSellGoldText();

        m_filterType = FilterType.Sell;
        showMove.Play(true);
    }

    /// <summary>
    /// Clears the selection and plays the tween backward.
    /// </summary>
    public override void HideUI()
    {
        sellList.Clear();
        showMove.Play(false);
    }

    /// <summary>
    /// Also moves the window to world height 999.
    /// </summary>
    public void ResetPosition()
    {
        sellList.Clear();
        showMove.Play(false);
        transform.position = new Vector3(0, 999, 0);
    }
}
