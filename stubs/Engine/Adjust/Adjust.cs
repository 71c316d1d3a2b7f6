// Stand-in for the Adjust SDK (com.adjust.sdk), plain: it records that it was started and how.
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public string appToken { get; private set; }
        public AdjustEnvironment environment { get; private set; }
        public AdjustLogLevel? logLevel { get; private set; }

        public void setLogLevel(AdjustLogLevel level)
        {
            logLevel = level;
        }
    }

    public class Adjust : MonoBehaviour
    {
        /// <summary>Stand-in only: the configuration the SDK was started with, null before.</summary>
        public static AdjustConfig StartedWith { get; private set; }

        public static void start(AdjustConfig adjustConfig)
        {
            StartedWith = adjustConfig;
        }
    }
}
