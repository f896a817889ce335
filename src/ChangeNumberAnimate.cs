using UnityEngine;

/// <summary>
/// Counts the attached UILabel from the number it shows to a new one over m_changeValueTime
/// seconds, scaled by m_prefixPlaySpeed. The label starts at 0.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ChangeNumberAnimate : MonoBehaviour {
	private double prevValue;

	private double currentValue;

	private double nextValue;

	private float m_changeValueTime = 0.4f;

	private bool m_isChangeValue;

	private float m_changeValueTimer;

	private float m_prefixPlaySpeed = 1f;

	private bool m_isPlaying;

	private UILabel uiLabel;

	public float PrefixPlaySpeed {
		set { m_prefixPlaySpeed = value; }
	}

	void Awake()
	{
		uiLabel = GetComponent<UILabel>();
		_SetLabel(currentValue);
	}

	public void Update()
	{
		if( m_isPlaying && m_isChangeValue )
		{
			m_changeValueTimer += Time.deltaTime * m_prefixPlaySpeed;

			// Example: counting 100 to 300, timer 0.1 of time 0.4 shows 150.
			float rate = Mathf.Min(m_changeValueTimer / m_changeValueTime, 1f);
			currentValue = prevValue + (nextValue - prevValue) * rate;
			_SetLabel(currentValue);

			if( rate >= 1f )
			{
				m_isChangeValue = false;
				m_isPlaying = false;
			}
		}
	}

	/// <summary>
	/// Resumes a count that is still pending; does nothing otherwise.
	/// </summary>
	public void Play()
	{
		if( m_isChangeValue )
		{
			m_isPlaying = true;
		}
	}

	/// <summary>
	/// Starts counting from the number shown now to value. A value equal to the one already
	/// counted to, or shown, changes nothing, so the count does not restart.
	/// </summary>
	public void SetValue( double value )
	{
		if( ( m_isChangeValue && nextValue == value ) || ( !m_isChangeValue && currentValue == value ) )
			return;

		prevValue = currentValue;
		nextValue = value;

		m_isChangeValue = true;
		m_changeValueTimer = 0f;
		m_isPlaying = true;
	}

	/// <summary>
	/// Shows value at once. With isSetValue the count stops there too, so the next SetValue counts
	/// from it; without, only the text changes.
	/// </summary>
	public void SetText( double value, bool isSetValue )
	{
		if( isSetValue )
		{
			prevValue = value;
			currentValue = value;
			nextValue = value;

			m_isChangeValue = false;
			m_isPlaying = false;
		}
		_SetLabel(value);
	}

	void _SetLabel( double value )
	{
		uiLabel.text = string.Format("{0}", System.Math.Round(value));
	}
}
