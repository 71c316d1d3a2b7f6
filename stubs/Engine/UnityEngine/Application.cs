// Stand-in for the engine's UnityEngine.Application: the folders that the host sets, the platform (Android),
// the network reachability, and the log events that Debug raises.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        MetroPlayerX86 = 18,
        MetroPlayerARM = 20,
        WP8Player = 21
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string dataPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }
        public static string temporaryCachePath { get; internal set; }

        /// <summary>Stand-in only: the host says whether the device has a network.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Stand-in only: the last address the game asked the device to open.</summary>
        public static string OpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            OpenedURL = url;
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
