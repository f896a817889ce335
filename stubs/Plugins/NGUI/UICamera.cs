// Stand-in for NGUI (outside code): UICamera, the UI event camera. It holds the input switches the game
// turns on and off; the host's Click delivers what a tap on an object does, Drag what a drag and drop does.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();

    /// <summary>The camera of the last event (and, before any, of the first UI camera).</summary>
    public static Camera currentCamera;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The camera of the first enabled UI camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in list)
                if (c != null && c.isActiveAndEnabled) return c.cachedCamera;
            return null;
        }
    }

    void Awake()
    {
        list.Add(this);
        if (currentCamera == null) currentCamera = cachedCamera;
    }

    void OnDestroy() { list.Remove(this); }

    /// <summary>
    /// A tap on go: OnPress(true), OnPress(false) and OnClick sent to its scripts, as NGUI does. Nothing is
    /// sent to an inactive object, to one whose UIButton is disabled, or while every UI camera has touch
    /// input off (the game blocks input so during scene changes). Returns whether the tap was delivered.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (!Reaches(go)) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>A press on go held down (pressed) or let go: OnPress sent to its scripts where a tap would be delivered. Returns whether it was.</summary>
    public static bool Press(GameObject go, bool pressed)
    {
        if (!Reaches(go)) return false;
        go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    static bool Reaches(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.takesTaps) return false;
        UICamera handler = null;
        foreach (UICamera c in list)
        {
            if (c == null || !c.isActiveAndEnabled || !c.useTouch) continue;
            if (handler == null || go.transform.IsChildOf(c.transform.root)) handler = c;
        }
        if (handler == null && list.Exists(c => c != null && c.isActiveAndEnabled)) return false;
        if (handler != null) currentCamera = handler.cachedCamera;
        return true;
    }

    /// <summary>
    /// A drag of from let go over to, as NGUI sends it: OnPress(true), OnDragStart and OnDrag to from, then
    /// OnDragEnd and OnPress(false) to from and OnDrop(from) to to. Returns whether the drag was delivered.
    /// </summary>
    public static bool Drag(GameObject from, GameObject to)
    {
        if (from == null || to == null || !from.activeInHierarchy || !to.activeInHierarchy) return false;
        if (!list.Exists(c => c != null && c.isActiveAndEnabled && c.useTouch)) return false;
        from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        from.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
        from.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
        from.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
        from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        to.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
