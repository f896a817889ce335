using UnityEngine;

/// <summary>
/// One row of a ListGridBase. The grid hands it its entry (data) and its place in the list (index),
/// then calls setLoad, which each row class overrides to show the entry.
/// </summary>
public abstract class ListObjectBase : MonoBehaviour
{
	public ListDataBase data { get; set; }
	public int index { get; set; }

	public abstract void setLoad();
}
