using System.Collections.Generic;
using System.Text;


using Rennelor.Tools.Assertions;
using Rennelor.Library;
using MiniJSON;
using UnityEngine;

namespace Rennelor.Tools.Net
{
    /// <summary>
    /// A batch of items to send, plus the total item count.
    /// </summary>
    public struct EventBatch
    {
        public EventBatch(List<object> itemsInBatch, int totalNumberOfItems)
        {
            ItemsInBatch = itemsInBatch;
            TotalNumberOfItems = totalNumberOfItems;
        }
        public List<object> ItemsInBatch;
        public int TotalNumberOfItems;
    }

    /// <summary>
    /// Keeps events in PlayerPrefs under m_playerPrefsId and uploads them one batch at a time.
    /// Subclasses decide the batch contents and how saved data is parsed back.
    /// </summary>
    public abstract class EventBuffer
    {
        protected string m_playerPrefsId;
        protected string m_apiUrl;

        // Core members
        protected bool m_localMode;
        protected int m_errorLimit;
        protected bool m_setUpRan;
        protected List<IBufferedEvent> m_bufferedEvents;

        // Utility data
        protected bool m_restoringEvents;

        // Submission data
        protected bool m_isSubmitting;
        /// <summary>
        /// Set when ClearAllEvents drops the batch in flight, so its result removes nothing.
        /// </summary>
        protected bool m_submittedBatchCleared;
        /// <summary>
        /// Failures are never reset here, so once the limit is reached uploads stay stopped until
        /// SetUp runs again.
        /// </summary>
        protected int m_numErrors;
        protected bool m_errorLimitHit;

        protected void SetUp(string playerPrefsId, string apiUrl, bool localMode, int errorLimit = 5)
        {
            // SetUp may submit straight away, so the Connector has to exist first.
            Assert.That(Connector.Instance != null, "Connector must be initialised first!");

            m_playerPrefsId = playerPrefsId;
            m_apiUrl = apiUrl;
            m_localMode = localMode;
            m_errorLimit = errorLimit;
            m_isSubmitting = false;
            m_bufferedEvents = new List<IBufferedEvent>();
            m_numErrors = 0;
            m_errorLimitHit = false;
            m_setUpRan = true;

            // Must come last: restoring can trigger a submit that relies on the fields set above.
            RestorePendingEvents();
        }

        private void RestorePendingEvents()
        {
            // Normally our logic is to saves whenever a change is made to the local data, however its possible to have
            // a crash as we try to submit the data. So we'll auto-submit data on boot here.
            // The submit even has a check to make sure we're not already trying to submit data
            m_restoringEvents = true;
            string data = PlayerPrefs.GetString(m_playerPrefsId);
            if (!string.IsNullOrEmpty(data))
            {
                var deserialized = Json.Deserialize(data) as List<object>;
                if (deserialized != null)
                {
                    ParsePendingEvents(deserialized);
                }
            }
            m_restoringEvents = false;
            TrySubmit();
        }

        protected void Push(IBufferedEvent e)
        {
            Assert.That(m_setUpRan, "Check stack trace");

            m_bufferedEvents.Add(e);

            // Whilst restoring events from playerprefs we don't need to resave the same data again until its been
            // sent. If we end up with duplicate events we won't be able to distinguish between the events, or remove
            // valid events when the data has been uploaded
            if (m_restoringEvents)
            {
                // Restored events are already saved, so a save or submit per event is skipped; one
                // submit runs after the restore ends.
                return;
            }

            Save();
            TrySubmit();
        }

        private void Save()
        {
            var jsonObjects = new List<object>();
            foreach (var bufferedEvent in m_bufferedEvents)
            {
                jsonObjects.Add(bufferedEvent.GenerateJsonForSaving());
            }

            string data = Json.Serialize(jsonObjects);
            // The whole buffer is rewritten on each change, so disk always matches
            // m_bufferedEvents.
            PlayerPrefs.SetString(m_playerPrefsId, data);
            PlayerPrefs.Save();
        }

        private void TrySubmit()
        {
            if (!m_isSubmitting && !m_localMode && !m_errorLimitHit && Application.internetReachability != NetworkReachability.NotReachable && HasPendingEvents())
            {
                SubmitData();
                // The flag is set after SubmitData returns. If a subclass calls BatchSentCallback
                // synchronously, its reset is overwritten and submitting stays blocked.
                m_isSubmitting = true;
            }
        }

        /// <summary>
        /// Must be given the result of the batch most recently submitted. Removal is from the
        /// front, so batches have to be taken from the start of the queue.
        /// </summary>
        public void BatchSentCallback(Connector.LoadDataResult result)
        {
            if (result.m_success)
            {
                // Remove sent batch from queue, unless ClearAllEvents has already removed it
                if (!m_submittedBatchCleared)
                {
                    m_bufferedEvents.RemoveRange(0, result.m_numBatchEvents);
                }

                // Sync data changes to disk
                Save();
            }
            else
            {
                m_numErrors++;
                // With the default limit of 5, the fifth failed batch stops all further submits.
                if (m_numErrors >= m_errorLimit)
                {
                    // In the case of stuck data, we store our failures and stop processing events after x number of errors
                    // This helps break a infinite cycle of failure loops
                    m_errorLimitHit = true;
                }
            }

            // Completed processing result, released lock
            m_isSubmitting = false;
            m_submittedBatchCleared = false;

            // Try again if we have more data waiting
            TrySubmit();
        }

        public void ClearAllEvents()
        {
            Assert.That(m_setUpRan, "Check stack trace");

            m_bufferedEvents.Clear();
            m_submittedBatchCleared = m_isSubmitting;
            Save();
        }

        /// <summary>
        /// Get a copy of the events as a json array.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] ToByteArray()
        {
            Assert.That(m_setUpRan, "Check stack trace");

            var jsonObjects = GetJsonForSending();
            string data = Json.Serialize(jsonObjects);
            return Encoding.UTF8.GetBytes(data);
        }

        public int GetNumberOfEventsInBuffer()
        {
            Assert.That(m_setUpRan, "Check stack trace");
            return m_bufferedEvents.Count;
        }

        protected bool HasPendingEvents()
        {
            Assert.That(m_setUpRan, "Check stack trace");
            return GetNumberOfEventsInBuffer() > 0;
        }

        protected abstract void ParsePendingEvents(List<object> listOfItems);

        protected abstract void SubmitData();

        protected abstract List<object> GetJsonForSending();
    }
}
