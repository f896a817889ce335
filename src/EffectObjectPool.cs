/*
 * Keeps a list of idle effect objects for each EffectType. Init or InitPVPMode pre-creates them,
 * and ShowObject takes the first idle one, or creates one, and removes it from its list.
 * EffectObject.HideObject returns it through DeactiveObject, which reparents it under the effect
 * root and lists it again. One pool is reachable at a time through Instance, set in Awake and
 * cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectObjectPool : MonoBehaviour {
    private static EffectObjectPool s_instance = null;
    public static EffectObjectPool Instance { get { return s_instance; } }

    private Dictionary<EffectType, List<EffectObject>> m_effectPool = new Dictionary<EffectType, List<EffectObject>>();
    public Transform effect { get; private set; }

    void OnDestroy() {
        s_instance = null;
    }

    void Awake() {
        s_instance = this;

        // Builds the child root that idle effects are parked under, with an identity local
        // transform.
        if (effect == null) {
            effect = new GameObject("2_Effects").transform;
            effect.transform.parent = this.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Coroutine that walks every EffectType from AttackAura up to MAX and pre-creates a count per
    /// type; types with no case get zero. The aura and storm counts depend on equip checks for the
    /// listed item ids.
    /// </summary>
    public IEnumerator Init() {
        int createCount = 0;

        EffectType effectType = EffectType.AttackAura;
        while (effectType < EffectType.MAX) {
            int cacheCount = 0;

            switch (effectType) {
                case EffectType.AttackAura:
                    if (User.myInfo.equipSlot.CheckItemEquip(2006)) {
                        cacheCount = 6;
                    } else {
                        cacheCount = 0;
                    }
                    break;
                case EffectType.DefenseAura:
                    if (User.myInfo.equipSlot.CheckItemEquip(2005)) {
                        cacheCount = 6;
                    } else {
                        cacheCount = 0;
                    }
                    break;
                case EffectType.ItemAura:
                    if (User.myInfo.equipSlot.CheckItemEquip(2005) || User.myInfo.equipSlot.CheckItemEquip(2006)) {
                        cacheCount = 1;
                    } else {
                        cacheCount = 0;
                    }
                    break;
                case EffectType.WindStorm:
                    if (User.myInfo.equipSlot.CheckItemEquip(2003)) {
                        cacheCount = 1;
                    } else {
                        cacheCount = 0;
                    }
                    break;
                case EffectType.TombStoneEffect:
                    cacheCount = 6;
                    break;
                case EffectType.DamageEffect:
                    cacheCount = 10;
                    break;
            }

            for (int i = 0; i < cacheCount; i++) {
                _CreateEffectObject(effectType);
                createCount++;

                // Yields one frame after every 20 creations so a large preload is spread over
                // frames; e.g. 22 creations yield once, after the 20th.
                if (createCount % 20 == 0) {
                    yield return null;
                }
            }

            effectType++;
        }
    }

    /// <summary>
    /// Same walk as Init, but the counts are fixed and do not depend on equipment.
    /// </summary>
    public IEnumerator InitPVPMode() {
        int createCount = 0;

        EffectType effectType = EffectType.AttackAura;
        while (effectType < EffectType.MAX) {
            int cacheCount = 0;

            switch (effectType) {
                case EffectType.AttackAura:
                    cacheCount = 6;
                    break;
                case EffectType.DefenseAura:
                    cacheCount = 6;
                    break;
                case EffectType.ItemAura:
                    cacheCount = 2;
                    break;
                case EffectType.WindStorm:
                    cacheCount = 2;
                    break;
                case EffectType.TombStoneEffect:
                    cacheCount = 10;
                    break;
                case EffectType.DamageEffect:
                    cacheCount = 10;
                    break;
            }

            for (int i = 0; i < cacheCount; i++) {
                _CreateEffectObject(effectType);
                createCount++;

                if (createCount % 20 == 0) {
                    yield return null;
                }
            }

            effectType++;
        }
    }
	
	public virtual EffectObject ShowObject(EffectType effectType, bool isCreate = true, EffectObject.endEventListner eventTrigger= null) {
		if (effectType == EffectType.None) {
			return null;
		}

		// The found object is still listed, and ActiveObject removes it before ShowObject runs, so
		// the next request gets a different one; a freshly created object is first listed by
		// _AddEffectObjectPool and also removed here.
		EffectObject effectObject = _GetEffectObject(effectType, isCreate);
		if(effectObject != null) {
            EffectObjectPool.Instance.ActiveObject(effectObject);
            effectObject.ShowObject(eventTrigger);
        }

        return effectObject;
	}

    public virtual EffectObject ShowObject(EffectType effectType, Transform parent, Vector3 localPosition, bool isCreate = true, EffectObject.endEventListner eventTrigger= null) {
        if (effectType == EffectType.None) {
            return null;
        }

        // Takes the object through the basic overload, then places it under parent at
        // localPosition.
        EffectObject effectObject = ShowObject(effectType, isCreate, eventTrigger);
        if(effectObject != null) {
            effectObject.transform.parent = parent;
            effectObject.transform.localPosition = localPosition;
        }
        return effectObject;
    }

    public virtual EffectObject ShowObject(EffectType effectType, Vector3 position, TObject owner,  bool isCreate = true, EffectObject.endEventListner eventTrigger= null) {
		if (effectType == EffectType.None) {
			return null;
		}

        EffectObject effectObject = ShowObject(effectType, isCreate, eventTrigger);
        if(effectObject != null) {
            // A fixed height replaces only y of the given position.
            if (effectObject.isFixedHeight) {
                position.y = effectObject.fixedHeight;
            }

            if (!effectObject.isFixedPosition) {
                effectObject.cachedTransform.position = position;
            } else {
                // The x offset is mirrored when the owner moves left, and z is the owner's z minus
                // 100; e.g. an owner at (5,2,0) with fixedPosition (1,0.5) moving Left gives
                // (4,2.5,-100).
                effectObject.cachedTransform.position = new Vector3(owner.cachedTransform.position.x + (effectObject.fixedPosition.x * (owner.currentMoveDir == TObject.MoveDir.Left ? -1 : 1)), owner.cachedTransform.position.y + effectObject.fixedPosition.y, owner.cachedTransform.position.z + -100f);
            }

            if (effectObject.isFixedRotate) {
                // The whole Euler vector is negated for a left-moving owner, e.g. (0,0,30) becomes
                // (0,0,-30).
                effectObject.cachedTransform.localRotation = Quaternion.Euler(effectObject.fixedRotate * (owner.currentMoveDir == TObject.MoveDir.Left ? -1 : 1));
            }
        }
        return effectObject;
	}

    private EffectObject _GetEffectObject(EffectType effectType, bool isCreate = true) {
        if (!m_effectPool.ContainsKey(effectType)) {
            m_effectPool.Add(effectType, new List<EffectObject>());
        }

        if (m_effectPool[effectType].Count > 0) {
            // Returns the first idle object without removing it, because the caller's ActiveObject
            // does that; with isCreate false, an empty list gives null.
            return m_effectPool[effectType][0];
        } else if (isCreate) {
            return _CreateEffectObject(effectType);
        }
        return null;
    }

    private EffectObject _CreateEffectObject(EffectType effectType) {
        EffectObject effectObject = EffectObject.CreateEffectObject(effectType);
        _AddEffectObjectPool(effectObject);

        return effectObject;
    }

    public void ActiveObject(EffectObject effectObject) {
        // Objects not in the list are ignored, so a second activation does nothing.
        if (m_effectPool[effectObject.effectType].Contains(effectObject)) {
            m_effectPool[effectObject.effectType].Remove(effectObject);
        }
    }

    public void DeactiveObject(EffectObject effectObject) {
        _AddEffectObjectPool(effectObject);
    }

    private void _AddEffectObjectPool(EffectObject effectObject) {
        if (effectObject != null) {
            // Parks the object under the effect root at local y 9999 with unit scale.
            effectObject.transform.parent = effect;
            effectObject.transform.localScale = Vector3.one;
            effectObject.transform.localPosition = new Vector3(0f, 9999f, 0f);

            if (!m_effectPool.ContainsKey(effectObject.effectType)) {
                m_effectPool.Add(effectObject.effectType, new List<EffectObject>());
            }

            // The Contains check keeps one entry per object even when it is deactivated twice.
            if (!m_effectPool[effectObject.effectType].Contains(effectObject)) {
                m_effectPool[effectObject.effectType].Add(effectObject);
            }
        }
    }
}
