/*
 * Animates a UITextureSlider on the same GameObject from one value to another over a set time,
 * using linear interpolation driven from Update. ChangeValue records the shown value as the start
 * and the new value as the target, resets the timer and starts playing. Update then advances the
 * timer, scaled by the play speed, and writes each interpolated value to the slider until the time
 * runs out. At that point it snaps to the target and stops. SetValue and ResetValue jump straight
 * to a value and cancel any pending change. The slider is looked up in Awake, so the methods that
 * write to it should run only after that.
 */
using UnityEngine;

public class ChangeUITextureSliderAnimate : MonoBehaviour {
	private	float prevValue;
	
	private float currentValue;
	
	private float nextValue;
	
	private float m_changeValueTime = 0.4f;
	
	private bool m_isChangeValue;
	
	private float m_changeValueTimer;
	
	private float m_prefixPlaySpeed = 1f;
	
	private bool m_isPlaying;
	
	private UITextureSlider uiSlider;
	
	public float PrevValue {
		get { return prevValue; }
	}
	
	public float CurrentValue {
		get { return currentValue; }
	}
	
	public float NextValue {
		get { return nextValue; }
	}
	
	public bool IsChangeValue {
		get { return m_isChangeValue; }
	}
	
	public float ChangeValueTime {
		get { return m_changeValueTime; }
		set { m_changeValueTime = value; }
	}
	
	public float PrefixPlaySpeed {
		set { m_prefixPlaySpeed = value; }
	}
	
	public bool IsPlaying {
		get { return m_isPlaying; }
	}

	void Awake()
	{
		uiSlider = GetComponent<UITextureSlider>();
	}
	
	public void Update()
	{
		if( m_isPlaying && m_isChangeValue )
		{
			// The timer is reset to exactly zero by ChangeValue, so the first playing frame only
			// starts the clock and leaves the slider unchanged.
			if( m_changeValueTimer == 0f )
			{
				m_changeValueTimer += Time.deltaTime*m_prefixPlaySpeed;
			}
			else if( m_changeValueTimer < m_changeValueTime )
			{
				m_changeValueTimer += Time.deltaTime*m_prefixPlaySpeed;
				
				// Example: with a time of 0.4 and a timer of 0.1, rate is 0.25, so a change from
				// 20 to 60 shows 30. The clamp handles a frame whose delta pushes the timer past
				// the time.
				float rate = m_changeValueTimer / m_changeValueTime;
				
				if( rate > 1f )
				{
					rate = 1f;
				}
				
				currentValue = prevValue + (nextValue-prevValue) * rate; 
				
				_SetSliderValue();
			}
			else 
			{
				// The last step writes the exact target rather than an interpolated value, so
				// float drift cannot leave the slider short.
				currentValue = nextValue;
				_SetSliderValue();
				
				m_isChangeValue = false;	
				m_isPlaying = false;
			}
		}	
	}
	public void Play()
	{
		// Play only resumes a change that is still pending; once one has finished or was cancelled
		// by SetValue, Play does nothing.
		if(m_isChangeValue == true)
		{
			m_isPlaying = true;
			
			gameObject.SetActive( true );
		}
	}
	
	public void Stop()
	{
		m_isPlaying = false;
	}
	
	public void SetValue( float value )
	{
		nextValue = value;	
		// prevValue keeps the value shown before the jump, even though nothing is animated.
		prevValue = currentValue;
		
		currentValue = nextValue;
		
		_SetSliderValue();
		
		m_isChangeValue = false;
		m_isPlaying = false;
	}
	
	//	에니메이션을 통해서 값을 변화시킨다.
	public void ChangeValue( float value )
	{
		// A request that changes nothing is ignored: either the same target as the change in
		// progress, or, when idle, the value already shown.
		if( ( m_isChangeValue && nextValue == value ) || ( !m_isChangeValue && currentValue == value ) )
			return;
		
		nextValue = value;	
		prevValue = currentValue;
		
		m_isChangeValue = true;
		m_changeValueTimer = 0f;
		m_isPlaying = true;
	}
	
	public void ChangeValue( float value, float time )
	{
		if( ( m_isChangeValue && nextValue == value ) || ( !m_isChangeValue && currentValue == value ) )
			return;
		
		nextValue = value;	
		prevValue = currentValue;
		
		m_isChangeValue = true;
		m_changeValueTimer = 0f;
		// This overwrites the stored duration, so later one-argument ChangeValue calls also use
		// it.
		m_changeValueTime = time;
		m_isPlaying = true;
	}
	
	// animation time
	public void SetAnimationTime( float time )
	{
		m_changeValueTime = time;
	}

	public void ResetValue()
	{
		prevValue = 0;
		currentValue = 0;
		
		_SetSliderValue();
		
		m_isChangeValue = false;
	}

	void _SetSliderValue(){
		uiSlider.SetValue (currentValue);
	}
}
