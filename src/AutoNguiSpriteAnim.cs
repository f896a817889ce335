using UnityEngine;

/// <summary>
/// Plays the attached UISprite as a frame animation while enabled: the sprite named namePrefix +
/// currentIndex, one frame further every 1/framesPerSecond seconds, wrapping after frameCount
/// frames (e.g. score_num_0 .. score_num_9). Stop holds the frame at currentIndex.
/// </summary>
public class AutoNguiSpriteAnim : MonoBehaviour
{
	public string namePrefix = "";
	public int frameCount = 10;
	public float framesPerSecond = 30f;

	/// <summary>
	/// The frame shown; setting it moves the animation to that frame.
	/// </summary>
	public int currentIndex = 0;

	private UISprite m_sprite;
	private float m_timer = 0f;
	private bool m_isPlaying = false;

	void Awake()
	{
		m_sprite = GetComponent<UISprite>();
	}

	void OnEnable()
	{
		m_isPlaying = true;
		m_timer = 0f;
	}

	void Update()
	{
		if (m_isPlaying)
		{
			m_timer += Time.deltaTime;

			// At most one frame a step, so every frame index is shown in turn even when a step is
			// long.
			float frameTime = 1f / framesPerSecond;
			if (m_timer >= frameTime)
			{
				m_timer -= frameTime;
				currentIndex = (currentIndex + 1) % frameCount;
			}
			_SetSprite();
		}
	}

	public void Stop()
	{
		m_isPlaying = false;
		_SetSprite();
	}

	void _SetSprite()
	{
		m_sprite.spriteName = namePrefix + currentIndex;
	}
}
