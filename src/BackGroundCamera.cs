/*
 * Provides a single scene-persistent background camera object. It is created on first use from the
 * "UI/BackGroundCamera" prefab, and its blackObj child is toggled by two static calls.
 */
using UnityEngine;

public class BackGroundCamera : MonoBehaviour
{
	private static BackGroundCamera s_instance;

	public float ManualHeight;
	public float ManualWidth;

	public UIRoot uiRoot;
	public GameObject blackObj;

	public static BackGroundCamera Instance
	{
		get
		{
			if (s_instance == null)
			{
				CreateObject();
			}
			
			return s_instance;
		}
	}

	public static void CreateObject()
	{
		if (s_instance == null)
		{
			GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "UI/BackGroundCamera");
			
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			
			s_instance = go.GetComponent<BackGroundCamera>();

			// New instances start with blackObj inactive.
			Instance.blackObj.SetActive(false);
		}
	}

	void Awake()
	{
		float height = 0.0f;
		float width = 0.0f;

		float cameraHeight = 1.0f;
		float cameraWidth = 1.0f;

		// 와이드 식.
		if ((float)Screen.width / (float)Screen.height < ManualWidth / ManualHeight)
		{
			cameraWidth = Mathf.RoundToInt(((float)Screen.width) * (ManualHeight / ManualWidth) / (float)Screen.height * 1000) / 1000f;
			width = (1f - cameraWidth) / 2;
		}
		else
		{
			cameraHeight = Mathf.RoundToInt(((float)Screen.height) * (ManualWidth / ManualHeight) / (float)Screen.width * 1000) / 1000f;
			height = (1f - cameraHeight) / 2;
		}

		DontDestroyOnLoad (gameObject);
	}
	
	public static void ShowBackGround()
	{
		// Deactivates blackObj, the same state CreateObject leaves.
		Instance.blackObj.SetActive(false);
	}
	
	public static void HideBackGround()
	{
		// Activates blackObj.
		Instance.blackObj.SetActive(true);
	}
}
