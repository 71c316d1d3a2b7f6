/*
 * Runs each HTTP GET or POST on a new background thread and hands its result to the main thread
 * through the scene's CallbackSynchroniser. Send copies the headers, builds a request with a
 * scaled timeout, a Timestamp header and an optional hook, writes any body, then reads the status,
 * body and Checksum and Timestamp headers. Only one path runs, chosen by comparing the status with
 * expectedStatus: onChecksum then onOk, or onError. A request with no response reports status 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Rennelor.Tools.Net;
using UnityEngine;

/// <summary>
/// Sends one HTTP request on a worker thread and hands its outcome back on the main thread, on a
/// later frame, through the scene's CallbackSynchroniser.
/// </summary>
public class HttpUtils
{
    /// <summary>
    /// Called on the worker thread with the built request and its body (empty for GET), before any
    /// body is written.
    /// </summary>
    public delegate void PostProcessRequest(HttpWebRequest request, string body);

    /// <summary>
    /// Seconds a request may take before it counts as unanswered, times its multiplier.
    /// </summary>
    public const int BASE_TIMEOUT_SECONDS = 15;

    private static HttpUtils _instance;

    public static HttpUtils Instance
    {
        // Created on first use; it holds no state, so each call stands alone.
        get { return _instance ?? (_instance = new HttpUtils()); }
    }

    public void Get(string uri, HttpStatusCode expectedStatus, Action<HttpStatusCode, string> onError, Dictionary<string, string> headers,
                    PostProcessRequest postProcess, Action<string> onOk, float timeoutMultiplier, Action<string, string, string> onChecksum)
    {
        Send("GET", uri, null, expectedStatus, onError, headers, postProcess, onOk, timeoutMultiplier, onChecksum);
    }

    public void Post(string uri, string data, HttpStatusCode expectedStatus, Action<HttpStatusCode, string> onError, Dictionary<string, string> headers,
                     PostProcessRequest postProcess, Action<string> onOk, float timeoutMultiplier, Action<string, string, string> onChecksum)
    {
        // A null body becomes empty, so a POST always writes a body, with Content-Length 0 when
        // there is none.
        Send("POST", uri, data ?? string.Empty, expectedStatus, onError, headers, postProcess, onOk, timeoutMultiplier, onChecksum);
    }

    private void Send(string method, string uri, string body, HttpStatusCode expectedStatus, Action<HttpStatusCode, string> onError, Dictionary<string, string> headers,
                      PostProcessRequest postProcess, Action<string> onOk, float timeoutMultiplier, Action<string, string, string> onChecksum)
    {
        // Found here on the calling thread, because Unity's object lookups run only on the main
        // thread; the result callback needs one in the scene.
        var synchroniser = UnityEngine.Object.FindObjectOfType<CallbackSynchroniser>();
        // Copied so the caller may change its dictionary after Send returns; null means no extra
        // headers.
        var headersToSend = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());

        // A thread of its own: the request blocks it until the answer or the timeout.
        new Thread(delegate ()
        {
            HttpStatusCode status = 0;
            string responseBody = string.Empty;
            string checksum = null;
            string timestamp = null;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = method;
                // For example, a multiplier of 2 gives 15 * 1000 * 2 = 30000 ms; the cast drops
                // any fraction.
                request.Timeout = (int)(BASE_TIMEOUT_SECONDS * 1000 * timeoutMultiplier);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                request.ContentType = "application/json";
                foreach (var header in headersToSend)
                    request.Headers[header.Key] = header.Value;
                // Set after the caller's headers, so it replaces any Timestamp they passed; UTC
                // with milliseconds.
                request.Headers.Set("Timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));

                if (postProcess != null)
                    postProcess(request, body ?? string.Empty);

                // GET passes null and so writes no body.
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentLength = bytes.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(bytes, 0, bytes.Length);
                }

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e)
                {
                    // A status other than 2xx still comes with a response; no response leaves
                    // status 0.
                    response = e.Response as HttpWebResponse;
                    // Rethrown to the outer catch, which logs the failure and leaves status 0.
                    if (response == null)
                        throw;
                }

                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    status = response.StatusCode;
                    responseBody = reader.ReadToEnd();
                    // Headers the response lacks read as null and reach onChecksum as null.
                    checksum = response.Headers["Checksum"];
                    timestamp = response.Headers["Timestamp"];
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("HttpUtils: " + method + " " + uri + " got no response: " + e.Message);
                // The status may already be set if the body read failed; resetting it makes a
                // partly read response count as none.
                status = 0;
            }

            synchroniser.AddCallback(delegate
            {
                // Runs on the main thread on a later frame; onChecksum gets the checksum, body and
                // timestamp before onOk gets the body.
                if (status == expectedStatus)
                {
                    if (onChecksum != null)
                        onChecksum(checksum, responseBody, timestamp);
                    if (onOk != null)
                        onOk(responseBody);
                }
                else if (onError != null)
                {
                    onError(status, responseBody);
                }
            });
        }) { IsBackground = true }.Start();
    }
}
