// Stand-in for UnityEngine.Debug and LogType (Unity engine API): logs go to standard output as "[Log] ...", "[Warning] ...", "[Error] ..." and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        [ThreadStatic] private static int depth;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// Context is ignored in every overload here; Unity links the message to that object in the
        /// Editor console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
        }

        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(LogType type, object message, string stackTrace = null)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ";
            Console.Out.WriteLine(prefix + text);
            if (stackTrace != null) Console.Out.WriteLine(stackTrace);
            if (depth > 2 || !Application.HasLogListeners) return;
            depth++;
            try { Application.RaiseLog(text, stackTrace ?? Environment.StackTrace, type); }
            catch (Exception) { }
            finally { depth--; }
        }
    }
}
