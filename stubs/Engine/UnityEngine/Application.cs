// Stand-in for the engine's UnityEngine.Application: the folders that the host sets, the platform (Android),
// the network reachability, and the log events that Debug raises.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string temporaryCachePath { get; internal set; }

        // The stand-in's servers are on this machine (127.0.0.1): always reachable over the local network.
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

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
