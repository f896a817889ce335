/*
 * Shows a selection marker: ShowUI moves selectObject under this UI at its origin and plays its
 * animation once, and HideUI deactivates the marker.
 */
using UnityEngine;
using Spine;

public class SelectUI : LobbyUI
{
	public SkeletonAnimation selectObject;	
	protected Transform m_cachedSelectObjTransform;	
	/// <summary>
	/// Cached on first read; stays null while selectObject is unassigned.
	/// </summary>
	public Transform cachedSelectObjTransform
	{
		get
		{
			if(m_cachedSelectObjTransform == null && selectObject != null)
			{
				m_cachedSelectObjTransform = selectObject.transform;
			}
			return m_cachedSelectObjTransform;
		}
	}

	private bool m_isShow = false;

	public override void ShowUI()
	{
		if (!m_isShow)
		{
			gameObject.SetActive(true);
			cachedSelectObjTransform.parent = cachedTransform;
			cachedSelectObjTransform.localPosition = Vector3.zero;
			selectObject.state.SetAnimation(0, "animation", false);
			m_isShow = true;
		}
	}

	public override void HideUI()
	{
		if (m_isShow)
		{
			gameObject.SetActive(false);
			m_isShow = false;
		}
	}

	public override void Refresh()
	{		
	}
}
