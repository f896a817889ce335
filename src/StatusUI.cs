using UnityEngine;

/// <summary>
/// The player base camp's status: the resource store (amount over the cap, and a gauge), the
/// resource level, and the level-up button, which is on while a level up is possible.
/// </summary>
public class StatusUI : MonoBehaviour
{
	public UILabel resourceLabel;
	public UISprite resourceGauge;
	public UILabel levelLabel;
	public UIButton levelUpButton;

	private BaseCampObject m_playerBaseCamp;

	private bool m_isPause;
	private bool m_buttonEnabled;

	public void InitUI(BaseCampObject playerBaseCamp)
	{
		m_playerBaseCamp = playerBaseCamp;
		m_isPause = false;

		UpdateBaseCampInfo();
	}

	void Update()
	{
		// The store fills every frame, so the labels follow it.
		if (m_playerBaseCamp)
		{
			UpdateBaseCampInfo();
		}
	}

	public void UpdateBaseCampInfo()
	{
		BaseCampObjectData data = m_playerBaseCamp.baseCampObjectData;
		int maxResource = data.GetMaxResource();

		resourceLabel.text = string.Format("{0}/{1}", Mathf.FloorToInt(data.currentResource), maxResource);
		resourceGauge.fillAmount = data.currentResource / maxResource;
		levelLabel.text = string.Format("Lv.{0}", data.currentLevel + 1);

		// While paused the button stays off; the state to return to is kept by SetPause.
		if (!m_isPause)
		{
			levelUpButton.isEnabled = data.CheckPossibleToLeverUP();
		}
	}

	public void SetPause(bool pause)
	{
		// Repeated calls with the same value are ignored, so the state saved on pause is kept.
		if (m_playerBaseCamp != null && m_isPause != pause)
		{
			if (pause)
			{
				m_buttonEnabled = levelUpButton.isEnabled;
				levelUpButton.isEnabled = false;
			}
			else
			{
				levelUpButton.isEnabled = m_buttonEnabled;
			}
			m_isPause = pause;
		}
	}

	/// <summary>
	/// The level-up button's click: spends half the cap to raise the resource level.
	/// </summary>
	public void OnClickLevelUp()
	{
		if (StageManager.Instance.currentState != StageManager.StageState.Play) { return; }

		if (m_playerBaseCamp.ResourceChargeLevelUP())
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.level_up.ToString(), false);
			UpdateBaseCampInfo();
		}
		else
		{
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString(), false);
		}
	}
}
