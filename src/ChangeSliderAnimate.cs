using UnityEngine;

/// <summary>
/// Sets the attached UISlider's value and keeps it as CurrentValue; the NGUI slider counterpart of
/// ChangeUITextureSliderAnimate.
/// </summary>
[RequireComponent(typeof(UISlider))]
public class ChangeSliderAnimate : MonoBehaviour {
	private float currentValue;

	private UISlider uiSlider;

	public float CurrentValue {
		get { return currentValue; }
	}

	void Awake()
	{
		uiSlider = GetComponent<UISlider>();
	}

	/// <summary>
	/// Jumps to the value at once.
	/// </summary>
	public void SetValue( float value )
	{
		currentValue = value;

		uiSlider.value = currentValue;
	}
}
