using UnityEngine;

/// <summary>
/// Scales the object by curveScale over duration seconds, relative to the scale it had at Awake.
/// </summary>
public class AutoScaleAnimator : MonoBehaviour
{
    public enum PlayMode
    {
        Once,
        Loop,
    }

    public PlayMode m_playMode = PlayMode.Once;
    public float duration = 1.0f;
    // Read from 0 to 1 over duration; the value multiplies the original scale.
    public AnimationCurve curveScale;

    public bool isDisappear = false;    // Hidden while not playing.
    public UISprite targetSprite;

    private bool m_isPlaying = false;
    private float timer = 0;
    private Vector3 m_defaultScale = Vector3.one;

    private Transform m_transformObject;

    public void Awake()
    {
        m_transformObject = transform;
        m_defaultScale = m_transformObject.localScale;
    }

    public void Start()
    {
        // A disappearing object stays hidden until played, unless Play already ran before Start.
        if ( isDisappear && m_isPlaying == false )
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restarts from the beginning; a non-empty name is set on targetSprite first.
    /// </summary>
    public void Play( string name = "" )
    {
        if ( name != string.Empty && targetSprite != null )
        {
            targetSprite.spriteName = name;
            targetSprite.MakePixelPerfect();
        }

        m_isPlaying = true;
        timer = 0;
        gameObject.SetActive( true );
    }

    /// <summary>
    /// Returns to the original scale.
    /// </summary>
    public void Stop()
    {
        if ( isDisappear )
        {
            gameObject.SetActive(false);
        }

        m_transformObject.localScale = m_defaultScale;
        m_isPlaying = false;
    }

    public void Update()
    {
        if ( m_isPlaying )
        {
            timer += Time.deltaTime;

            if ( timer < duration )
            {
                if ( curveScale != null )
                {
                    // A curve value of 1.2 shows the object at 120% of its original size.
                    m_transformObject.localScale = m_defaultScale * curveScale.Evaluate( timer / duration );
                }
            }
            else
            {
                timer = 0;
                if ( m_playMode == PlayMode.Once )
                {
                    Stop();
                }
            }
        }
    }

    #region PropertyAccessor

    public bool IsPlaying
    {
        get { return m_isPlaying; }
    }

    #endregion //PropertyAccessor
}
