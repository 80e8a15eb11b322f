// Stand-in for UnityEngine.Debug: logging to standard output (errors and warnings prefixed); drawing is a no-op.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to select that object from the console
        /// entry.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }

        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + Text(message)); }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            // Only the top stack frame is kept, while Unity logs the full trace.
            LogError(exception.GetType().Name + ": " + exception.Message + StackTop(exception));
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        internal static string StackTop(Exception e)
        {
            string st = e.StackTrace;
            if (string.IsNullOrEmpty(st)) return "";
            int nl = st.IndexOf('\n');
            return "\n" + (nl < 0 ? st : st.Substring(0, nl)).TrimEnd();
        }
    }
}
