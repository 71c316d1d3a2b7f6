/*
 * Posts analytics payloads through a coroutine hosted on a given MonoBehaviour and reports the
 * outcome to an optional callback as a LoadDataResult. The instance is kept in a static field, and
 * building a second one trips the assertion. A request counts as successful only when the
 * transport reports no error and the response body is a JSON object whose "status" is "success".
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Rennelor.Tools.Assertions;
using Rennelor.Library;


using UnityEngine;

namespace Rennelor.Tools.Net
{
    [LibraryInfo("Connector", 1.0f, "Fortune", "OBSOLETE, use Net tools instead - MC")]
    public class Connector
    {
        public struct LoadDataResult
        {
            public bool m_success;
            public string m_url;
            public string m_data;
            /// <summary>
            /// Carries the caller's event count unchanged, so the receiver knows how many queued
            /// events this send covered.
            /// </summary>
            public int m_numBatchEvents;

            public LoadDataResult(bool success, string url, string data, int numBatchEvents)
            {
                m_success = success;
                m_url = url;
                m_data = data;
                m_numBatchEvents = numBatchEvents;
            }
        }

        private UnityEngine.MonoBehaviour m_root;
        private static Connector m_instance = null;

        public Connector(UnityEngine.MonoBehaviour rootBehaviour)
        {
            Assert.That(m_instance == null, "Singleton 'Connector' already has an instance!");
            // The field is set even if the assertion above does not stop execution, so a later
            // instance replaces the earlier one.
            m_instance = this;

            m_root = rootBehaviour;
        }

        public static Connector Instance { get { return m_instance; } }

        public void SubmitAnalytic(string userAgent, string url, byte[] analytic, int numEvents, System.Action<LoadDataResult> callback = null)
        {
            // StartCoroutine needs an active, enabled behaviour; otherwise nothing is sent and the
            // callback never runs.
            if (m_root.isActiveAndEnabled)
            {
                m_root.StartCoroutine(SendAnalytic(userAgent, url, analytic, numEvents, callback));
            }
            else
            {
                Assert.Fail("Root behaviour isn't enabled");
            }
        }

        private IEnumerator SendAnalytic(string userAgent, string url, byte[] analytic, int numberOfEvents, System.Action<LoadDataResult> callback = null)
        {
            var analyticHeaders = new Dictionary<string, string>();
            // When the device reports no reachability, the request still goes out, but with no
            // headers.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                analyticHeaders.Add("User-Agent", userAgent);
                analyticHeaders.Add("Content-Type", "application/json; charset=UTF-8");
            }

            var encoding = new System.Text.UTF8Encoding();

            var www = new WWW(url, analytic, analyticHeaders);
            // Yielding the WWW suspends the coroutine until the request completes or fails.
            yield return www;

            // Verify response
            bool reqSuccess = www.error == null;
            if (reqSuccess)
            {
                var responseJson = encoding.GetString(www.bytes, 0, www.bytes.Length);
                var response = Json.Deserialize(responseJson) as Dictionary<string, object>;
                // Equals compares the boxed value with "success", so a missing key, a non-object
                // body or any other status value counts as failure.
                reqSuccess = response != null && response.ContainsKey("status") && response["status"].Equals("success");
            }
            else
            {
                UnityEngine.Debug.LogWarning("SendAnalytic() - " + www.error + ", url - " + www.url);
            }

            // The response text is passed on even when the request failed.
            LoadDataResult result = new LoadDataResult(reqSuccess, url, www.text, numberOfEvents);
            if (callback != null)
            {
                callback.Invoke(result);
            }

            www.Dispose();
        }
    }
}
