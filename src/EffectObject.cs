/*
 * Base for pooled visual effects: it loads a prefab named after its EffectType and tracks whether
 * it is shown. On hide it hands itself to EffectObjectPool, or destroys its GameObject when no
 * pool instance exists. The pool reads the fixed height, position and rotation fields when placing
 * an effect beside an owner.
 */
using UnityEngine;

public class EffectObject : MonoBehaviour {
    protected Transform m_cachedTransform = null;
    public Transform cachedTransform {
        get {
            // Looks up transform once and reuses it on later reads.
            if (m_cachedTransform == null) {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    public EffectType effectType = EffectType.None;

    public delegate void endEventListner();
    protected endEventListner m_eventTrigger;

    protected bool m_isShow = false;

    public bool isFixedHeight = false;
    public float fixedHeight = 0f;

    public bool isFixedPosition = false;
    public Vector2 fixedPosition = Vector2.zero;
    public bool isFixedRotate = false;
    public Vector3 fixedRotate = Vector3.zero;

    public static EffectObject CreateEffectObject(EffectType effectType) {
        GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, string.Format("Effect/{0}", effectType.ToString()));

        EffectObject ret = null;
        // A missing prefab yields null, and the pool's add step skips null.
        if (prefab) {
            GameObject go = Object.Instantiate(prefab) as GameObject;
            ret = go.GetComponent<EffectObject>();
        }

        return ret;
    }

    public virtual void ShowObject(endEventListner eventTrigger = null) {
        m_isShow = true;
        m_eventTrigger = eventTrigger;
    }

    public virtual void HideObject() {
        // Only the first hide after a show deactivates, so a second hide does nothing.
        if (m_isShow) {
            m_isShow = false;
            DeactiveObject();
        }
    }

    public virtual void ActiveObject() {
        if (EffectObjectPool.Instance) {
            EffectObjectPool.Instance.ActiveObject(this);
        }
    }

    public virtual void DeactiveObject() {
        if (EffectObjectPool.Instance) {
            EffectObjectPool.Instance.DeactiveObject(this);
        } else {
            Object.DestroyObject(gameObject);
        }
    }
}
