/*
 * Base for placed item effects. A factory loads the prefab named after the item's type and sets
 * its damage, and ShowItem places it. Subclasses use the delayDamage and delayHide coroutines to
 * call Attack and HideItem later. Attack does nothing here, and HideItem parks the object out of
 * view at y 9999.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ItemObject : MonoBehaviour
{
    public enum ItemType
    {
        None = 0,
        StopTime,
        FireBall,
        WindStorm,
        Nuclear,
        DefenseAura,
        AttackAura
    }

    public TObject.CampType targetType;
    public float range;
    public float damage;
    public bool isPowful;

    protected bool m_isShow;

    private Transform m_cachedTransform;
    protected Vector3 m_targetPosition;

    public bool isShow
    {
        get { return m_isShow; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
            {
                m_cachedTransform = this.transform;
            }

            return m_cachedTransform;
        }
    }

    public static ItemObject CreateItemObject(Item activeItem)
    {
        // The id is cast to ItemType and its name forms the path; for example, id 2 gives
        // "Item/FireBall". An id with no enum member gives its number instead.
        GameObject itemObjectPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "Item/" + (ItemType)activeItem.itemId);
        if (itemObjectPrefab != null)
        {
            GameObject item = Instantiate(itemObjectPrefab) as GameObject;
            ItemObject itemObject = item.GetComponent<ItemObject>();
            itemObject.damage = activeItem.itemData.value;
            return itemObject;
        }
        // Returns null when no prefab exists under that path, so callers must check.
        return null;
    }

    public virtual void ShowItem(Vector3 position)
    {
        // Every shown item is moved to z -100, and this adjusted position is what m_targetPosition
        // holds for later attacks.
        position.z = -100f;
        cachedTransform.transform.position = position;

        m_targetPosition = position;

        m_isShow = true;
    }

    public virtual void ShowItem(TObject target, Vector3 position)
    {
        // This overload also aims at the camp of the given unit.
        targetType = target.currentCamp;

        position.z = -100f;
        cachedTransform.transform.position = position;

        m_targetPosition = position;
        
        m_isShow = true;
    }

    protected IEnumerator delayDamage(float time)
    {
        yield return new WaitForSeconds(time);

        Attack();
    }

    protected IEnumerator delayHide(float time)
    {
        yield return new WaitForSeconds(time);

        HideItem();
    }

    public virtual void Attack()
    {

    }

    public virtual void HideItem()
    {
        m_isShow = false;

        cachedTransform.transform.position = new Vector3(0f, 9999f, 0f);
    }
}
