using UnityEngine;

/// <summary>
/// The battle speed button: each click steps Time.timeScale to the next of timeScales, round and
/// round. It owns the game's time scale in a stage: the pause holds it at 0 and gives back the
/// chosen speed afterwards, and hiding the button at the stage's end returns to the first speed.
/// </summary>
public class TimeScaleButton : MonoBehaviour
{
	private static TimeScaleButton s_instance;
	public static TimeScaleButton Instance { get { return s_instance; } }

	public float[] timeScales = { 1f, 2f };
	public UILabel speedLabel;

	private UIButton m_button;
	private int m_timeScaleIndex = 0;

	private bool m_isPause = false;
	private bool m_buttonEnabled;

	void Awake()
	{
		s_instance = this;
		m_button = GetComponent<UIButton>();
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	void Start()
	{
		_ApplyTimeScale();
	}

	public void OnClickButton()
	{
		if (m_isPause) { return; }

		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		m_timeScaleIndex = (m_timeScaleIndex + 1) % timeScales.Length;
		_ApplyTimeScale();
	}

	public void SetPause(bool pause)
	{
		// Repeated calls with the same value are ignored, so the state saved on pause is kept.
		if (m_isPause != pause)
		{
			m_isPause = pause;
			if (pause)
			{
				m_buttonEnabled = m_button.isEnabled;
				m_button.isEnabled = false;
				Time.timeScale = 0f;
			}
			else
			{
				m_button.isEnabled = m_buttonEnabled;
				_ApplyTimeScale();
			}
		}
	}

	public void HideButton()
	{
		m_timeScaleIndex = 0;
		_ApplyTimeScale();
		gameObject.SetActive(false);
	}

	private void _ApplyTimeScale()
	{
		if (!m_isPause)
		{
			Time.timeScale = timeScales[m_timeScaleIndex];
		}
		speedLabel.text = string.Format("x{0}", timeScales[m_timeScaleIndex]);
	}
}
