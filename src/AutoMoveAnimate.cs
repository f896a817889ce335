/*
 * Offsets its transform's local position from a base position along two curves, X and Y, scaled by
 * power, over duration seconds. Start copies originalPosition into the base, so
 * SetOriginalPosition only has effect if called before Start. Auto mode starts playing in Start,
 * while Once and Loop wait for Play. Update advances a timer scaled by PrefixPlaySpeed and wraps
 * it at duration; in Once mode it then calls Stop, which snaps the transform back to the base.
 * Pause freezes the timer, but only while playing.
 */
using UnityEngine;

/// <summary>
/// 좌우로 커브에 의해 이동과 위아래로 커브에 의해 이동이 이루어짐.
/// </summary>
public class AutoMoveAnimate : MonoBehaviour
{
    public enum PlayMode
    {
        Once,
        Auto,               // OnEnable에서 Play 되던 옛날 버전 (UI에서 주로 사용함)
        Loop,
    }

    public PlayMode m_playMode = PlayMode.Auto;
    public float duration = 1.0f;
    public AnimationCurve curveX;
    public float curveXLength;
    public AnimationCurve curveY;
    public float curveYLength;

    public float power = 6.0f;

    public bool isDisappear = false;    //진행중이 아니면 껐다 켰다.
    public Vector3 originalPosition;
    public UISprite targetSprite;
    
    private bool m_isPlaying = false;
    private float m_prefixPlaySpeed = 1.0f;

    private float timer = 0;
    private Vector3 m_defaultPosition = Vector3.zero;
    /// <summary>
    /// Only axes that have a curve are written, so an axis without one keeps its last value in
    /// m_position, starting from zero.
    /// </summary>
    private Vector3 m_position = Vector3.zero;

    private Transform m_transformObject;

    private bool isPause = false;

    public void Awake ()
	{
        m_transformObject = transform;
	}

    public void SetOriginalPosition( Vector3 orignalPosition )
    {
        originalPosition = orignalPosition;
    }

    public void Play( string name = "" )
    {
        // A non-empty name swaps the target sprite and resizes it pixel-perfect before playing; an
        // empty name keeps the current sprite.
        if ( name != string.Empty && targetSprite != null )
        {
            targetSprite.spriteName = name;
            targetSprite.MakePixelPerfect();
        }

        isPause = false;
        m_isPlaying = true;
        timer = 0;
        this.gameObject.SetActive( true );

        if ( isDisappear )
        {
            gameObject.SetActive(true);
        }
    }

    public void Start()
    {
        m_defaultPosition = originalPosition;
        if ( m_playMode == PlayMode.Auto )
        {
            m_isPlaying = true;
        }
        else if ( isDisappear )
        {
            gameObject.SetActive(false);
        }
    }

    public void Stop()
    {
        if ( isDisappear )
        {
            gameObject.SetActive(false);
        }

        // Snapping to the base means a stopped animation never leaves the object at an offset.
        m_transformObject.localPosition = m_defaultPosition;
        m_isPlaying = false;
        isPause = false;
    }

    public void Pause( bool isPause )
    {
        if ( m_isPlaying )
        {
            this.isPause = isPause;
        }
    }
	
	public void Update ()
	{
        if ( m_isPlaying && isPause == false )
        {
            timer += Time.deltaTime * m_prefixPlaySpeed;

            if ( timer < duration )
            {
                float target = timer / duration;

                if ( curveX != null )
                {
                    // The curve is sampled at progress times curveXLength. With duration 1, timer
                    // 0.5 and curveXLength 2 it is evaluated at 1.0, and a result of 0.5 with
                    // power 6 moves the object 3 units from the base.
                    float x = curveX.Evaluate( target * curveXLength );
                    m_position.x = m_defaultPosition.x + ( x * power );
                }
                
                if ( curveY != null )
                {
                    float y = curveY.Evaluate( target * curveYLength );
                    m_position.y = m_defaultPosition.y + ( y * power );
                }

                m_transformObject.localPosition = m_position;
            }
            else
            {
                // The frame that wraps writes no position. Auto and Loop continue from 0, and Once
                // stops.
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

    /// <summary>
    /// Write-only multiplier on deltaTime: 2 plays twice as fast and 0 freezes the timer.
    /// </summary>
    public float PrefixPlaySpeed
    {
        set { m_prefixPlaySpeed = value; }
    }

    #endregion //PropertyAccessor

}
