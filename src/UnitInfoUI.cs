/*
 * Fills a unit info panel from UnitData: a spawned animated model, name, description, grade stars,
 * unit type and collected or locked markers. CreateUI instantiates the panel prefab under a parent
 * and calls ShowUI, which stores the data, depth and gray-scale flag and rebuilds everything
 * through _ApplyData. Each rebuild and each HideUI destroys the previous model. When
 * ResourcesManager.CleanCachedOverNumberOf returns true for the unit prefab cache with a limit of
 * 10, unused assets are also unloaded and a garbage collection is forced. Null data hides the
 * panel.
 */
using UnityEngine;

public class UnitInfoUI : MonoBehaviour
{
    public AlignTools starAlignTool;
    public Transform modelParent;
    public UILabel unitName;
    public UILabel unitDesc;
    public AlignTools unitType;
    public UISprite unitTypeIcon;
    public UILabel unitTypeLabel;
    public UISprite unitGetIcon;
    public GameObject lockIcon;
    public UITexture unitShadow;

    private SkeletonAnimation m_model;

    private UnitData m_unitData;
    /// <summary>
    /// Sorting depth; the spawned model is created one above it.
    /// </summary>
    private int m_depth;

    private bool m_isGrayScale = false;

    public static void CreateUI(UnitData unitData, Transform parent, Vector3 position, int depth)
    {
        GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/UnitInfo");
        // If the prefab is missing nothing is created; without a UnitInfoUI component the object
        // is created but left unfilled.
        if (prefab != null)
        {
            GameObject infoObj = (GameObject)Object.Instantiate(prefab);
            infoObj.transform.parent = parent;
            infoObj.transform.localPosition = position;
            infoObj.transform.localScale = Vector3.one;

            UnitInfoUI infoUI = infoObj.GetComponent<UnitInfoUI>();
            if (infoUI != null)
            {
                infoUI.ShowUI(unitData, depth);
            }
        }
    }

    public void ShowUI(UnitData unitData, int depth, bool isGrayScale = false)
    {
        // Showing the same non-null data again is skipped even if depth or the gray-scale flag
        // differ; null always goes through and hides the panel.
        if (unitData != null && m_unitData == unitData)
            return;

        m_unitData = unitData;
        m_depth = depth;
        m_isGrayScale = isGrayScale;
        _ApplyData();
    }

    public void HideUI()
    {
		// Clearing the data lets a later ShowUI with the same unit rebuild, but HideUI leaves the
		// panel object active.
		m_unitData = null;

        if (m_model != null)
        {
            // DestroyImmediate removes the model within this call, before the cache check below.
            DestroyImmediate(m_model.gameObject);
            m_model = null;

            if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }

    private void _ApplyData()
    {
        if(m_unitData != null)
        {
            // 보이기
            gameObject.SetActive(true);

            if(m_model != null)
            {
                DestroyImmediate(m_model.gameObject);
                m_model = null;

                if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10))
                {
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
            }

            string modelName = string.Empty;
            if (m_isGrayScale)
            {
                modelName = string.Format("Unit/{0}/{1}_gray", m_unitData.model, m_unitData.model);
            }
            else
            {
                modelName = string.Format("Unit/{0}/{1}", m_unitData.model, m_unitData.model);
            }
            // spawn
            m_model = ResourcesManager.CreateUnit(m_unitData, m_depth + 1, modelParent, m_isGrayScale);

            if (m_model != null)
            {
                m_model.gameObject.layer = gameObject.layer;
                m_model.state.SetAnimation(0, "idle", true);

                // data apply
                float size = 1;
                SkeletonRenderSize skeletonRenderSize = m_model.GetComponent<SkeletonRenderSize>();

                // A model without the size component keeps the default size.
                float halfSize = skeletonRenderSize ? skeletonRenderSize.modelHalfSize : size;
                // Large models have their shadow scale capped at 1.2: a half size of 2.0 gives
                // size 0.6 and a shadow scale of 1.2, while 1.0 keeps 1.0.
                if (skeletonRenderSize && skeletonRenderSize.modelHalfSize > 1.4f)
                {
                    size = 1.2f / skeletonRenderSize.modelHalfSize;
                    halfSize *= size;
                }

                if (unitShadow != null)
                {
                    unitShadow.transform.localScale = Vector3.one * halfSize;
                }
            }

            unitName.text = m_unitData.name;

            if (unitDesc != null)
            {
                unitDesc.text = m_unitData.descript;
            }

            int grade = m_unitData.grade;
            // Unit IDs above 1000 count as rare, which picks red stars, hides the collected icon
            // and shows the lock when the unit is uncollected.
            bool isRare = m_unitData.unitID > 1000;
            
            // The first grade stars are shown; each uses a sprite name if it has a UISprite, and
            // otherwise loads a texture into its UITexture.
            for (int i = 0; i < grade && i < starAlignTool.AlignItems.Count; i++)
            {
                starAlignTool.AlignItems[i].gameObject.SetActive(true);
                UISprite starSprite = starAlignTool.AlignItems[i].GetComponent<UISprite>();
                
                if(starSprite != null)
                {
                    starAlignTool.AlignItems[i].GetComponent<UISprite>().spriteName = isRare ? "star_medium_red" : "star_medium";
                }
                else
                {
                    UITexture starTexture = starAlignTool.AlignItems[i].GetComponent<UITexture>();
                    starTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture, string.Format("UITexture/{0}", isRare ? "star_medium_red" : "star_medium"));
                }
            }
            
            // The remaining stars are hidden; if grade reaches the item count, this loop does not
            // run.
            for (int i = grade; i < starAlignTool.AlignItems.Count; i++)
            {
                starAlignTool.AlignItems[i].gameObject.SetActive(false);
            }
            
            starAlignTool.SetAllign();
            
            if (unitType != null)
            {
                // A temporary Unit built from the ID supplies the type icon name and the type
                // text.
                Unit tempUnit = new Unit(m_unitData.unitID);
                unitTypeIcon.spriteName = tempUnit.GetUnitTypeIconName();
                unitTypeLabel.text = string.Format("{0}", tempUnit.GetUnitTypeText());
                
                unitType.SetAllign();
            }
            
            // With no user info, the unit counts as uncollected.
            if (User.myInfo != null && User.myInfo.unitCollectIds.ContainsKey(m_unitData.unitID))
            {
                if(isRare == false)
                {
                    if (unitGetIcon != null)
                    {
                        unitGetIcon.gameObject.SetActive(true);
                    }
                }
                if (lockIcon != null)
                {
                    lockIcon.SetActive(false);
                }
            }
            else
            {
                // An uncollected unit hides the collected icon and shows the lock only for rare
                // units.
                if (unitGetIcon != null)
                {
                    unitGetIcon.gameObject.SetActive(false);
                }
                if (lockIcon != null)
                {
                    lockIcon.SetActive(isRare);
                }
            }
        }
        else
        {
            // 안 보이기
            gameObject.SetActive(false);

            if (lockIcon != null)
            {
                lockIcon.SetActive(false);
            }
        }
    }
}
