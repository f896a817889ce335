/*
 * Fades either an NGUI widget or a SpriteRenderer by sampling an alpha curve over AnimationTIme
 * seconds, after an optional wait of DelayTime. Awake picks the target, preferring a UIWidget, and
 * sets m_Init, which Play and Stop both require. Play resets the timers and the alpha to 0. Update
 * runs the delay and then the fade; at the end of each pass it starts again in Loof mode or calls
 * Stop in Once mode. With isHide the GameObject is activated on Play and deactivated on Stop.
 * OnEnable plays when isAuto is set, and OnDisable stops.
 */
using UnityEngine;

/// <summary>
/// 알파값으로 서서히 켜지고 꺼짐.
/// 단순히 처음 알파 값이 0에서 1로 변화.
/// </summary>
public class AutoAlpaAnimte : MonoBehaviour
{
    
    public bool isNoDelay = true;           //딜레이 없이 무한 깜밖거림
    public bool isAuto = false;             //자동 재생
    public bool isRandomDelay = false;      //딜레이 타임을 랜덤 돌림

    public enum PlayMode
    {
        Loof,
        Once,
    }

    public float AnimationTIme;
	/* animationCurve 0초에 0, 1초에 1에 가깝게 해주어야 함 */ 
    public AnimationCurve curveAlpha;
        
    public float DelayTime;
    public int minDelayTime = 0;
    public int maxDelayTime;
    public bool isHide = false;    //진행중이 아니면 껐다 켰다.

    public PlayMode m_playMode;
    public UIWidget targetSprite;
    public SpriteRenderer spriteRenderer;

	private float m_animationTImer = 0.0f;
	private float m_delalyTimer = 0.0f;
    private bool m_Init = false;
    private bool m_isPlaying = false;
    /// <summary>
    /// Cached copy of the SpriteRenderer color; only its alpha is changed before the whole color is
    /// written back.
    /// </summary>
    private Color color;

    /// <summary>
    /// True when a UIWidget was found; otherwise every alpha write goes to the SpriteRenderer.
    /// </summary>
    private bool isNgui = true;
	
	public void Awake ()
	{
	    if (targetSprite == null)
	    {
            targetSprite = GetComponent<UIWidget>();
	    }
	    if (targetSprite == null)
	    {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
	    }

        if ( spriteRenderer != null )
        {
            color = spriteRenderer.color;
        }

        isNgui= targetSprite != null;
		
		m_Init = true;
	}

    public void OnEnable()
    {
        if ( isAuto )
        {
            Play();
        }
    }

    public void OnDisable()
    {
        if ( m_Init == true )
        {
            Stop();
        }
    }
	
	public void Play()
	{
        
            if (m_Init == true )
            {
                if (m_isPlaying == false)
                {
                    m_isPlaying = true;
            
                    if (isRandomDelay)
                    {
                        // The integer bounds are passed to Util.RandFloat, and the rolled value
                        // replaces the DelayTime set in the inspector.
                        DelayTime = Util.RandFloat(minDelayTime, maxDelayTime);
                    }
            
                    // Starting the delay timer at DelayTime makes the first Update pass the check,
                    // so the fade begins at once. For example, DelayTime 2 and a deltaTime of 0.02
                    // give 2.02 > 2 on the first frame.
                    if (isNoDelay)
                    {
                        m_delalyTimer = DelayTime;
                    }
                    else
                    {
                        m_delalyTimer = 0.0f;
                    }
                    m_animationTImer = 0.0f;
                    if (isNgui)
                    {
                        targetSprite.alpha = 0f;
                    }
                    else
                    {
                        color.a = 0f;
                        spriteRenderer.color = color;
                    }
                    if (isHide)
                    {
                        Util.Active(gameObject);
                    }
                }

            }
	}
	
	public void Stop()
	{
	    if (m_Init == true)
        {
		    m_isPlaying = false;
            m_animationTImer = 0.0f;
            m_delalyTimer = 0.0f;
            
            if (isHide)
            {
                Util.Deactive(gameObject);
            }
	    }
	}
	
	public void Update () 
	{
		if ( m_isPlaying == true )
		{
		    m_delalyTimer += Time.deltaTime;
		    if ( m_delalyTimer > DelayTime)
		    {
		        m_animationTImer += Time.deltaTime;

                if ( m_animationTImer < AnimationTIme )
                {
                    // The curve is sampled on normalized time; for example, an AnimationTIme of
                    // 0.5 and a timer of 0.25 evaluate it at 0.5.
                    float targetAlpha = curveAlpha.Evaluate(m_animationTImer / AnimationTIme);

                    if ( isNgui )
                    {
                        targetSprite.alpha = targetAlpha;
                    }
                    else
                    {
                        color.a = targetAlpha;
                        spriteRenderer.color = color;
                    }
                }
		  
                else
                {

                    // The pass ends on the curve's value at 1, so the final alpha does not depend
                    // on how the last frame's time fell.
                    float targetAlpha = curveAlpha.Evaluate(1.0f);

                    if ( isNgui )
                    {
                        targetSprite.alpha = targetAlpha;
                    }
                    else
                    {
                        color.a = targetAlpha;
                        spriteRenderer.color = color;
                    }
                    m_animationTImer = 0.0f;

                    // With isNoDelay the delay timer stays above DelayTime, so passes run back to
                    // back. Otherwise it resets and waits again, with a new random delay when
                    // isRandomDelay is set.
                    if (isNoDelay == false )
                    {
                        m_delalyTimer = 0.0f;
                        if (isRandomDelay)
                        {
                            DelayTime = Util.RandFloat(minDelayTime, maxDelayTime);
                        }
                    }

                    //Once Mode
                    if (m_playMode == PlayMode.Once)
                    {
                        // Stop clears m_isPlaying, so the alpha stays at the curve's end value.
                        Stop();
                    }
                }
            
		    }
		}
	} 
	

	
	#region EditorHelper
	
	
	public bool IsPlaying
	{
		get
		{
			return m_isPlaying;
		}
	}
	
	#endregion //EditorHelper
	
}
