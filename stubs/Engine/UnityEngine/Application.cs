// Stand-in for the engine's UnityEngine.Application: the folders and platform that the host sets,
// and the log events that Debug raises.
namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var threaded = logMessageReceivedThreaded;
            if (threaded != null)
                threaded(condition, stackTrace, type);
            var main = logMessageReceived;
            if (main != null)
                main(condition, stackTrace, type);
        }
    }
}
