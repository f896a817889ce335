/*
 * Moves a Spine-animated object sideways across the map and wraps it around when it leaves either
 * side. CreateSubmarinObject instantiates the prefab. The object stays still until StartMove sets
 * the map width and turns on the looping animation. Each frame, Update shifts it along x by speed
 * times frame time times baseSpeed. Once it passes a margin beyond the map edge in its direction
 * of travel, Update moves it to the other side. Stop halts movement and turns the model off.
 */
using UnityEngine;

public class SubmarinObject : MonoBehaviour
{
	public SkeletonAnimation	submarinModel;

	private float	m_mapSize;
	/// <summary>
	/// This is the margin past each map edge, in local units, that the object must cross before it
	/// wraps.
	/// </summary>
	private float	m_repositionDistance = 3f;

	public float	speed;
	public float	baseSpeed = 1;		// 오른쪽 기준
	
	private bool	m_isStart;

	protected Transform			m_cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null)
			{
				m_cachedTransform = transform;
			}
			return m_cachedTransform;
		}
	}
	
	
	//============================================
	public static SubmarinObject CreateSubmarinObject( )
	{
		GameObject submarinModelObject = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Stage, "Stage/SubMarin");
		SubmarinObject submarinObject = null;
		if(submarinModelObject)
		{
			GameObject submarinObjectGameObject = GameObject.Instantiate(submarinModelObject) as GameObject;
			submarinObject = submarinObjectGameObject.GetComponent<SubmarinObject>();
		}
		// The method returns null when the prefab asset cannot be loaded.
		return submarinObject;
	}
	
	//============================================
	public void StartMove( float mapSize)
	{
		m_isStart = true;
		m_mapSize = mapSize;
		submarinModel.enabled = true;
		submarinModel.state.SetAnimation(0, "animation", true);
	}
	
	/// <summary>
	/// This overload is the same as the one above, except that it also replaces the speed set in
	/// the inspector.
	/// </summary>
	public void StartMove( float mapSize, float speed)
	{
		m_isStart = true;
		m_mapSize = mapSize;
		this.speed = speed;
		submarinModel.enabled = true;
		submarinModel.state.SetAnimation(0, "animation", true);
	}

	//============================================
	public void Stop()
	{
		m_isStart = false;
		// The tracks are cleared only when the animation state exists.
		if( submarinModel.state != null )
		{
			submarinModel.state.ClearTracks();
		}
		submarinModel.enabled = false;
	}
	
	//============================================
	void Update ()
	{
		if(m_isStart)
		{
			cachedTransform.Translate(new Vector3(speed * Time.deltaTime * baseSpeed, 0, 0));
			
			// The sign of speed picks the edge to test. A positive speed wraps at the right side;
			// zero or a negative speed goes to the left-side check.
			if(speed > 0)
			{
				if(cachedTransform.localPosition.x > m_mapSize + m_repositionDistance )
				{
					// The overshoot is kept. With mapSize 20 and margin 3, x = 23.5 becomes -3 +
					// 0.5 = -2.5.
					cachedTransform.localPosition = new Vector3(-m_repositionDistance + (cachedTransform.localPosition.x - (m_mapSize + m_repositionDistance)), cachedTransform.localPosition.y, cachedTransform.localPosition.z);
				}
			}
			else
			{
				// Leftward travel wraps once x drops below the negative margin.
				if(cachedTransform.localPosition.x < -m_repositionDistance )
				{
					cachedTransform.localPosition = new Vector3(m_mapSize + m_repositionDistance + (m_repositionDistance - cachedTransform.localPosition.x), cachedTransform.localPosition.y, cachedTransform.localPosition.z);
				}
			}
			
		}
	}
}
