// Stand-in for the Unity engine: immediate-mode GUI calls (nothing is drawn) and TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }
    }
}
