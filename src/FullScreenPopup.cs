/*
 * Builds a full-screen popup from a prefab loaded through ResourcesManager. CreateUI instantiates
 * the prefab under a parent at zero local position and unit scale. ShowUnitInfoPopup fills in the
 * title sprite and description, stores the callback and builds a unit info view inside the popup.
 * HideUI runs the stored callback, destroys the popup, unloads unused assets and forces a garbage
 * collection.
 */
using UnityEngine;

public class FullScreenPopup : MonoBehaviour
{
	public enum FullScreenPopupType
	{
		UnitInfo,
		UnitStatusPanel,
		OutOfIndex
	}
	
	public delegate void Callback();

	public UISprite titleTextureUI = null;
	public UISprite buttonTexture = null;
	public Transform infoObjectParent = null;
	public StatusPanel statusPanel = null;
	public UILabel descLabel = null;
	
	int defaultDrawOrder = 50;
	
	FullScreenPopupType m_popupType = FullScreenPopupType.OutOfIndex;
	
	Callback m_callBack = null;
	
	static public FullScreenPopup CreateUI( string popupPath, Transform parent )
	{
		GameObject popupObj = ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.Prefab, popupPath );
		
		if( popupObj != null )
		{
			GameObject obj = Instantiate( popupObj ) as GameObject;
			
			obj.transform.parent = parent;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			
			// Returns null when the asset fails to load; callers such as ShowUnitInfoPopup then do
			// nothing.
			return obj.GetComponent<FullScreenPopup>();
		}
		
		return null;
	}
	
	static public void ShowUnitInfoPopup( string titleImgName, string buttonImgName, string desc, UnitData unitData, Callback callBack, Transform parent )
	{
		FullScreenPopup popup = CreateUI( "UI/FullScreenPopup", parent );
		
		if( popup != null )
		{
			popup.m_popupType = FullScreenPopupType.UnitInfo;
			
			popup.titleTextureUI.spriteName = titleImgName;
			popup.titleTextureUI.MakePixelPerfect();
			
			popup.descLabel.text = desc;
			
			popup.m_callBack = callBack;
			
			// The unit info view is built under infoObjectParent with the popup's fixed draw order
			// of 50.
			UnitInfoUI.CreateUI( unitData, popup.infoObjectParent, Vector3.zero, popup.defaultDrawOrder );
		}
	}
	
	public void HideUI()
	{
		if( m_callBack != null )
		{
			m_callBack();
			// The callback is cleared right after it runs, so it fires at most once.
			m_callBack = null;
		}
		
		// The popup is destroyed before the unload, so its own assets can be freed by the unload
		// that follows.
		DestroyImmediate( this.gameObject );	
		
		Resources.UnloadUnusedAssets();
		
		System.GC.Collect();
	}
}
