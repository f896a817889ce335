/*
 * Shows a unit's hit-point bar built from several mesh renderers. SetUnitObject styles the bar for
 * a given unit and makes it transparent. ShowGauge starts a fade-in and a short tween from the
 * slider's current value to the unit's present HP ratio, and Update runs the fade and the tween
 * while the gauge is active. A non-boss gauge fades out on its own after a delay and then stops
 * updating; a boss gauge stays until HideGauge is called.
 */
using UnityEngine;

public class UnitHPGauge : MonoBehaviour {

    public enum SliderMeshType
    {
        Back,
        Basic,
        Front,
        OutOfIndex
    }

    public UIMeshSlider slider;

    private UnitObject m_targetUnit;

    private bool m_isActive = false;
    private bool m_isShow = false;

    /// <summary>
    /// Seconds counted by m_showTimer before a non-boss gauge starts to fade out, and again after
    /// fading out before it deactivates.
    /// </summary>
    private float m_showDuration = 3.0f;
    private bool m_isShowAlphaAnimate = false;
    private float m_showTimer = 0.0f;
    
    private float m_alpha = 0;
    /// <summary>
    /// Alpha change per second, so a full fade takes about 1/6 s.
    /// </summary>
    private float m_alphaSpeed = 6.0f;
    
    private float m_prevSliderValue;
    private float m_currentSliderValue;
    private float m_nextSliderValue;
    private float m_valueTimer;
    /// <summary>
    /// Tween progress per second, so the bar reaches its new value in about 0.1 s.
    /// </summary>
    private float m_valueSpeed = 10.0f;

    private bool m_isBoss;

    public MeshRenderer[] sliderMeshs;

    public void SetUnitObject(UnitObject unitObject)
    {
        m_targetUnit = unitObject;
        // Enemy bars use the slider's Right alignment, every other camp Left.
        if (m_targetUnit.currentCamp == TObject.CampType.Enemy)
        {
            slider.align = UIMeshSlider.Align.Right;
        }
        else
        {
            slider.align = UIMeshSlider.Align.Left;
        }

        m_isBoss = unitObject.isBoss;
        m_alpha = 0;

        for (int i = 0; i < sliderMeshs.Length; i++)
        {
            // The array index picks the material: 0 back, 1 basic, 2 front; renderers from index 3
            // on keep their material but still get the scale and zero alpha below.
            switch ((SliderMeshType)i)
            {
                case SliderMeshType.Back:
                    sliderMeshs[i].material = ResourcesManager.LoadAsset<Material>(AssetManager.AssetBundleType.None,
                                                                                   "UITexture/Material/gauge_" + (m_isBoss ? "energy_boss_" : "energy_") + "back");
                    break;
                case SliderMeshType.Basic:
                    sliderMeshs[i].material = ResourcesManager.LoadAsset<Material>(AssetManager.AssetBundleType.None,
                                                                                   "UITexture/Material/gauge_" + (m_isBoss ? "energy_boss_" : "energy_") + "basic");
                    break;
                case SliderMeshType.Front:
                    sliderMeshs[i].material = ResourcesManager.LoadAsset<Material>(AssetManager.AssetBundleType.None,
                                                                                   "UITexture/Material/gauge_" + (m_isBoss ? "energy_boss_" : "energy_") + "front");
                    break;
            }

            if (m_isBoss)
            {
                sliderMeshs[i].transform.localScale = new Vector3(0.13f, 1, 0.02f);
            }
            else
            {
                sliderMeshs[i].transform.localScale = new Vector3(0.09f, 1, 0.016f);
            }

            // Every renderer starts fully transparent, so the gauge stays invisible until
            // ShowGauge fades it in.
            Color sliderColor = sliderMeshs[i].material.color;
            sliderColor.a = 0;
            sliderMeshs[i].material.color = sliderColor;
        }

        m_prevSliderValue = 1;
        slider.Reset();
    }

    public void ShowGauge()
    {
        m_isActive = true;
        m_prevSliderValue = slider.value;
        m_currentSliderValue = slider.value;
        // The target is the HP ratio, never below 0; 30 of 120 HP gives 0.25.
        m_nextSliderValue = Mathf.Max((float)m_targetUnit.unitObjData.currentHitPoint / m_targetUnit.unitObjData.currentMaxHitPoint, 0);
        m_valueTimer = 0;

        m_isShow = true;
    }
    
    public void HideGauge()
    {
        m_isShow = false;
        m_showTimer = 0;
    }

    public void Hide()
    {
        m_isActive = false;
    }

    private void Update()
    {
        if (m_isActive)
        {
            // ShowGauge does not reset this timer, so the delay is counted from the last reset in
            // HideGauge or in an automatic hide.
            m_showTimer += Time.deltaTime;

            if (m_isShow)
            {
                if (m_alpha != 1)
                {
                    m_alpha += Time.deltaTime * m_alphaSpeed;

                    if (m_alpha > 1)
                        m_alpha = 1;

                    for (int i = 0; i < sliderMeshs.Length; i++)
                    {
                        Color sliderColor = sliderMeshs[i].material.color;
                        sliderColor.a = m_alpha;
                        sliderMeshs[i].material.color = sliderColor;
                    }
                }
                else if(m_isBoss == false && m_showTimer > m_showDuration)
                {
                    m_isShow = false;
                    m_showTimer = 0;
                }
            }
            else
            {
                if (m_alpha != 0)
                {
                    m_alpha -= Time.deltaTime * m_alphaSpeed;
                    
                    if (m_alpha < 0)
                        m_alpha = 0;
                        
                    for (int i = 0; i < sliderMeshs.Length; i++)
                    {
                        Color sliderColor = sliderMeshs[i].material.color;
                        sliderColor.a = m_alpha;
                        sliderMeshs[i].material.color = sliderColor;
                    }
                }
                else if (m_showTimer > m_showDuration)
                {
                    m_showTimer = 0;
                    Hide();
                }
            }

            if (m_currentSliderValue != m_nextSliderValue)
            {
                m_valueTimer += Time.deltaTime * m_valueSpeed;
                if (m_valueTimer > 1)
                {
                    m_valueTimer = 1;
                }
                // When the timer reaches 1 the value equals the target exactly, which ends the
                // tween on the next frame.
                m_currentSliderValue = Mathf.Lerp(m_prevSliderValue, m_nextSliderValue, m_valueTimer);
                slider.SetValue(m_currentSliderValue);
            }
        }
    }
}
