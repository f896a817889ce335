/*
 * One inventory cell that shows either an Item or a Unit from a grid row, and forwards taps as UI
 * messages. SetUnitItem must run before any Refresh. It records the owning InventoryScrollWindow
 * and asks it whether this entry is the main selection, equipped, or marked for sale. It then
 * wires the shared select and drag objects and draws the cell. Unit entries get grade stars, a
 * status badge, level, a reinforcement sprite, grade-banded panels and a thumbnail; a null entry
 * hides the whole cell. What a tap does depends on the window's current filter.
 */
using UnityEngine;

public class InventoryItemObject : LobbyUI
{
    private InventoryScrollWindow m_inventoryScrollWindow;
    private ListDataBase m_inventoryItem;
    public AlignTools starAlignTool;
    /// <summary>
    /// The UISprite of each star under starAlignTool, filled once in Awake in the tool's item
    /// order.
    /// </summary>
    private UISprite[] m_gradeStars;

    public AlignTools levelInfoAlignTool;
    public UISprite maxLevelInfo;
    public UILabel unitLevelInfo;

    public UITexture unitTexture;
    public UISprite frontPanel;
    public UISprite backPanel;
    public UISprite infoIcon;
    public LobbyDragUI dragUI;
    public SelectUI selectUI;

    public UISprite equipIcon;

    /// <summary>
    /// Flags taken from the scroll window in SetUnitItem and read by _ApplyUnitData and
    /// OnClickItem.
    /// </summary>
    bool m_select=false;
    bool m_equip=false;
    bool m_sell = false;

    public InventoryScrollWindow inventoryScrollWindow
    {
        get
        {
            return m_inventoryScrollWindow;
        }
    }

    public ListDataBase inventoryItem
    {
        get
        {
            return m_inventoryItem;
        }
    }

    void Awake()
    {
        m_gradeStars = new UISprite[starAlignTool.AlignItems.Count];
        for (int i = 0; i < m_gradeStars.Length; i++)
        {
            m_gradeStars[i] = starAlignTool.AlignItems[i].gameObject.GetComponent<UISprite>();
        }
    }

    public void SetUnitItem(InventoryScrollWindow inventoryScrollWindow, ListDataBase inventoryItem)
    {
        this.m_inventoryScrollWindow = inventoryScrollWindow;
        // The entry counts as selected only when both the window and the item exist and the item
        // equals the window's mainSelectUnit.
        m_select = m_inventoryScrollWindow == null || inventoryItem == null ? false : m_inventoryScrollWindow.mainSelectUnit == inventoryItem;
        m_inventoryItem = inventoryItem;

        m_equip = m_inventoryScrollWindow == null ? false : m_inventoryScrollWindow.CheckEquipInventoryItem(inventoryItem);
        m_sell = m_inventoryScrollWindow == null ? false : m_inventoryScrollWindow.CheckSellInventoryItem(inventoryItem);
        
        // The select and drag helpers use the window's single shared objects, so every cell points
        // them at the same targets.
        if(selectUI)
        {
            selectUI.selectObject = this.m_inventoryScrollWindow.selectObject;
        }

        if (dragUI)
        {
            dragUI.dragTarget = m_inventoryScrollWindow.dragObject;
            dragUI.SetInventoryItem(m_inventoryItem);
        }

        _ApplyData();
    }


    public override void ShowUI()
    {
        if (!gameObject.activeSelf)
        {
           gameObject.SetActive(true);
        }
    }

    public override void HideUI()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public override void Refresh()
    {
        _ApplyData();
    }

    private void _ApplyData()
    {
        // Null slots come from row padding in the grid and are hidden.
        if (m_inventoryItem != null)
        {
            ShowUI();
            if (m_inventoryItem is Item)
            {
                if (maxLevelInfo != null)
                {
                    maxLevelInfo.gameObject.SetActive(false);
                }
            }
            else if (m_inventoryItem is Unit)
            {
                _ApplyUnitData((Unit)m_inventoryItem);
            }
        }
        else
        {
            HideUI();
        }
    }

    private void _ApplyUnitData(Unit unitItem)
    {
        if (unitItem != null && unitItem.unitData != null)
        {
            int grade = unitItem.GetGrade();
            // Stars up to grade are shown and the rest hidden: grade 3 with 6 stars shows stars 0
            // to 2 and hides 3 to 5. A grade beyond the star count shows all of them.
            for (int i = 0; i < grade && i < m_gradeStars.Length ; i++)
            {
                m_gradeStars[i].gameObject.SetActive(true);
            }
            for (int i = grade; i < m_gradeStars.Length; i++)
            {
                m_gradeStars[i].gameObject.SetActive(false);
            }
            starAlignTool.SetAllign();
            if(equipIcon)
            {
                // The badge appears for sale, equip or new, with that priority when more than one
                // applies.
                equipIcon.gameObject.SetActive(m_sell || m_equip || unitItem.isNew);
                if(equipIcon.gameObject.activeSelf)
                {
                    equipIcon.spriteName = m_sell ? "team_cha_sell" : m_equip ? "team_cha_use" : "team_cha_new";
                    equipIcon.MakePixelPerfect();
                }
            }
            if(selectUI)
            {
                if (m_select)
                {
                    
                    selectUI.ShowUI();
                }
                else
                {
                    selectUI.HideUI();
                }
            }

            unitLevelInfo.text = string.Format("{0}", unitItem.level);

            if (maxLevelInfo != null)
            {
                maxLevelInfo.gameObject.SetActive(true);
                // Uses a two-digit suffix: reinforcement 3 gives maxlevel_03.
                maxLevelInfo.spriteName = string.Format("maxlevel_{0:00}", unitItem.reinforcement);
            }

            // Grades fall into three panel styles: 6 and above use 6, 4 and 5 use 4, and anything
            // lower uses 1. So grade 5 gives team_cha_4 and team_cha_4_back.
            grade = grade > 5 ? 6 : grade > 3 ? 4 : 1;
            frontPanel.spriteName = string.Format("team_cha_{0}", grade);
            backPanel.spriteName = string.Format("team_cha_{0}_back", grade);


            infoIcon.spriteName = unitItem.GetUnitTypeIconName();
            unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitItem.unitData.model, unitItem.unitData.skin));
            unitTexture.MakePixelPerfect();


            if (levelInfoAlignTool != null)
            {
                levelInfoAlignTool.SetAllign();
            }
        }
    }

    public void OnClickItem()
    {
        // Taps are ignored until SetUnitItem has supplied a window.
        if (m_inventoryScrollWindow != null)
        {
            // With no filter, a tap asks to make this entry the main slot, unless it already is.
            if (m_inventoryScrollWindow.currentFilterType == InventoryScrollWindow.FilterType.None)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString());
                if (!m_select)
                {
                    UIMessageManager.SendUIMessage(UIMessageID.MyRoomChangeMainSlot, new object[] { m_inventoryItem });
                }
            }
            else if (m_inventoryScrollWindow.currentFilterType == InventoryScrollWindow.FilterType.Sell)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
                // In the sell filter, each tap toggles the entry in or out of the sell list.
                if (!m_sell)
                {
                    UIMessageManager.SendUIMessage(UIMessageID.MyTeamAddSellUnit, new object[] { m_inventoryItem });
                }
                else
                {
                    UIMessageManager.SendUIMessage(UIMessageID.MyTeamRemoveSellUnit, new object[] { m_inventoryItem });
                }
            }
            else
            {
                // Any other filter asks to put the entry in a sub slot, again only when it is not
                // already selected.
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString());
                if (!m_select)
                {
                    UIMessageManager.SendUIMessage(UIMessageID.MyRoomChangeSubSlot, new object[] { m_inventoryItem });
                }
            }
        }
    }

}
