// Stand-in for the Unity engine (UnityEngine.Debug): the log goes to standard output, prefixed with the log type.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in development builds and the editor.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        static readonly string[] s_Prefix = { "Error: ", "Assert: ", "Warning: ", "Log: ", "Exception: " };

        internal static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace : message?.ToString() ?? "Null";
            Console.Out.WriteLine(s_Prefix[(int)type] + text);
            // An exception's trace rides in the message text here; Unity passes that trace as the
            // stack-trace argument instead.
            Application.RaiseLog(text, type);
        }
    }
}
