/*
 * Draws one unit slot in the collection screen. SetUnitItem or Refresh routes through _ApplyData,
 * which hides the slot for a null unit. Otherwise it reads the player's collected-unit dictionary
 * to decide the collected and new states, then fills stars, the selection marker, the thumbnail
 * and the back panel. Units with an id above 1000 use the enemy styling. Clicking asks the owning
 * window to select the unit unless it is already the selected one.
 */
using UnityEngine;

public class CollectUnitItemObject : LobbyUI
{
    private CollectUnitScrollWindow m_CollectUnitScrollWindow;
    private UnitData m_CollectUnitItem;
    private UISprite[] m_gradeStars;
    public AlignTools starAlignTool;
    public UITexture unitTexture;
    public UISprite frontPanel;
    public UISprite backPanel;
    public SelectUI selectUI;
    public UISprite newIcon;

    public int itemid;

    public bool isUseGrayIcon = true;

    /// <summary>
    /// Cached by _ApplyData; OnClickItem reads m_select, so it only reflects the state at the last
    /// apply.
    /// </summary>
    private bool m_select;
    private bool m_collect;
    private bool m_isNew;

    public CollectUnitScrollWindow CollectUnitScrollWindow { get { return m_CollectUnitScrollWindow; } }
    public UnitData CollectUnitItem { get { return m_CollectUnitItem; } }

    /// <summary>
    /// Caches one UISprite per aligned star, so starAlignTool must be assigned before Awake and
    /// each star needs a UISprite.
    /// </summary>
    void Awake()
    {
        m_gradeStars = new UISprite[starAlignTool.AlignItems.Count];
        for(int i = 0; i < m_gradeStars.Length; ++i)
        {
            m_gradeStars[i] = starAlignTool.AlignItems[i].gameObject.GetComponent<UISprite>();
        }
    }

    public void SetUnitItem(CollectUnitScrollWindow CollectUnitScrollWindow, UnitData CollectUnitItem)
    {
        m_CollectUnitScrollWindow = CollectUnitScrollWindow;
        m_CollectUnitItem = CollectUnitItem;


        if (m_CollectUnitItem != null)
        {
            itemid = m_CollectUnitItem.unitID;
        }
        else
        {
            // -1 marks an empty slot.
            itemid = -1;
        }

        // The slot shares the window's selectObject so that the selection marker is the window's
        // own object.
        if (selectUI && m_CollectUnitScrollWindow!=null)
        {
            selectUI.selectObject = m_CollectUnitScrollWindow.selectObject;
        }
        _ApplyData();

    }

    public override void ShowUI()
    {
        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }

    public override void HideUI()
    {
        if (this.gameObject.activeSelf == true)
        {
            this.gameObject.SetActive(false);
        }
    }

    public override void Refresh()
    {
        _ApplyData();
    }

    private void _ApplyData()
    {
        if (m_CollectUnitItem != null)
        {
            ShowUI();
            m_select = m_CollectUnitScrollWindow != null && CollectUnitItem != null && m_CollectUnitScrollWindow.mainSelectUnit == CollectUnitItem;
            // The dictionary value for a collected id is the new flag, so only collected units can
            // show the new icon.
            m_collect = CollectUnitItem != null && User.myInfo.unitCollectIds.ContainsKey(CollectUnitItem.unitID);

            if (m_collect)
                m_isNew = User.myInfo.unitCollectIds[CollectUnitItem.unitID];
            else
                m_isNew = false;

            if (newIcon)
                newIcon.gameObject.SetActive(m_isNew);

            // Ids above 1000 go to _ApplyEnemyUnitData, and the rest go to _ApplyUnitData.
            if (m_CollectUnitItem.unitID > 1000)
            {
                _ApplyEnemyUnitData(m_CollectUnitItem);
            }
            else
            {
                _ApplyUnitData(m_CollectUnitItem);
            }
        }
        else
        {
            HideUI();
        }
    }

    private void _ApplyUnitData(UnitData unitData)
    {
        if(unitData != null)
        {
            int grade = unitData.grade;
            // The first grade stars are shown and the rest hidden. For example, grade 3 with five
            // stars shows 0–2 and hides 3–4. A grade above the star count shows all of them, and
            // the second loop then does nothing.
            for (int i = 0; i < grade && i < m_gradeStars.Length; ++i)
            {
                m_gradeStars[i].gameObject.SetActive(true);
                m_gradeStars[i].spriteName = "star_medium";
            }
            for (int i = grade; i < m_gradeStars.Length; ++i)
            {
                m_gradeStars[i].gameObject.SetActive(false);
            }
            starAlignTool.SetAllign();
            starAlignTool.SetAllign();

            if (selectUI != null)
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

            // Grade is reused as a sprite suffix: above 5 gives 6, 4 or 5 gives 45, and anything
            // lower gives 123. Grade 4 therefore selects "collect_cha_45".
            grade = grade > 5 ? 6 : grade > 3 ? 45 : 123;
            // With isUseGrayIcon off, uncollected units still get the colour thumbnail and graded
            // panel.
            if (m_collect || !isUseGrayIcon)
            {
                unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitData.model, unitData.skin));
                backPanel.spriteName = string.Format("collect_cha_{0}", grade);
            }
            else
            {
                unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail_gray/{0}_{1}", unitData.model, unitData.skin));
                backPanel.spriteName = "collect_cha_gray";
            }

        }
    }

    private void _ApplyEnemyUnitData(UnitData unitData)
    {
        if (unitData != null)
        {
            int grade = unitData.grade;
            for (int i = 0; i < grade && i < m_gradeStars.Length; ++i)
            {
                m_gradeStars[i].gameObject.SetActive(true);
                m_gradeStars[i].spriteName = "star_medium_red";
            }
            for (int i = grade; i < m_gradeStars.Length; ++i)
            {
                m_gradeStars[i].gameObject.SetActive(false);
            }
            starAlignTool.SetAllign();

            if (selectUI != null)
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

            // Enemy suffix: grade 5 and up gives 56, anything lower gives 1234. Grade 3 therefore
            // selects "collect_enemy_1234".
            grade = grade > 4 ? 56 : 1234;
            // Unlike the player-unit path, isUseGrayIcon is not consulted here; uncollected
            // enemies are always gray.
            if (m_collect)
            {
                unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail/{0}_{1}", unitData.model, unitData.skin));
                backPanel.spriteName = string.Format("collect_enemy_{0}", grade);
            }
            else
            {
                unitTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture_Character, string.Format("Character/thumbnail_gray/{0}_{1}", unitData.model, unitData.skin));
                backPanel.spriteName = "collect_cha_gray";
            }

        }
    }

    public void OnClickItem()
    {
        // With no window set, the click plays no sound and does nothing.
        if (m_CollectUnitScrollWindow != null)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_scout.ToString());
            // Reselecting the already selected unit is skipped, although the sound still plays.
            if (!m_select)
                m_CollectUnitScrollWindow.SelectMainUnit(m_CollectUnitItem, true, true);
        }
    }
}
