/*
 * Shows the model of the unit being dragged in the lobby. SetDragItem replaces the current Spine
 * model with a new one for a Unit that has unitData, plays its looping idle animation and moves it
 * by the inverse of its "center" bone. For an item that is not a Unit it destroys the model, and
 * it activates the object in every case. HideUI destroys the model and deactivates the object, and
 * both destroy paths can unload unused assets when the unit prefab cache is trimmed.
 */
using UnityEngine;

public class LobbyDragItemUI : LobbyUI
{
    private ListDataBase m_inventoryItem;
    public Transform modelParent;
    public SkeletonAnimation model;
    public int drawOrder = 13;

    /// <summary>
    /// A null item keeps the current model, and so does a Unit with null unitData; ShowUI still
    /// runs in both cases.
    /// </summary>
    public void SetDragItem(ListDataBase item)
    {
        m_inventoryItem = item;
        if (m_inventoryItem != null)
        {
            if (m_inventoryItem is Unit)
            {
                Unit unit = m_inventoryItem as Unit;
                if (unit.unitData != null)
                {
                    // 기존에 가진 유닛 정보 삭제
                    if (model != null)
                    {
                        // DestroyImmediate removes the old model at once instead of at the end of
                        // the frame, before the new one is created under modelParent.
                        DestroyImmediate(model.gameObject);
                        model = null;
                    }

                    model = ResourcesManager.CreateUnit(unit.unitData, 14, modelParent, false);
                    if (model != null)
                    {
                        // Sets the layer on the model's root object only; child objects keep their
                        // own layers.
                        model.gameObject.layer = LayerMask.NameToLayer("FrontObject");
                        model.state.SetAnimation(0, "idle", true);
                        Spine.Bone bone = model.skeleton.FindBone("center");
                        if (bone != null)
                        {
                            // Shifts the model by the negative of the bone's X and Y, so a bone at
                            // (10, 40) gives a local position of (-10, -40).
                            model.transform.localPosition = new Vector3(-bone.X, -bone.Y, 0);
                        }
                    }
                }
            }
            else
            {
                if (model != null)
                {
                    DestroyImmediate(model.gameObject);
                    model = null;
                    // Unused assets are unloaded and a garbage collection is forced only when
                    // CleanCachedOverNumberOf returns true.
                    if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10) == true)
                    {
                        Resources.UnloadUnusedAssets();
                        System.GC.Collect();
                    }
                }
            }
        }
        ShowUI();
    }

    public override void ShowUI()
    {
        gameObject.SetActive(true);
    }

    public override void HideUI()
    {
        if (model != null)
        {
            DestroyImmediate(model.gameObject);
            model = null;
            if (ResourcesManager.CleanCachedOverNumberOf(AssetManager.AssetBundleType.Prefab_Unit, 10) == true)
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing; there is no state to redraw.
    /// </summary>
    public override void Refresh()
    {
    }
}
