using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the scrolling lists: one row, a copy of itemPrefab, per entry, placed under this object
/// cellHeight apart from the top down, inside the clipping panel (mPanel) that scrolls them. Rows are
/// kept and refilled when the data changes; rows left over are hidden.
/// </summary>
public class ListGridBase : MonoBehaviour
{
	public ListObjectBase itemPrefab;
	public float cellHeight = 100f;

	private List<ListDataBase> m_datas = new List<ListDataBase>();
	private List<ListObjectBase> m_items = new List<ListObjectBase>();

	private UIPanel m_panel;
	private Vector3 m_panelStartPos;
	private Vector2 m_clipStartOffset;

	/// <summary>
	/// The panel on this object or above it, and where it stood before any scrolling.
	/// </summary>
	protected UIPanel mPanel
	{
		get
		{
			if (m_panel == null)
			{
				m_panel = NGUITools.FindInParents<UIPanel>(gameObject);
				// NGUI gives widgets that have no panel one of their own.
				if (m_panel == null)
					m_panel = gameObject.AddComponent<UIPanel>();
				m_panelStartPos = m_panel.transform.localPosition;
				m_clipStartOffset = m_panel.clipOffset;
			}
			return m_panel;
		}
	}

	protected Transform mPanelTrans { get { return mPanel.transform; } }

	/// <summary>
	/// Shows datas, one row each, and puts row index at the top of the panel at once.
	/// </summary>
	public void setData(List<ListDataBase> datas, int index)
	{
		m_datas = datas;
		LoadItems();
		MovePanel(ScrollOf(index, 0f));
	}

	/// <summary>
	/// Refills the rows with datas; -1 leaves the panel where it is, any other index scrolls to it.
	/// </summary>
	public virtual void UpdateData(List<ListDataBase> datas, int index = 0)
	{
		m_datas = datas;
		LoadItems();
		if (index != -1)
			SetSelectedIndex(index);
	}

	/// <summary>
	/// Lets every shown row load its entry again (texts and images).
	/// </summary>
	public void setAllItemImgLoad()
	{
		for (int i = 0; i < m_items.Count; i++)
		{
			if (m_items[i].gameObject.activeSelf)
				m_items[i].setLoad();
		}
	}

	/// <summary>
	/// Springs the panel so that row index, moved down by offset, is at the top.
	/// </summary>
	public void SetSelectedIndex(int index, float offset = 0f, float strength = 13f)
	{
		UIPanel panel = mPanel;
		SpringPanel.Begin(panel.gameObject, m_panelStartPos + new Vector3(0f, ScrollOf(index, offset), 0f), strength);
	}

	/// <summary>
	/// How far the panel moves up to show row index at the top, kept within the rows' height.
	/// </summary>
	private float ScrollOf(int index, float offset)
	{
		float max = Mathf.Max(0f, m_datas.Count * cellHeight - mPanel.baseClipRegion.w);
		return Mathf.Clamp(index * cellHeight + offset, 0f, max);
	}

	private void MovePanel(float y)
	{
		UIPanel panel = mPanel;
		SpringPanel spring = panel.GetComponent<SpringPanel>();
		if (spring != null)
			spring.enabled = false;
		panel.transform.localPosition = m_panelStartPos + new Vector3(0f, y, 0f);
		panel.clipOffset = new Vector2(m_clipStartOffset.x, m_clipStartOffset.y - y);
	}

	private void LoadItems()
	{
		for (int i = 0; i < m_datas.Count; i++)
		{
			if (i == m_items.Count)
			{
				ListObjectBase item = (ListObjectBase)Instantiate(itemPrefab);
				item.gameObject.name = itemPrefab.name + i;
				item.transform.parent = transform;
				item.transform.localPosition = new Vector3(0f, -cellHeight * i, 0f);
				item.transform.localRotation = Quaternion.identity;
				item.transform.localScale = Vector3.one;
				m_items.Add(item);
			}
			m_items[i].index = i;
			m_items[i].data = m_datas[i];
			m_items[i].gameObject.SetActive(true);
			m_items[i].setLoad();
		}
		for (int i = m_datas.Count; i < m_items.Count; i++)
		{
			m_items[i].gameObject.SetActive(false);
		}
	}
}
