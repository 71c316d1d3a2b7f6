// Stand-in for the engine's log (UnityEngine.Debug): writes to standard output and raises
// Application.logMessageReceived / logMessageReceivedThreaded.
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // The handlers get .NET's Environment.StackTrace text, in .NET's format and with this
            // stub's own frames, not the engine's trace.
            Application.RaiseLog(text, System.Environment.StackTrace, type);
        }
    }
}
