using UnityEngine;

/// <summary>
/// Shows a number as a row of digit quads, one MeshRenderer a digit place, whose material shows
/// one cell of a digit sheet: offsets[d] is the sheet's texture offset of digit d. The digits are
/// centred on this transform, space apart.
/// </summary>
public class UINumberLabel : MonoBehaviour
{
	public MeshRenderer[] numbers;
	public float space = 1f;
	public Vector2[] offsets;

	/// <summary>
	/// Uses the first as many quads as value has digits and hides the rest; value must not be
	/// negative and have no more digits than there are quads.
	/// </summary>
	public void SetValue(int value)
	{
		string digits = value.ToString();

		// Example: 3 digits with space 1 sit at -1, 0 and 1.
		float start = -(digits.Length - 1) * space * 0.5f;
		for (int i = 0; i < numbers.Length; i++)
		{
			if (i < digits.Length)
			{
				numbers[i].gameObject.SetActive(true);
				numbers[i].material.mainTextureOffset = offsets[digits[i] - '0'];

				Vector3 position = numbers[i].transform.localPosition;
				position.x = start + i * space;
				numbers[i].transform.localPosition = position;
			}
			else
			{
				numbers[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetAlpha(float alpha)
	{
		for (int i = 0; i < numbers.Length; i++)
		{
			Color color = numbers[i].material.color;
			color.a = alpha;
			numbers[i].material.color = color;
		}
	}
}
