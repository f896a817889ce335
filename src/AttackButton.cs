/*
 * Drives the player's attack button from the base camp's state. InitUI binds the camp and resets
 * the button's look. Each Update then polls the camp to do three things: disable the button and
 * drain a delay overlay while the camp is in its attack state, pass the charge ratio to a gauge,
 * and switch to a pulsing "full" sprite while the gauge is at max. SetPause saves and restores the
 * enabled state around a pause, and AttackFail plays a failure image unless it is already playing.
 */
using UnityEngine;

public class AttackButton : MonoBehaviour {
	
	private UIButton m_button;

	public UISprite delaySlider;
	public ChangeSliderAnimate attackPowerGauge;
	public AutoScaleAnimator attackFailImg;
	public AutoScaleAnimator buttonImg;		// 버튼 이미지

	/// <summary>
	/// Null until InitUI runs, so Update and OnClick do nothing before then.
	/// </summary>
	private BaseCampObject m_playerBaseCamp;

	private bool m_isPause;
	private bool m_isCoolTime;
	private bool m_buttonEnabled;
	/// <summary>
	/// These edge flags make the sprite swaps and the enable changes run once per change instead of
	/// every frame.
	/// </summary>
	private bool m_isFullCharge;

	void Awake()
	{
		m_button = GetComponent<UIButton>();
	}

	public void InitUI( BaseCampObject playerBaseCamp )
	{
		m_playerBaseCamp = playerBaseCamp;

		m_isCoolTime = false;
		m_isFullCharge = false;

		m_button.normalSprite = "btn_attack";
		buttonImg.GetComponent<UISprite>().spriteName = "btn_attack";
		buttonImg.Stop();

		m_button.isEnabled = true;

		delaySlider.fillAmount = 0;
	}

	public void Update()
	{
		if ( m_playerBaseCamp )
		{
			_CheckCoolTIme();
			_CheckChargeGauge();
			_CheckFullCharge();
		}
	}

	private void _CheckFullCharge()
	{
		if ( m_playerBaseCamp.baseCampObjectData.CheckMaxGauge() )
		{
			if ( !m_isFullCharge )
			{
				m_button.normalSprite = "btn_attack_full";
				buttonImg.GetComponent<UISprite>().spriteName = "btn_attack_full";
				buttonImg.Play( string.Empty );
				m_isFullCharge = true;
			}
		}
		else
		{
			if ( m_isFullCharge )
			{
				m_button.normalSprite = "btn_attack";
				buttonImg.GetComponent<UISprite>().spriteName = "btn_attack";
				buttonImg.Stop();
				m_isFullCharge = false;
			}
		}
	}

	private void _CheckChargeGauge()
	{
		attackPowerGauge.SetValue( m_playerBaseCamp.baseCampObjectData.currentAttackCharge / BaseCampObjectData.maxAttackCharge );
	}

	private void _CheckCoolTIme()
	{
		if ( m_playerBaseCamp.currentState == FSM_STATE.FSM_STATE_ID_ATTACK )
		{
			if ( !m_isCoolTime )
			{
				m_isCoolTime = true;
				m_button.isEnabled = false;
			}

			// The overlay shrinks as the attack animation plays: a track time of 0.3 against an
			// endTime of 1.2 gives 1 - 0.25 = 0.75. The clamp keeps the fill in 0..1 once the time
			// passes endTime.
			delaySlider.fillAmount = 1.0f - Mathf.Clamp( m_playerBaseCamp.modelAnimationManager.currentTrack.time / m_playerBaseCamp.modelAnimationManager.currentTrack.endTime, 0f, 1f );
		}
		else
		{
			if ( m_isCoolTime )
			{
				m_isCoolTime = false;
				m_button.isEnabled = true;
				delaySlider.fillAmount = 0.0f;
			}
		}
	}

	public void SetPause( bool pause )
	{
		if ( m_playerBaseCamp != null && m_isPause != pause )
		{
			if ( pause )
			{
				// Saves whether the cooldown had already disabled the button, so unpausing
				// restores that state instead of always enabling it.
				m_buttonEnabled = m_button.isEnabled;
				m_button.isEnabled = false;
			}
			else
			{
				m_button.isEnabled = m_buttonEnabled;
			}
			m_isPause = pause;
		}
	}

	// The button's tap: the player's base camp attacks; a failed attack comes back as AttackFail.
	void OnClick()
	{
		if ( m_playerBaseCamp ) m_playerBaseCamp.Attack();
	}

	public void AttackFail()
	{
		if ( attackFailImg.IsPlaying == false )
		{
			attackFailImg.Play( string.Empty );
		}
	}
}
