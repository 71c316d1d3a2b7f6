/*
 * Adapts the shared EventBuffer to analytics events for one endpoint. It wraps bodies in
 * BufferedObsatiaAnalyticsEvent, restores saved events on set-up and posts the buffered bodies to
 * the endpoint URL.
 */
namespace Rennelor.Tools.Obsatia
{
    using System.Collections.Generic;
    using Rennelor.Tools.Assertions;
    using Rennelor.Tools.Net;

    /// <summary>
    /// Persists pending events under a per-endpoint prefs key, e.g.
    /// "ObsatiaAnalytics-track-Events".
    /// </summary>
    public class ObsatiaAnalyticsEventBuffer : EventBuffer
    {
        private static readonly string kPrefsFormat = "ObsatiaAnalytics-{0}-Events";

        private string m_userAgent;
        private string m_endpoint;
        private bool m_batchCalls;

        public ObsatiaAnalyticsEventBuffer(string apiUrl, bool localMode, string userAgent, string endpoint, bool batchCalls)
        {
            m_userAgent = userAgent;
            m_endpoint = endpoint;
            m_batchCalls = batchCalls;

            string prefsKey = string.Format(kPrefsFormat, endpoint);
            SetUp(prefsKey, apiUrl, localMode, 5);
        }

        /// <summary>
        /// Each saved item has the endpoint-and-body shape from GenerateJsonForSaving. Only the
        /// body is kept, and it is pushed again under this buffer's own endpoint.
        /// </summary>
        protected override void ParsePendingEvents(List<object> listOfItems)
        {
            foreach (object jsonObject in listOfItems)
            {
                Dictionary<string, object> json = jsonObject as Dictionary<string, object>;
                Dictionary<string, object> body = json["body"] as Dictionary<string, object>;
                this.PushEvent(body);
            }
        }

        public void PushEvent(Dictionary<string, object> body)
        {
            Push(new BufferedObsatiaAnalyticsEvent(m_endpoint, body));
        }

        /// <summary>
        /// Requires pending events and no submit in progress. Posts to the API URL plus a slash
        /// plus the endpoint, e.g. .../track, with the serialized buffer and the event count;
        /// BatchSentCallback receives the outcome.
        /// </summary>
        protected override void SubmitData()
        {
            Assert.That(HasPendingEvents() && !m_isSubmitting, "ObsatiaAnalytics - No pending events or already submitting");
            Connector.Instance.SubmitAnalytic(
                m_userAgent,
                m_apiUrl + "/" + m_endpoint,
                this.ToByteArray(),
                this.GetNumberOfEventsInBuffer(),
                BatchSentCallback);
        }

        /// <summary>
        /// Store and alias bodies go out unchanged, because only batching refreshes queue
        /// durations.
        /// </summary>
        protected override List<object> GetJsonForSending()
        {
            List<object> jsonObjects = new List<object>();
            
            foreach (var bufferedEvent in m_bufferedEvents)
            {
                BufferedObsatiaAnalyticsEvent analyticEvent = bufferedEvent as BufferedObsatiaAnalyticsEvent;

                // Add queue duration only when event is batched
                if (m_batchCalls)
                {
                    analyticEvent.UpdateBatchEventQueueDuration();
                }

                jsonObjects.Add(analyticEvent.GenerateJsonForSending());
            }

            return jsonObjects;
        }
    }
}
