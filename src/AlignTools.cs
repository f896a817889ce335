using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out the active entries of AlignItems one after another, in list order, along a row (left
/// to right) or a column (top to bottom), spacing apart. The whole run is placed against this
/// transform's origin: starting at it, centred on it or ending at it. Entries are expected to be
/// children of this transform; only their x (row) or y (column) is changed.
/// </summary>
public class AlignTools : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Align
	{
		Start,
		Center,
		End,
	}

	public List<AlignItem> AlignItems = new List<AlignItem>();
	public Arrangement arrangement = Arrangement.Horizontal;
	public Align align = Align.Center;
	public float spacing = 0f;

	/// <summary>
	/// Call after changing the entries' contents (text, sprite size) or showing or hiding some, so
	/// the row is measured as it now is. Hidden entries take no room.
	/// </summary>
	public void SetAllign()
	{
		bool vertical = arrangement == Arrangement.Vertical;

		float total = 0f;
		int count = 0;
		for (int i = 0; i < AlignItems.Count; i++)
		{
			if (AlignItems[i].gameObject.activeSelf)
			{
				total += AlignItems[i].GetSize(vertical);
				count++;
			}
		}
		if (count > 1)
		{
			total += spacing * (count - 1);
		}

		// Example: two entries 20 and 40 wide with spacing 10, centred, run from -35 to 35, so
		// their centres are -25 and 15.
		float pos = 0f;
		switch (align)
		{
		case Align.Center:
			pos = -total * 0.5f;
			break;
		case Align.End:
			pos = -total;
			break;
		}

		for (int i = 0; i < AlignItems.Count; i++)
		{
			if (!AlignItems[i].gameObject.activeSelf)
			{
				continue;
			}

			float size = AlignItems[i].GetSize(vertical);
			float center = pos + size * 0.5f;

			Transform itemTransform = AlignItems[i].transform;
			Vector3 position = itemTransform.localPosition;
			if (vertical)
			{
				position.y = -center;
			}
			else
			{
				position.x = center;
			}
			itemTransform.localPosition = position;

			pos += size + spacing;
		}
	}
}
