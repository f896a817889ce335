// Stand-in for the Unity engine: Debug writes each message as a line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        static void Write(string kind, object message)
        {
            Console.Out.WriteLine(kind + (message == null ? "Null" : message.ToString()));
            Console.Out.Flush();
        }

        public static void Log(object message) { Write("", message); }

        public static void Log(object message, Object context) { Write("", message); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

        public static void LogError(object message) { Write("Error: ", message); }

        public static void LogError(object message, Object context) { Write("Error: ", message); }

        public static void LogException(Exception exception)
        {
            // The script's own frames; the engine's reflection calls under them are left out.
            string[] lines = exception.ToString().Split('\n');
            Write("Exception: ", string.Join("\n", Array.FindAll(lines, l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));
        }

        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

namespace UnityEngine
{
    /// <summary>The short logging helper that SceneManager calls: Log.e writes an error line.</summary>
    public static class Log
    {
        public static void e(object message) { Debug.LogError(message); }
    }
}
