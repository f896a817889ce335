using System;
using UnityEngine;
using Spine;

/// <summary>
/// Plays the animations of the SkeletonAnimation on the same object and passes its animation
/// events on: EventTrigger gets each event's name and int parameter, EndEventTrigger runs when a
/// non-looping animation reaches its end. The callers set and clear both themselves.
/// Playback speed is the animation's speed (CrossFadeAuto, SetSpeed, Play) times the object's time
/// scale (SetTimeScale); Pause holds it at 0 until Play.
/// </summary>
[RequireComponent(typeof(SkeletonAnimation))]
public class SpineAnimationManager : MonoBehaviour
{
	/// <summary>
	/// The playing entry of a track: time is how far it has played, endTime the animation's length.
	/// </summary>
	public class TrackInfo
	{
		private TrackEntry m_entry;

		public TrackInfo(TrackEntry entry)
		{
			m_entry = entry;
		}

		public float time { get { return m_entry.Time; } }
		public float endTime { get { return m_entry.Animation.Duration; } }
	}

	public Action<string, int> EventTrigger;
	public Action EndEventTrigger;

	private SkeletonAnimation m_skeletonAnimation;
	private Spine.AnimationState m_hookedState;
	private TrackEntry m_lastEntry;
	private int m_layer = 0;

	private float m_speed = 1f;
	private float m_timeScale = 1f;
	private bool m_isPause = false;

	public SkeletonAnimation skeletonAnimation
	{
		get
		{
			if (m_skeletonAnimation == null) { m_skeletonAnimation = GetComponent<SkeletonAnimation>(); }
			return m_skeletonAnimation;
		}
	}

	/// <summary>
	/// The skeleton's animation state. SkeletonAnimation.Reset makes a new one; the event handlers
	/// move to it here.
	/// </summary>
	public Spine.AnimationState spineAnimationState
	{
		get
		{
			_HookState();
			return m_hookedState;
		}
	}

	/// <summary>
	/// The entry playing on the last used track, or the last one started there when the track has
	/// since been emptied; null before anything played.
	/// </summary>
	public TrackInfo currentTrack
	{
		get
		{
			TrackEntry entry = spineAnimationState.GetCurrent(m_layer);
			if (entry == null) { entry = m_lastEntry; }
			return entry == null ? null : new TrackInfo(entry);
		}
	}

	void Awake()
	{
		_HookState();
	}

	void Update()
	{
		_HookState();
	}

	void OnDestroy()
	{
		_UnhookState();
	}

	/// <summary>
	/// Starts the animation at once on the given track, dropping what that track played.
	/// </summary>
	public void CrossFadeAuto(string animationName, bool loop, float speed = 1f, int layer = 0)
	{
		m_layer = layer;
		m_speed = speed;
		m_lastEntry = spineAnimationState.SetAnimation(layer, animationName, loop);
		_ApplyTimeScale();
	}

	public void Play(string animationName, bool loop)
	{
		CrossFadeAuto(animationName, loop);
	}

	/// <summary>
	/// Resumes playback at the given speed after Pause.
	/// </summary>
	public void Play(float speed = 1f)
	{
		m_isPause = false;
		m_speed = speed;
		_ApplyTimeScale();
	}

	public void Pause()
	{
		m_isPause = true;
		_ApplyTimeScale();
	}

	/// <summary>
	/// Empties every track: nothing plays and no event fires until the next animation.
	/// </summary>
	public void Stop()
	{
		spineAnimationState.ClearTracks();
	}

	/// <summary>
	/// Stops as Stop does; the stand-in draws no pose to put back to the setup pose.
	/// </summary>
	public void SetStop()
	{
		Stop();
	}

	public bool IsPlaying()
	{
		return !m_isPause && spineAnimationState.GetCurrent(m_layer) != null;
	}

	public bool AvailableAnimtion(string animationName)
	{
		return skeletonAnimation.skeleton.Data.FindAnimation(animationName) != null;
	}

	public void SetSpeed(float speed)
	{
		m_speed = speed;
		_ApplyTimeScale();
	}

	public void SetTimeScale(float timeScale)
	{
		m_timeScale = timeScale;
		_ApplyTimeScale();
	}

	private void _ApplyTimeScale()
	{
		skeletonAnimation.timeScale = m_isPause ? 0f : m_speed * m_timeScale;
	}

	private void _HookState()
	{
		Spine.AnimationState state = skeletonAnimation.state;
		if (state == m_hookedState) { return; }

		_UnhookState();
		m_hookedState = state;
		m_hookedState.Event += _OnEvent;
		m_hookedState.Complete += _OnComplete;
	}

	private void _UnhookState()
	{
		if (m_hookedState == null) { return; }

		m_hookedState.Event -= _OnEvent;
		m_hookedState.Complete -= _OnComplete;
		m_hookedState = null;
	}

	private void _OnEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (EventTrigger != null)
		{
			EventTrigger(e.Data.Name, e.Int);
		}
	}

	private void _OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Looping animations never end, so they raise no end event.
		TrackEntry entry = state.GetCurrent(trackIndex);
		if (entry == null || entry.Loop) { return; }

		if (EndEventTrigger != null)
		{
			EndEventTrigger();
		}
	}
}
