using UnityEngine;

/// <summary>
/// One finger followed by CameraManObject from frame to frame: which finger it is, its phase and
/// where it was the frame before and is now. A slot that follows no finger has visited false and
/// fingerId -1.
/// </summary>
public class CustomTouchInfo
{
	public int fingerId = -1;
	public bool visited = false;
	public TouchPhase phase = TouchPhase.Canceled;

	public Vector2 prevPos = Vector2.zero;
	public Vector2 endPos = Vector2.zero;
	// endPos - prevPos: how far the finger moved since the last frame.
	public Vector2 deltaPos = Vector2.zero;

	public void Set(Touch touch)
	{
		_Set(touch.phase, touch.position);
		fingerId = touch.fingerId;
	}

	/// <summary>
	/// The same as Set, for the mouse standing in for a finger.
	/// </summary>
	public void DebugSet(TouchPhase touchPhase, Vector2 position)
	{
		_Set(touchPhase, position);
	}

	public void Reset()
	{
		fingerId = -1;
		visited = false;
		phase = TouchPhase.Canceled;
		prevPos = Vector2.zero;
		endPos = Vector2.zero;
		deltaPos = Vector2.zero;
	}

	private void _Set(TouchPhase touchPhase, Vector2 position)
	{
		// A new touch starts where it is, so its first delta is zero.
		if (!visited || touchPhase == TouchPhase.Began)
		{
			prevPos = position;
		}
		else
		{
			prevPos = endPos;
		}
		endPos = position;
		deltaPos = endPos - prevPos;
		phase = touchPhase;
		visited = true;
	}
}
