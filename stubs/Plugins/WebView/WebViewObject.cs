// Stand-in for unity-webview (outside code): WebViewObject. Nothing is shown: it keeps the URL, margins and
// visibility so a host can print them, and logs each LoadURL.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;

    public string Url { get; private set; }
    public bool Visible { get; private set; }
    public int MarginLeft { get; private set; }
    public int MarginTop { get; private set; }
    public int MarginRight { get; private set; }
    public int MarginBottom { get; private set; }

    public void Init(Action<string> cb = null)
    {
        callback = cb;
    }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("[webview] LoadURL " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        MarginLeft = left;
        MarginTop = top;
        MarginRight = right;
        MarginBottom = bottom;
    }

    public void SetVisibility(bool visible)
    {
        Visible = visible;
    }
}
