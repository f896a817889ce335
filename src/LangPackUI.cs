using UnityEngine;

public class LangPackUI : MonoBehaviour
{
    public string key;
    public bool isChangeAtlas = false;
    public UISprite labelBackGround = null;
    public bool isOnlyFontChange;
    public bool isChangeUpper = false;

    public Font[] fonts;

#if UNITY_EDITOR
    public string keyName = "";
#endif

    bool mStarted;

    public Font GetFont()
    {
        if (fonts != null && fonts.Length > (int)LangPack.langType && fonts[(int)LangPack.langType] != null)
        {
            return fonts[(int)LangPack.langType];
        }
        Font titleFont;
        return isChangeUpper ? (LangPack.fonts.TryGetValue("Title", out titleFont) ? titleFont : null) : LangPack.GetFont();
    }

    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                var widget = GetComponent<UIWidget>();

                var label = widget as UILabel;
                var sprite = widget as UISprite;

                if (label != null)
                {
                    var input = NGUITools.FindInParents<UIInput>(label.gameObject);

                    var font = GetFont();

                    if (input != null && input.label == label)
                    {
                        input.defaultText = value;
                    }
                    else
                    {
                        if (isChangeUpper)
                        {
                            label.text = value.ToUpper();
                        }
                        else
                        {
                            label.text = value;
                        }
                        if (font != null)
                        {
                            label.trueTypeFont = font;
                        }
                    }
                }
                else if (sprite != null)
                {
                    if (isChangeAtlas)
                    {
                        sprite.atlas = ResourcesManager.LoadAtlas(key, key);
                    }
                    else
                    {
                        sprite.spriteName = value;
                    }
                    sprite.MakePixelPerfect();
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
        if (!isOnlyFontChange)
        {
            if (string.IsNullOrEmpty(key))
            {
                var label = GetComponent<UILabel>();
                if (label != null)
                {
                    key = label.text;
                }
            }

            if (!string.IsNullOrEmpty(key))
            {
                value = LangPack.Get(key);
            }
        }
        else
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                var font = GetFont();
                if (font != null)
                {
                    label.trueTypeFont = font;
                }

                if (isChangeUpper)
                {
                    label.text = label.text.ToUpper();
                }
            }
        }
    }
}
