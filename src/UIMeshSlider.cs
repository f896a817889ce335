/*
 * Shows a 0-to-1 value by shifting a mesh's texture offset and local x position together, using
 * the scale read at startup as the width reference.
 */
using UnityEngine;


public class UIMeshSlider : MonoBehaviour
{
    public enum Align
    {
        Left,
        Right
    }

    public MeshRenderer SliderImg;

    public Align align;

    float m_value = 1.0f;
    public float value
    {
        get { return m_value; }
    }

    Vector3 m_size;

    bool m_isInit = false;

    public void SetValue(float v)
    {
        // An unchanged value skips the redraw.
        if (m_value != v)
        {
            m_value = v;
            ReDraw();
        }
    }
    void Awake()
    {
        init();
    }

    void init()
    {
        if (m_isInit == false)
        {
            m_isInit = true;
            m_value = 1.0f;
            // Scale is captured once here, so later scale changes take effect only after Reset.
            m_size = SliderImg.transform.localScale;
            ReDraw();
        }
    }
    public void Reset()
    {
        m_value = 1;
        m_size = SliderImg.transform.localScale;
        ReDraw();
    }
    void ReDraw()
    {
        // The clamped result is written back, so value never reports outside 0 to 1.
        m_value = Mathf.Clamp(m_value, 0.0f, 1.0f);
        // Example: value 0.25 gives v 0.75; Left negates it, giving offset x -0.75 and x position
        // scale.x*10*-0.75, while Right keeps +0.75.
        float v = 1 - m_value;
        switch (align)
        {
            case Align.Left:
                v *= -1.0f;
                SliderImg.material.mainTextureOffset = new Vector2(v, 0);
                SliderImg.transform.localPosition = new Vector3(m_size.x * 10 * v, SliderImg.transform.localPosition.y, SliderImg.transform.localPosition.z);
                break;
            case Align.Right:
                SliderImg.material.mainTextureOffset = new Vector2(v, 0);
                SliderImg.transform.localPosition = new Vector3(m_size.x * 10 * v, SliderImg.transform.localPosition.y, SliderImg.transform.localPosition.z);
                break;
        }
    }
}
