using UnityEngine;

/// <summary>
/// A base camp's hit points: the gauge fills by the share of HP left and the label shows the HP,
/// never below 0.
/// </summary>
public class HPGauge : MonoBehaviour
{
	public UISprite hpGauge;
	public UILabel hpLabel;

	private BaseCampObject m_baseCamp;

	public void InitUI(BaseCampObject baseCamp)
	{
		m_baseCamp = baseCamp;
		_UpdateGauge();
	}

	void Update()
	{
		if (m_baseCamp)
		{
			_UpdateGauge();
		}
	}

	private void _UpdateGauge()
	{
		BaseCampObjectData data = m_baseCamp.baseCampObjectData;
		int hitPoint = Mathf.Max(data.currentHitPoint, 0);

		hpGauge.fillAmount = (float)hitPoint / data.currentMaxHitPoint;
		hpLabel.text = hitPoint.ToString();
	}
}
