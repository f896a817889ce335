/*
 * Instantiates the stage sun prefab and gives it a sprite built from the whole sun texture with a
 * centered pivot, or from the moon texture when sunType is any value other than 0. Returns null
 * when the prefab cannot be loaded.
 */
using UnityEngine;

public class SunObject : MonoBehaviour 
{
	public SpriteRenderer sunSprite;

	public static SunObject CreateSunObject(int sunType)
	{
		GameObject sunModelObject = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Stage, "Stage/sun");
		SunObject sunObject = null;
		if(sunModelObject)
		{
			GameObject sunObjectGame = GameObject.Instantiate(sunModelObject) as GameObject;
			sunObject = sunObjectGame.GetComponent<SunObject>();
			Texture2D sunTexture = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture_Stage, string.Format("Stage/stage_{0}", sunType == 0 ? "sun" : "moon"));
			sunObject.sunSprite.sprite = Sprite.Create(sunTexture, new Rect(0, 0, sunTexture.width, sunTexture.height), new Vector2(0.5f, 0.5f));
		}
		return sunObject;
	}
}
