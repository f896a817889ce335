// Stand-in for 2D Toolkit (outside code): tk2dCamera and tk2dCameraSettings. The camera keeps the Unity
// Camera on its GameObject in step with its settings: the viewport rect, and an orthographic size from the
// pixels-per-meter over the native resolution's height.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
    public Rect rect = new Rect(0f, 0f, 1f, 1f);
    public float orthographicPixelsPerMeter = 100f;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    /// <summary>The design height in pixels that orthographicPixelsPerMeter is measured on (the game's is 640).</summary>
    public int nativeResolutionHeight = 640;
    [SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

    /// <summary>The Unity Camera on this GameObject, brought in step with the settings.</summary>
    public Camera camera
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            if (cam == null) cam = gameObject.AddComponent<Camera>();
            cam.rect = cameraSettings.rect;
            cam.orthographic = true;
            cam.orthographicSize = nativeResolutionHeight * 0.5f / cameraSettings.orthographicPixelsPerMeter;
            return cam;
        }
    }

    void LateUpdate()
    {
        Camera unused = camera;
    }
}
