/*
 * Base for lobby panels that exist once. The static instance property finds the live component or,
 * failing that, instantiates the prefab named after the type under the lobby UI root, inactive.
 * HideUI destroys that object, and OnDestroy clears the static so the next access creates a fresh
 * one.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class UI_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    protected Transform _cachedTransform;

	static bool applicationIsQuitting = false;
    public static T instance
    {
        get
        {
			// After the application starts quitting, this returns null instead of creating a new
			// object during teardown.
			if (applicationIsQuitting) {
				return null;
			}

            if (_instance == null)
            {
                // An existing scene copy is reused before any prefab is loaded.
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
					_instance = (Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("UI/Lobby/{0}", typeof(T).Name))) as GameObject).GetComponent<T>();
					_instance.transform.parent = LobbyUIManager.Instance.transform;
					_instance.transform.localPosition = Vector3.zero;
					_instance.transform.localScale = Vector3.one;
					_instance.gameObject.name = _instance.GetType().Name;
					_instance.gameObject.SetActive(false);
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance {
        get 
		{
			// True while the static reference is set and its object is not destroyed, since
			// Unity's == null treats destroyed objects as null.
			return !IsDestroyed;
        }
    }

    public static bool IsDestroyed
    {
        get
		{
			if (_instance == null) {
				return true;
			}
			return false;
        }
    }
	
	protected virtual void OnDestroy() 
	{
		_instance = null;

		_cachedTransform = null;

		// Also frees assets no longer referenced once the panel is gone.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	protected virtual void OnApplicationQuit() 
	{
		_instance = null;

        _cachedTransform = null;
        
		applicationIsQuitting = true;
    }

    public Transform cachedTransform
    {
        get
        {
			if(HasInstance && _cachedTransform == null)
			{
				// Caches the singleton's transform, which is not necessarily this object's.
				_cachedTransform = _instance.transform;
			}
			
			return _cachedTransform;
        }
    }  

	public virtual void ShowUI(params object[] param) {
		gameObject.SetActive(true);
	}
	
	public virtual void HideUI() {
        Destroy(_instance.gameObject);
    }
	
    public virtual void Refresh() { }	
}
