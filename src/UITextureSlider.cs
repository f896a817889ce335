/*
 * Shows a horizontal fill of a UITexture by shrinking its UV width, x scale and local position
 * together from one value in [0,1]. SetValue stores the value and ReDraw applies it, but ReDraw
 * does nothing until Start has run init, which records the image width and starting position and
 * then draws the stored value.
 */
using UnityEngine;

public class UITextureSlider : MonoBehaviour {

    public enum Align {
    	Left,
    	Right
    }

    private float m_value = 1;
	private float m_size;
	private Vector3 m_scale;
	private Rect uvRect = new Rect(0,0,1,1);
	private bool m_isInit = false;
	private Transform sliderImgTransform;
    private Vector3 m_sliderImgPosition = Vector3.zero;

	public UITexture SliderImg;
	public Align align;

    public void SetValue(float v){
        if (m_value == v)
            return;

        m_value = Mathf.Clamp01(v);

        ReDraw();
    }

    public float GetValue()
    {
        return m_value;
    }

	void Start () {
		init();
	}

	void init () {
		if (m_isInit == true)
			return;
		m_isInit = true;

		m_size = SliderImg.width;
        m_scale = Vector3.one;
		sliderImgTransform = SliderImg.transform;
        m_sliderImgPosition = sliderImgTransform.localPosition;

		ReDraw ();
	}

	void ReDraw(){
		if (m_isInit == false)
			return;

		m_value = Mathf.Clamp(m_value, 0, 1);
		// An exact 0.5 is drawn as 0.51, and the stored value itself is changed to 0.51.
		if (m_value == 0.5f)
			m_value = 0.51f;

		switch (align) {
		    case Align.Left:
                uvRect.x = 0;
                uvRect.width = m_value;
                m_scale.x = m_value;
                // The image shifts so one edge stays in place; with width 100 and value 0.35, Left
                // gives CeilToInt(-32.5) = -32 and Right gives FloorToInt(32.5) = 32.
                m_sliderImgPosition.x = Mathf.CeilToInt(m_size * (m_value - 1) * 0.5f);
			    break;
            case Align.Right:
                uvRect.x =  -m_value;
                uvRect.width = m_value;
                m_scale.x = m_value;
                m_sliderImgPosition.x = Mathf.FloorToInt(-m_size * (m_value - 1) * 0.5f);
			    break;
		}

		SliderImg.uvRect = uvRect;
        sliderImgTransform.localPosition = m_sliderImgPosition;
		sliderImgTransform.localScale = m_scale;
	}
}
