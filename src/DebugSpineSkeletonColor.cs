using UnityEngine;

/// <summary>
/// Applies the inspector's RGBA values to the Spine skeleton every frame, so the values can be
/// tuned live.
/// </summary>
public class DebugSpineSkeletonColor : MonoBehaviour
{
	private SkeletonAnimation	skeleton;

	public float r = 1;
	public float g = 1;
	public float b = 1;
	public float a = 1;

	// Use this for initialization
	void Start ()
	{
		skeleton = this.GetComponent<SkeletonAnimation>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( skeleton != null )
		{
			skeleton.skeleton.R = r;
			skeleton.skeleton.G = g;
			skeleton.skeleton.B = b;
			skeleton.skeleton.A = a;
		}
	}
}
