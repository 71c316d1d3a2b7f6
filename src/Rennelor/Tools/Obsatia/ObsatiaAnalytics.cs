/*
 * Builds analytics event bodies and hands each one to one of three persisted buffers, one per
 * endpoint: track, store and alias. Only the track buffer is created with batching on, so only
 * track events get their queue duration refreshed before sending. App id, version, platform and
 * user id are read once in the constructor and stamped onto events.
 */
namespace Rennelor.Tools.Obsatia
{
    using Rennelor.Library;
    using System.Collections.Generic;

    [LibraryInfo("ObsatiaAnalytics", 1.0f, "BountyStars", "")]
    public class ObsatiaAnalytics
    {
        private const string kTrackEndpoint = "track";
        private const string kStoreEndpoint = "store";
        private const string kAliasEndpoint = "alias";

        private string m_appId;
        private string m_appVersion;
        private string m_platform;
        private string m_uid;

        private ObsatiaAnalyticsEventBuffer m_trackEventBuffer;
        private ObsatiaAnalyticsEventBuffer m_storeEventBuffer;
        private ObsatiaAnalyticsEventBuffer m_aliasEventBuffer;

        public ObsatiaAnalytics(string analyticsUrl, string appId, string appVersion, bool localMode)
        {
            m_appId = appId;
            m_appVersion = appVersion;
            m_platform = ObsatiaAnalyticsUtils.GetPlatform();
            m_uid = ObsatiaAnalyticsUtils.GetUid();
            string userAgent = ObsatiaAnalyticsUtils.GetUserAgent();

            m_trackEventBuffer = new ObsatiaAnalyticsEventBuffer(analyticsUrl, localMode, userAgent, kTrackEndpoint, true);
            m_storeEventBuffer = new ObsatiaAnalyticsEventBuffer(analyticsUrl, localMode, userAgent, kStoreEndpoint, false);
            m_aliasEventBuffer = new ObsatiaAnalyticsEventBuffer(analyticsUrl, localMode, userAgent, kAliasEndpoint, false);
        }

        /// <summary>
        /// localTime is taken now and queueDuration starts at 0; the batching buffer overwrites it
        /// with the real wait when it sends. When properties is null, that key is left out
        /// entirely.
        /// </summary>
        public void Track(string eventName, Dictionary<string, object> properties = null)
        {
            Dictionary<string, object> analyticsEvent = new Dictionary<string, object>();
            analyticsEvent.Add("app", m_appId);
            analyticsEvent.Add("uid", m_uid);
            analyticsEvent.Add("platform", m_platform);
            analyticsEvent.Add("event", eventName.ToString());

            if (properties != null)
            {
                analyticsEvent.Add("properties", properties);
            }

            analyticsEvent.Add("localTime", ObsatiaAnalyticsUtils.GetTimestampWithMilliseconds());
            analyticsEvent.Add("appVersion", m_appVersion);
            analyticsEvent.Add("queueDuration", 0);
            m_trackEventBuffer.PushEvent(analyticsEvent);
        }

        /// <summary>
        /// The method name becomes the key for the properties, so the body holds app, uid and one
        /// entry named after the method.
        /// </summary>
        public void Store(string method, Dictionary<string, object> properties)
        {
            Dictionary<string, object> analyticsEvent = new Dictionary<string, object>();
            analyticsEvent.Add("app", m_appId);
            analyticsEvent.Add("uid", m_uid);
            analyticsEvent.Add(method.ToString(), properties);
            m_storeEventBuffer.PushEvent(analyticsEvent);
        }

        /// <summary>
        /// The two parts are joined with a dot, e.g. key player and id 42 give player.42.
        /// </summary>
        public void Alias(string aliasKey, string aliasId)
        {
            Dictionary<string, object> analyticsEvent = new Dictionary<string, object>();
            analyticsEvent.Add("uid", m_uid);
            analyticsEvent.Add(kAliasEndpoint, aliasKey + "." + aliasId);
            m_aliasEventBuffer.PushEvent(analyticsEvent);
        }
    }
}
