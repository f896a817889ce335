using UnityEngine;

public class LangPackSpineUI : MonoBehaviour
{
    public string[] skinNames;

#if UNITY_EDITOR
	public string keyName = "";
#endif

    bool mStarted;

    public string GetSkinName()
    {
        if (skinNames != null && skinNames.Length > (int)LangPack.langType && skinNames[(int)LangPack.langType] != null)
        {
            return skinNames[(int)LangPack.langType];
        }
        return "default";
    }

    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                var spineAnim = GetComponent<SkeletonAnimation>();
                if (spineAnim != null)
                {
                    spineAnim.skeleton.SetSkin(value);
                }
            }
        }
    }

    void OnEnable()
    {
        if (mStarted)
        {
            OnChangeLang();
        }
    }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>

    void Start()
    {
        mStarted = true;
        OnChangeLang();
    }

    public void OnChangeLang()
    {
        value = GetSkinName();
    }
}
