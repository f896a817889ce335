using UnityEngine;
using System.Collections;

/// <summary>
/// The stage's backdrop in three layers, each a sprite at the middle of the stage: the front map
/// (StageData.mapType) under this object, the middle layer (nearMapType) under nearObj and the far
/// layer (farMapType) under farObj, which CameraManObject moves for parallax. A layer's picture is
/// the texture Stage/{map|near|far}_{type} from that type's stage texture bundle
/// (Texture_Stage0 + type); a type of -1 leaves the layer empty.
/// </summary>
public class MapManager : MonoBehaviour
{
	private static MapManager s_instance;
	public static MapManager Instance { get { return s_instance; } }

	public Transform nearObj;
	public Transform farObj;

	private GameObject[] m_layerObjects = new GameObject[3];

	void Awake()
	{
		s_instance = this;
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	public IEnumerator LoadMapData(StageData stageData)
	{
		float centerX = (stageData.startXPos + stageData.endXPos) * 0.5f;

		_SetLayer(0, transform, "map", stageData.mapType, centerX);
		yield return null;
		_SetLayer(1, nearObj, "near", stageData.nearMapType, centerX);
		yield return null;
		_SetLayer(2, farObj, "far", stageData.farMapType, centerX);
		yield return null;
	}

	private void _SetLayer(int layerIndex, Transform parent, string layerName, int mapType, float centerX)
	{
		if (m_layerObjects[layerIndex] != null)
		{
			Destroy(m_layerObjects[layerIndex]);
			m_layerObjects[layerIndex] = null;
		}

		if (mapType < 0) { return; }

		AssetManager.AssetBundleType bundleType = (AssetManager.AssetBundleType)((int)AssetManager.AssetBundleType.Texture_Stage0 + mapType);
		Texture2D texture = ResourcesManager.LoadAsset<Texture2D>(bundleType, string.Format("Stage/{0}_{1}", layerName, mapType));
		if (texture == null) { return; }

		GameObject layerObject = new GameObject(string.Format("{0}_{1}", layerName, mapType));
		layerObject.transform.parent = parent;
		layerObject.transform.localPosition = new Vector3(centerX, 0f, 0f);
		layerObject.transform.localScale = Vector3.one;

		SpriteRenderer spriteRenderer = layerObject.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

		m_layerObjects[layerIndex] = layerObject;
	}
}
