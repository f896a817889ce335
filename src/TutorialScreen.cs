using System;
using UnityEngine;

/// <summary>
/// A tutorial shown over the screen, one page at a time: each page is a TutorialDesc (a title and
/// the pictures placed on it). The screen is made from the prefab UI/TutorialScreen under the given
/// parent and destroyed when it closes. Unless forced, a tutorial shows only the first time; the
/// seen flag is kept in PlayerPrefs.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
	public enum TutorialType
	{
		IngameTutorial
	}

	public static bool isShow { get; private set; }
	public static TutorialScreen Instance { get; private set; }

	public UILabel titleLabel;
	public Transform textureRoot;
	public TutorialDesc[] ingameTutorialDescs;

	private TutorialDesc[] m_descs;
	private int m_pageIndex;
	private Action m_endCallback;

	/// <summary>
	/// Shows the tutorial unless one is already up, or it was seen before and isForce is false.
	/// endCallback runs when it closes.
	/// </summary>
	public static void ShowTutorial(TutorialType tutorialType, Transform parent, bool isForce, Action endCallback)
	{
		if (isShow) { return; }

		string seenKey = string.Format("Tutorial_{0}", tutorialType);
		if (!isForce && PlayerPrefs.GetInt(seenKey, 0) == 1) { return; }

		GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "UI/TutorialScreen");
		if (prefab == null) { return; }

		PlayerPrefs.SetInt(seenKey, 1);

		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		TutorialScreen screen = go.GetComponent<TutorialScreen>();
		Instance = screen;
		isShow = true;

		screen.m_endCallback = endCallback;
		screen.m_descs = screen._GetDescs(tutorialType);
		screen.m_pageIndex = 0;
		screen._ShowPage();
	}

	/// <summary>
	/// The next button's click; after the last page the tutorial closes.
	/// </summary>
	public void OnCleckNextButton()
	{
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		m_pageIndex++;
		_ShowPage();
	}

	public void HideScreen()
	{
		isShow = false;
		Instance = null;

		Action endCallback = m_endCallback;
		m_endCallback = null;
		Destroy(gameObject);

		if (endCallback != null)
		{
			endCallback();
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			isShow = false;
			Instance = null;
		}
	}

	private TutorialDesc[] _GetDescs(TutorialType tutorialType)
	{
		switch (tutorialType)
		{
			case TutorialType.IngameTutorial:
			default:
				return ingameTutorialDescs;
		}
	}

	private void _ShowPage()
	{
		if (m_pageIndex >= m_descs.Length)
		{
			HideScreen();
			return;
		}

		for (int i = textureRoot.childCount - 1; i >= 0; --i)
		{
			Destroy(textureRoot.GetChild(i).gameObject);
		}

		TutorialDesc desc = m_descs[m_pageIndex];
		titleLabel.text = LangPack.Get(desc.titile);

		for (int i = 0; i < desc.subTextureNameList.Count; ++i)
		{
			TutorialDesc.SubTextureInfo info = desc.subTextureNameList[i];

			GameObject textureObject = new GameObject(info.textureName);
			textureObject.transform.parent = textureRoot;
			textureObject.transform.localPosition = info.texturePosition;
			textureObject.transform.localRotation = Quaternion.Euler(info.textureRotate);
			textureObject.transform.localScale = Vector3.one;

			UITexture texture = textureObject.AddComponent<UITexture>();
			texture.mainTexture = ResourcesManager.LoadAsset<Texture>(AssetManager.AssetBundleType.Texture, string.Format("Tutorial/{0}", info.textureName));
			// A zero size keeps the picture's own size.
			if (info.textureSize == Vector2.zero)
			{
				texture.MakePixelPerfect();
			}
			else
			{
				texture.width = Mathf.RoundToInt(info.textureSize.x);
				texture.height = Mathf.RoundToInt(info.textureSize.y);
			}
		}
	}
}
