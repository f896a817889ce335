// Stand-in for NGUI (outside code): UIWidget, UILabel, UISprite and UITexture. Nothing is drawn; each widget
// holds its state (text, sprite name, texture, color, size) for the host to print.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>Sets the widget's size to its content's natural size.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    // Kept by Instantiate, as the inspector's text is.
    [SerializeField] string mText = "";

    public int fontSize = 16;
    public Font trueTypeFont;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>The text's size as printed: the longest line's characters x fontSize x 0.5 wide, lines x fontSize high.</summary>
    public Vector2 printedSize
    {
        get
        {
            NGUIText.fontSize = fontSize;
            return NGUIText.CalculatePrintedSize(mText);
        }
    }
}

public class UISprite : UIWidget
{
    UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>The atlas's entry for spriteName. Blank atlases list no sprites: then an entry the widget's size stands in.</summary>
    public UISpriteData GetAtlasSprite()
    {
        if (string.IsNullOrEmpty(mSpriteName)) return null;
        UISpriteData sprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        return sprite ?? new UISpriteData { name = mSpriteName, width = width, height = height };
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sprite = GetAtlasSprite();
        if (sprite == null) return;
        width = sprite.width;
        height = sprite.height;
    }
}

public class UITexture : UIWidget
{
    Texture mTexture;
    Material mMat;

    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
        set { mTexture = value; }
    }

    /// <summary>The material set in the inspector; as prefabs are blank, one is made on first use.</summary>
    public Material material
    {
        get
        {
            if (mMat == null) mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            return mMat;
        }
        set { mMat = value; }
    }

    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex == null) return;
        width = tex.width;
        height = tex.height;
    }
}
