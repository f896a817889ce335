// Stand-in for the Unity engine: Screen (a size the host sets) and Camera, with the real projection math
// (orthographic by default, as this 2D game's cameras are); nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;
    }

    public class Camera : Behaviour
    {
        Matrix4x4? customProjection;

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera in the scene tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>The viewport rect, clamped to the screen, in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
                float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
                return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
            }
        }

        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>What was set, else the projection made from orthographicSize (or fieldOfView) and aspect.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue) return customProjection.Value;
                float a = aspect;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
                return Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
            set { customProjection = value; }
        }

        public void ResetProjectionMatrix() { customProjection = null; }

        /// <summary>World to camera space: the camera looks down its negative z, as in OpenGL.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        /// <summary>Screen pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(view);
            Rect p = pixelRect;
            return new Vector3(p.x + (ndc.x + 1f) * 0.5f * p.width, p.y + (ndc.y + 1f) * 0.5f * p.height, -view.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (s.x - p.x) / p.width : 0f, p.height != 0f ? (s.y - p.y) / p.height : 0f, s.z);
        }

        // The world points where the line through a screen point meets the near and far planes.
        void ScreenLine(Vector3 screen, out Vector3 near, out Vector3 far)
        {
            Rect p = pixelRect;
            float nx = p.width != 0f ? (screen.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height != 0f ? (screen.y - p.y) / p.height * 2f - 1f : 0f;
            Matrix4x4 toWorld = (projectionMatrix * worldToCameraMatrix).inverse;
            near = toWorld.MultiplyPoint(new Vector3(nx, ny, -1f));
            far = toWorld.MultiplyPoint(new Vector3(nx, ny, 1f));
        }

        /// <summary>The world point at the screen point, position.z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            ScreenLine(position, out Vector3 near, out Vector3 far);
            Matrix4x4 view = worldToCameraMatrix;
            float dNear = -view.MultiplyPoint3x4(near).z, dFar = -view.MultiplyPoint3x4(far).z;
            float t = dFar != dNear ? (position.z - dNear) / (dFar - dNear) : 0f;
            return near + (far - near) * t;
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            ScreenLine(position, out Vector3 near, out Vector3 far);
            return new Ray(near, far - near);
        }
    }
}
