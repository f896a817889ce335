/*
 * Base panel for LobbyPopupUI: empty virtual show, hide and refresh hooks for subclasses, taking
 * up to three untyped parameters, plus a lazily cached Transform.
 */
using UnityEngine;

public class LobbyUI : MonoBehaviour
{
    #region Property
    protected Transform m_cachedTransform;

    public Transform cachedTransform { get { if (m_cachedTransform == null) { m_cachedTransform = transform; } return m_cachedTransform; } }
    #endregion
    #region Method

    public virtual void ShowUI(object param1, object param2, object param3)
    {
    }

    public virtual void ShowUI(object param1, object param2)
    {
    }

    public virtual void ShowUI(object param)
    {
    }

    public virtual void ShowUI()
    {
    }

    public virtual void HideUI()
    {
    }

    public virtual void Refresh()
    {
    }
    #endregion
}
