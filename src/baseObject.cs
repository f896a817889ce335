using UnityEngine;

/// <summary>
/// Base of every battle object (TObject, WeaponObject, BulletObject): whether it is active and
/// whether it is paused. Each subclass passes a time scale on to its own animations.
/// </summary>
public class baseObject : MonoBehaviour
{
	protected bool m_isActive = false;
	public bool isActive { get { return m_isActive; } }

	protected bool m_isPause = false;

	public virtual void SetTimeScale(float timeScale)
	{
	}
}
