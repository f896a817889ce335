using UnityEngine;

/// <summary>
/// One entry of an AlignTools row: tells how much room its GameObject takes along the row, from
/// the NGUI widget on it. A label takes its printed text's size, any other widget its own size;
/// both are multiplied by the transform's local scale.
/// </summary>
public class AlignItem : MonoBehaviour
{
	public float GetSize(bool vertical)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null)
		{
			return 0f;
		}

		Vector3 scale = transform.localScale;
		if (widget is UILabel)
		{
			Vector2 printed = ((UILabel)widget).printedSize;
			return vertical ? printed.y * scale.y : printed.x * scale.x;
		}
		return vertical ? widget.height * scale.y : widget.width * scale.x;
	}
}
