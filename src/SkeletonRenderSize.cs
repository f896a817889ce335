/*
 * Records the rendered width and center offset of a Spine model. Other code can then read the
 * model's left, right and center X positions in world space from this object's current transform.
 */
using UnityEngine;
using Spine;

public class SkeletonRenderSize : MonoBehaviour {
	public Vector3 modelScale = Vector3.zero;
	public Vector2 modelOffset = Vector2.zero;
	public float modelHalfSize;

	public float leftXPos{
		get{
			return cachedTransform.position.x + modelOffset.x - modelHalfSize;
		}
	}

	public float rightXPos{
		get{
			return cachedTransform.position.x + modelOffset.x + modelHalfSize;
		}
	}
	
	public float centerXPos{
		get{
			return cachedTransform.position.x + modelOffset.x;
		}
	}

	protected Transform m_cachedTransform;
	public Transform cachedTransform{
		get{
			if(m_cachedTransform == null){
				m_cachedTransform = transform;
			}
			return m_cachedTransform;
		}
	}

	public void SetInfo(SkeletonAnimation modelSkeleton){
		modelScale.x = modelSkeleton.renderer.bounds.size.x;
		modelScale.y = modelSkeleton.renderer.bounds.size.y;
		modelScale.z = 1f;

		modelHalfSize = modelScale.x/2.0f;
		// The offset is the bounds center relative to the skeleton's position, lowered by 0.1.
		// With bounds centered 0.5 to the right and a width of 1, an object at x 2 gives leftXPos
		// 2.0 and rightXPos 3.0.
		modelOffset = modelSkeleton.renderer.bounds.center - modelSkeleton.transform.position;
		modelOffset.y -= 0.1f;
	}
}
