/*
 * Wraps one analytics event body queued for an endpoint. For saving, the body is stored together
 * with its endpoint; for sending, only the body goes out. Before a batched send, the queue
 * duration is reset to the time since the event was created.
 */
namespace Rennelor.Tools.Obsatia
{
    using System.Collections.Generic;
    using Rennelor.Tools.Net;

    public class BufferedObsatiaAnalyticsEvent : IBufferedEvent
    {
        private Dictionary<string, object> m_body;

        public BufferedObsatiaAnalyticsEvent(string endpoint, Dictionary<string, object> body)
        {
            Endpoint = endpoint;
            m_body = body;
        }

        public string Endpoint { get; private set; }

        public Dictionary<string, object> GenerateJsonForSaving()
        {
            Dictionary<string, object> json = new Dictionary<string, object>(2);
            json["endpoint"] = Endpoint;
            json["body"] = m_body;
            return json;
        }

        public Dictionary<string, object> GenerateJsonForSending()
        {
            return m_body;
        }

        /// <summary>
        /// The body must hold localTime, otherwise the indexer throws; Track adds it. Example:
        /// localTime 1000 and send time 1750 give queueDuration 750.
        /// </summary>
        public void UpdateBatchEventQueueDuration()
        {
            long timeWhenPushedLocally = System.Convert.ToInt64(m_body["localTime"]);
            long timeWhenSending = ObsatiaAnalyticsUtils.GetTimestampWithMilliseconds();
            m_body["queueDuration"] = timeWhenSending - timeWhenPushedLocally;
        }
    }
}
