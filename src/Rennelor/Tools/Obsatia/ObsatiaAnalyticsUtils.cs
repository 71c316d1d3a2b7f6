/*
 * Supplies the values stamped on analytics events: a millisecond Unix timestamp, a user agent
 * built from device model and operating system, a fixed platform name and a per-install user id.
 */
namespace Rennelor.Tools.Obsatia
{
    using UnityEngine;
    using System;

    public static class ObsatiaAnalyticsUtils
    {
        private static DateTime m_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private const string kUserAgentFormat = "Obsatia-Analytics-SDK-Unity/1.0 ({0}, {1})";
        private const string kUidFormat = "guid.{0}";
        private const string kUidPrefsKey = "ObsatiaAnalytics-Uid";

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, rounded to a whole number by Convert.ToInt64.
        /// </summary>
        public static long GetTimestampWithMilliseconds()
        {
            return Convert.ToInt64((DateTime.UtcNow - m_epoch).TotalMilliseconds);
        }

        public static string GetUserAgent()
        {
            return string.Format(kUserAgentFormat, SystemInfo.deviceModel, SystemInfo.operatingSystem);
        }

        public static string GetPlatform()
        {
            // Hard coded to android for every platform.
            return "android";
        }

        /// <summary>
        /// Created once as guid. followed by a new GUID and stored in PlayerPrefs, so it stays the
        /// same across sessions until the prefs are cleared.
        /// </summary>
        public static string GetUid()
        {
            string uniqueId = PlayerPrefs.GetString(kUidPrefsKey);
            if (string.IsNullOrEmpty(uniqueId))
            {
                string guid = System.Guid.NewGuid().ToString();
                uniqueId = string.Format(kUidFormat, guid);
                PlayerPrefs.SetString(kUidPrefsKey, uniqueId);
            }

            return uniqueId;
        }
    }
}
