using UnityEngine;

namespace com.adjust.sdk
{
    public static class AdjustEnvironmentExtension
    {
        /// <summary>
        /// Extension method that maps an AdjustEnvironment value to a lowercase string. Sandbox
        /// gives "sandbox" and Production gives "production". Any other value gives "unknown".
        /// </summary>
        public static string lowercaseToString(this AdjustEnvironment adjustEnvironment)
        {
            switch (adjustEnvironment)
            {
                case AdjustEnvironment.Sandbox:
                    return "sandbox";
                case AdjustEnvironment.Production:
                    return "production";
                default:
                    return "unknown";
            }
        }
    }
}
