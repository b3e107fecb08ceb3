// Stand-in for the Unity engine: UnityEngine.Debug, printing to stdout and feeding Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object gate = new object();

        // Set UNITY_DEBUG_BUILD=1 (or true) for a development build.
        public static bool isDebugBuild { get; } = IsOn(Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD"));
        static bool IsOn(string v) { return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase); }

        internal static void Write(LogType type, string text, string stackTrace) { Write(type, text, text, stackTrace); }
        static void Write(LogType type, string text, string condition, string stackTrace)
        {
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : type == LogType.Assert ? "[Assert] " : "[Error] ";
            lock (gate)
            {
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
            Application.RaiseLog(condition, stackTrace ?? "", type);
        }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message), null); }
        /// <summary>
        /// The context object is dropped here and in every other overload that takes one. Unity
        /// uses it to link the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogAssertion(object message) { Write(LogType.Assert, Str(message), null); }
        public static void LogAssertion(object message, Object context) { LogAssertion(message); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.ToString(), exception.GetType().FullName + ": " + exception.Message, exception.StackTrace);
        }
        /// <summary>
        /// This does nothing in this stub. In the Unity Editor it pauses play mode.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// DrawLine and DrawRay draw nothing in this stub, whatever the colour, duration or depth
        /// test. Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}
