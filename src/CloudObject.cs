/*
 * Moves a cloud sprite along its local x axis at speed times baseSpeed once StartMove is called,
 * and wraps it from past mapSize plus 3 back to -3. Two factories build clouds from different
 * prefabs and texture paths.
 */
using UnityEngine;

public class CloudObject : MonoBehaviour {
	public SpriteRenderer cloudSprite;
	
	private float m_mapSize = 0;
	private float m_repositionDistance = 3f;

	public float speed = 0;
	public float baseSpeed = 1f;
	
	private bool m_isStart = false;
	
	protected Transform m_cachedTransform = null;
	public Transform cachedTransform {
		get {
			if(m_cachedTransform == null) { m_cachedTransform = transform; }
			return m_cachedTransform;
		}
	}

	//Init---------------------------------------------------------------
	public static CloudObject CreateCloudObject(int cloudType) {
		// If the prefab fails to load, the method returns null.
		GameObject obj = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "Cloud/Cloud");
		CloudObject cloud = null;
		
		if(obj) {
			GameObject cloudObj = Instantiate(obj) as GameObject;
			cloud = cloudObj.GetComponent<CloudObject>();
			
			Texture2D texture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, string.Format("Cloud/cloud_{0}", cloudType));
			
			// The pivot is at the sprite's centre, and the sprite covers the whole texture.
			cloud.cloudSprite.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		
		return cloud;
	}
	
	public static CloudObject CreateWorldMapCloudObject(int cloudType) {
		GameObject obj = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "Stage/Cloud");
		CloudObject cloud = null;
		
		if(obj) {
			GameObject cloudObj = Instantiate(obj) as GameObject;
			cloud = cloudObj.GetComponent<CloudObject>();
			
			Texture2D texture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, string.Format("WorldMap/map_cloud_{0}", cloudType));
			
			cloud.cloudSprite.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		
		return cloud;
	}
	
	//Move---------------------------------------------------------------
	public void StartMove(float mapSize) {
		m_isStart = true;
		
		m_mapSize = mapSize;
	}
	/// <summary>
	/// Slower clouds are drawn larger: speed 0.3 gives scale 0.8, while speed 0.7 or more is held
	/// at 0.6.
	/// </summary>
	public void StartMove(float mapSize, float speed) {
		m_isStart = true;
		
		m_mapSize = mapSize;
		this.speed = speed;

		this.cloudSprite.transform.localScale = Vector3.one * Mathf.Max(1.1f - speed,0.6f);
	}
	
	public void Stop() {
		m_isStart = false;
	}
	
	void Update()  {
		if(m_isStart) {
			cachedTransform.Translate(new Vector3(speed * Time.deltaTime * baseSpeed, 0, 0));
			
			// Any overshoot is kept on wrap. With mapSize 20, x = 23.2 becomes -3 + 0.2 = -2.8.
			if(cachedTransform.localPosition.x > m_mapSize + m_repositionDistance) {
				cachedTransform.localPosition = new Vector3(-m_repositionDistance + (cachedTransform.localPosition.x - (m_mapSize + m_repositionDistance)),
															cachedTransform.localPosition.y, cachedTransform.localPosition.z);
			}
		}
	}
}
