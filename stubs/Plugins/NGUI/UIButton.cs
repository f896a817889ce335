// Stand-in for NGUI (outside code): UIButton, UIInput, UISlider, UIToggle and UIEventTrigger. They hold their
// state and run their EventDelegate lists; the host clicks a button through UICamera.Click, holds and lets go
// a press through UICamera.Press and submits an input with Submit.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mEnabled = true;
    string mNormalSprite;

    /// <summary>Whether the button takes taps (in NGUI, whether its collider is on).</summary>
    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { mEnabled = value; }
    }

    /// <summary>Whether taps reach the button's object at all (in NGUI, its collider is on).</summary>
    internal bool takesTaps { get { return mEnabled; } }

    /// <summary>The sprite shown in the normal state: setting it sets the UISprite on the button.</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sprite = GetComponent<UISprite>();
                mNormalSprite = sprite != null ? sprite.spriteName : "";
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>Runs its lists on the object's press and release, as the inspector wires them.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed) { EventDelegate.Execute(pressed ? onPress : onRelease); }
}

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Alphanumeric, Russian }

    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public Validation validation = Validation.None;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";
    bool mDoInit = true;

    /// <summary>The hint shown in the label while the value is empty; at first, the label's own text.</summary>
    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The typed text: each character passes the validation, and the length is cut to characterLimit.</summary>
    public string value
    {
        get { Init(); return mValue; }
        set
        {
            Init();
            var sb = new System.Text.StringBuilder();
            foreach (char ch in value ?? "")
            {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                if (Validate(ch)) sb.Append(ch);
            }
            if (mValue == sb.ToString()) return;
            mValue = sb.ToString();
            UpdateLabel();
        }
    }

    void Start() { Init(); }

    void Init()
    {
        if (!mDoInit) return;
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label == null) return;
        mDoInit = false;
        mDefaultText = label.text;
    }

    bool Validate(char ch)
    {
        switch (validation)
        {
            case Validation.Alphanumeric: return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9');
            case Validation.Russian: return char.IsLetterOrDigit(ch);
            default: return ch != '\n' && ch != '\r';
        }
    }

    void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    /// <summary>What pressing Enter does: the onSubmit delegates run with current set to this input.</summary>
    public void Submit()
    {
        if (!gameObject.activeInHierarchy || current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    /// <summary>Whether the toggle is checked; a change runs the onChange delegates with current set to this toggle.</summary>
    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIToggle before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}
