// Stand-in for NGUI (outside code): UIPanel, UIRoot, UIDrawCall and SpringPanel. Panels hold their draw
// order, alpha and clipping numbers; the root keeps the list of roots that Broadcast reaches.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    public int sortingOrder;
    public float alpha = 1f;
    /// <summary>Clipping rectangle: x, y its centre, z, w its width and height.</summary>
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    /// <summary>The clipping rectangle moved by clipOffset.</summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    /// <summary>Rebuilds the panel's geometry: nothing to do, as nothing is drawn.</summary>
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    /// <summary>Sends funcName to every object under every enabled root.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in list.ToArray())
            if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot root in list.ToArray())
            if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIDrawCall : MonoBehaviour
{
    /// <summary>Frees draw calls no panel uses: there are none.</summary>
    public static void ReleaseInactive() { }
}

/// <summary>Moves a panel's transform toward target a little each frame (real time), shifting its clipOffset the other way.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;

    void Start() { mPanel = GetComponent<UIPanel>(); }

    void Update()
    {
        Vector3 before = transform.localPosition;
        int ms = Mathf.RoundToInt(Mathf.Min(RealTime.deltaTime, 1f) * 1000f);
        float step = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        Vector3 after = Vector3.Lerp(before, target, step);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        if (mPanel != null)
        {
            Vector3 moved = after - before;
            mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - moved.x, mPanel.clipOffset.y - moved.y);
        }
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
