/*
 * Shrinks a UITexture's x scale and its material's texture scale by a value in [0,1], then moves
 * it so the shrink comes off one side. Awake resets the value to 1 and records the original scale
 * that every redraw is measured against.
 */
using UnityEngine;

public class UIUVSliderSprite : MonoBehaviour {
	public enum Align{
		Left,
		Center,
		Right
	}

    private Vector3 m_size;

	private float m_value = 1;
	private bool m_isInit = false;
	
	public Align align = Align.Center;
	
	public UITexture SliderImg;
	
	public void SetValue(float v){
		if (m_value == v)
			return;
		
		m_value = v;
		
		ReDraw();
	}
	
	void Awake () {
		init();
	}
	
	void init () {
		if (m_isInit == true)
			return;
		m_isInit = true;

        m_value = 1;
        m_size = SliderImg.transform.localScale;

		ReDraw ();
	}
	
	void ReDraw(){
		m_value = Mathf.Clamp(m_value, 0f, 1f);
		
		float scaleX = m_size.x * m_value;

        SliderImg.transform.localScale = new Vector3(scaleX, m_size.y, m_size.z);
        SliderImg.material.mainTextureScale = new Vector2(m_value, 1);
		switch(align)
		{
			case Align.Center:
            // With original x scale 2 and value 0.5, scaleX is 1, so x becomes -0.5 for Center, -1
            // for Left and 1 for Right; y and z keep their current values.
            SliderImg.transform.localPosition = new Vector3(-(m_size.x - scaleX) * 0.5f, SliderImg.transform.localPosition.y, SliderImg.transform.localPosition.z);
			break;
			
			case Align.Left:
            SliderImg.transform.localPosition = new Vector3(-(m_size.x - scaleX), SliderImg.transform.localPosition.y, SliderImg.transform.localPosition.z);
			break;
			
			case Align.Right:
            SliderImg.transform.localPosition = new Vector3((m_size.x - scaleX), SliderImg.transform.localPosition.y, SliderImg.transform.localPosition.z);
			break;
		}
	}
}
