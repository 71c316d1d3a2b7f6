/*
 * Sends every GET and POST to the game server through one queue so that only one request is in
 * flight at a time. Get and Post build an HttpUtilsRequest, and SubmitRequest either sends it or
 * appends it to _pendingRequests. The success callback passes the parsed result to the main thread
 * before it submits the next queued request. Failures go through CreateErrorCallback, which tries
 * custom status handling, then the caller's error callback, then automatic retries, and finally a
 * user prompt. Signed requests and checked responses both use an HMAC keyed by the secret from
 * SetAuthorizationCredentials, which must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using BountyStars.Api.State.Errors.Responses;

using Rennelor;
using Rennelor.Tools.Net;

namespace BountyStars
{
    // A single point of contact for network requests
    // Ensures that a queue is maintained and only one request is sent at a time
    public class Connector
    {
        /// <summary>
        /// Caps automatic resends for auto-retry requests, so a first or second failed send is
        /// resent and the third failure prompts the user. It also caps throttled resends in
        /// WaitAndRetry.
        /// </summary>
        public const int NUMBER_OF_AUTOMATIC_RETRIES = 3;
        /// <summary>
        /// Upper bound for IncreasedTimeout, which grows by one on each connectivity failure.
        /// </summary>
        public const float MAXIMUM_TIMEOUT_INCREASE = 4f;

        GameAPI _gameAPI;

        /// <summary>
        /// Base address without a trailing slash; Get and Post append the path directly to it.
        /// </summary>
        string _serverUri;
        string _accessKey;
        /// <summary>
        /// HMAC key, null until SetAuthorizationCredentials is called; both signing and response
        /// checking throw while it is null.
        /// </summary>
        byte[] _accessSecretBytes;

        /// <summary>
        /// A single dictionary handed to every submission. SetUserBucket and
        /// UpdateUserContentVersion change it in place, so later submissions get the new values.
        /// </summary>
        Dictionary<string, string> _headers = null;

        CallbackSynchroniser _callbackSynchroniser;

        /// <summary>
        /// First-in, first-out list of requests that arrived while another was in flight;
        /// SubmitNextRequest takes entries from index 0.
        /// </summary>
        List<HttpUtilsRequest> _pendingRequests = null;
        /// <summary>
        /// Set when a request is handed to HttpUtils and cleared by the response and error
        /// callbacks; it alone decides between sending and queueing.
        /// </summary>
        bool _requestInProgress = false;
        
        StringEnumConverter _enumConverter;
        IsoDateTimeConverter _dateConverter;

        Popups.PopupController _popupController;

        /// <summary>
        /// Number of requests waiting on the current login; zero means no login is under way.
        /// </summary>
        int _reauthCount;
        /// <summary>
        /// Multicast delegate of resubmissions, all invoked by the one login completion.
        /// </summary>
        Action _reauthenticateCallback;

        public Connector(string uri, GameAPI gameAPI, Popups.PopupController popupController) {
            _gameAPI = gameAPI;
            _serverUri = uri;

            _popupController = popupController;

            // Only one trailing slash is removed, so a base ending in 'api/' and the path
            // '/bounty' join as 'api/bounty', not 'api//bounty'.
            if (uri.EndsWith("/") == true) {
                _serverUri = uri.Substring(0, _serverUri.Length - 1);
            }

            _enumConverter = new StringEnumConverter();
            _dateConverter = new IsoDateTimeConverter();

            _pendingRequests = new List<HttpUtilsRequest>(2);
            _requestInProgress = false;

            SetHeaders();

            // The synchroniser must already exist in the scene, because every success callback and
            // throttled retry runs through it.
            _callbackSynchroniser = UnityEngine.Object.FindObjectOfType<CallbackSynchroniser>();
        }

        /// <summary>
        /// Queues the request without touching Attempts while another is in flight, so Attempts
        /// counts only real sends.
        /// </summary>
        void SubmitRequest(HttpUtilsRequest request)
        {
            if (_requestInProgress == false) {
                if (request.Method.ToUpper() == "GET") {
                    _requestInProgress = true;
                    request.Attempts++;
                    // A GET always gets the authorisation header and the response checksum check,
                    // because the Unauthorised flag is read only for POST.
                    HttpUtils.Instance.Get(
                        request.Uri,
                        request.ExpectedStatus,
                        CreateErrorCallback(request),
                        _headers,
                        SetAuthorizationHeader,
                        request.Callback,
                        request.IncreasedTimeout,
                        CreateChecksumCallback(request, _headers)
                    );
                } else if (request.Method.ToUpper() == "POST") {
                    _requestInProgress = true;

                    // Unauthorised POSTs go out unsigned and skip the checksum callback.
                    HttpUtils.PostProcessRequest postProcAuthHeader = null;
                    if (!request.Unauthorised) {
                        postProcAuthHeader = SetAuthorizationHeader;
                    }
                    request.Attempts++;
                    HttpUtils.Instance.Post(
                        request.Uri,
                        request.Data,
                        request.ExpectedStatus,
                        CreateErrorCallback(request),
                        _headers,
                        postProcAuthHeader,
                        request.Callback,
                        request.IncreasedTimeout,
                        request.Unauthorised ? null : CreateChecksumCallback(request, _headers)
                    );
                } else {
                    // If more methods need supporting
                    throw new UnityException("Unsupported HTTP Method");
                }
                // The spinner gets true only for a resend of an auto-retry request, for example
                // when Attempts is 2 after one failure.
                if (!request.HideSpinner) {
                    _popupController.ShowSpinner(request.Attempts > 1 && request.AutoRetry);
                } 
            } else {
                _pendingRequests.Add(request);
            }
        }

        /// <summary>
        /// Pops the oldest queued request; if another request was started meanwhile, SubmitRequest
        /// puts it back at the end of the queue.
        /// </summary>
        void SubmitNextRequest()
        {
            if (_pendingRequests.Count > 0) {
                var request = _pendingRequests[0];
                _pendingRequests.RemoveAt(0);
                SubmitRequest(request);
            }
        }

        /// <summary>
        /// Builds the failure handler for one request; the closure keeps the request, so retries
        /// reuse its Attempts and IncreasedTimeout.
        /// </summary>
        Action<HttpStatusCode, string> CreateErrorCallback(HttpUtilsRequest request)
        {
            return (statusCode, responseBody) => {
                // Cleared first so that any resend below goes straight out and is not queued.
                _requestInProgress = false;
                _popupController.HideSpinner();

                // Try and handle Custom Error Codes (code plus user retry should handle standard ones!)
                if (HandleCustomHttpStatusCode((int)statusCode, request, responseBody) == false) {

                    // Null when the body is not valid error JSON, and a null value also skips the
                    // caller's error callback below.
                    ErrorResponse errorInfo = ParseErrorInfo(statusCode, responseBody);

                    LogErrorInfo(statusCode, errorInfo);

                    // Find out whether request error calllback handles this properly
                    if (request.ErrorCallback != null && errorInfo != null) {
                        // A true return means the caller dealt with the error, so no retry or
                        // prompt follows and the queue moves on.
                        if (request.ErrorCallback(errorInfo) == true) {
                            if (_pendingRequests.Count > 0) {
                                // submit next request
                                SubmitNextRequest();
                            }
                            return;
                        }
                    }

                    // Connectivity failures raise the timeout factor. With IncreasedTimeout 1 and
                    // Attempts 1, Clamp gives 1, which matches, so it becomes 2; the next failure
                    // gives 3, then 4, where it stays. A POST starting at 2 goes to 3.
                    if (statusCode == 0){
                        float timeOut = Mathf.Clamp (request.Attempts, request.IncreasedTimeout, MAXIMUM_TIMEOUT_INCREASE);
                        if (timeOut == request.IncreasedTimeout && timeOut < MAXIMUM_TIMEOUT_INCREASE) {
                            timeOut += 1f;
                        }
                        request.IncreasedTimeout = timeOut;
                    }

                    // A 400 gets no retry here; the only choice offered is a restart into the
                    // startup scene.
                    if (statusCode == HttpStatusCode.BadRequest) {
                        string message = LocalisedStrings.FindStringForKey("communication_error_message");

                        _popupController.ShowErrorPrompt(message, "connection_error", statusCode.ToString(), ((errorInfo != null && errorInfo.Error != null) ? errorInfo.Error.Code.ToString() : string.Empty),
                                                 LocalisedStrings.FindStringForKey("restart"), () => { SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap); });
                    }
                    else if (request.Attempts < NUMBER_OF_AUTOMATIC_RETRIES && request.AutoRetry == true) {
                        // Auto retry a set amount of times
                        SubmitRequest(request);
                    } else {
						// Reached once automatic retries are used up or disabled; the prompt's
						// retry resends the same request, which raises Attempts again.
						string errorMessage = LocalisedStrings.FindStringForKey ("communication_error_message");
						string promptText = LocalisedStrings.FindStringForKey ("retry");
						// After five sends the prompt switches to a restart, except for status 0,
						// which keeps offering retry.
						bool shouldRestart = statusCode != 0 && request.Attempts >= 5;
						if (shouldRestart) {
							errorMessage = LocalisedStrings.FindStringForKey ("max_retry_message");
							promptText = LocalisedStrings.FindStringForKey ("restart");
						}

                        _popupController.ShowErrorPrompt(errorMessage, "connection_error", statusCode.ToString(), ((errorInfo != null && errorInfo.Error != null) ? errorInfo.Error.Code.ToString() : string.Empty),
                                                 promptText, () => {
							                                if (shouldRestart) {
                                                                 SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap);
							                                  } else {
                                                              SubmitRequest(request);
							                                  }
						                                }
						);
                    }
                }
            };
        }

        /// <summary>
        /// Status 0 and 403 get synthetic errors with codes -1 and 10099, without reading the body.
        /// Other statuses are parsed from JSON and give null when parsing throws.
        /// </summary>
        private ErrorResponse ParseErrorInfo(HttpStatusCode statusCode, string responseBody)
        {
            ErrorResponse info = null;
            if (statusCode == 0) {
                //No connectivity
                info = new ErrorResponse();
                info.Error = new Error();
                info.Error.Code = -1;
                info.Error.Message = "Connectivity Issue";
            } else if (statusCode == HttpStatusCode.Forbidden) {
                //Forbidden
                info = new ErrorResponse();
                info.Error = new Error();
                info.Error.Code = 10099;
                info.Error.Message = "Forbidden";
            } else {
                try {
                    info = JsonConvert.DeserializeObject<ErrorResponse>(responseBody, _enumConverter, _dateConverter);
                } catch {
                    Debug.LogErrorFormat("Could not serialize response body to error class\nStatus Code: {0} - {1}\nResponse Body: {2}", ((int)statusCode).ToString(), statusCode.ToString(), JsonUtils.FormatJson(responseBody));
                }
            }

            return info;
        }

        private static void LogErrorInfo (HttpStatusCode statusCode, ErrorResponse errorInfo)
        {
            // A debug block is added only when the server sent DebugInfo.
            if (errorInfo != null && errorInfo.Error != null) {
                string debugInfo = string.Empty;

                if (errorInfo.DebugInfo != null) {
                    debugInfo = string.Format("\nExceptionType:{0}\nMessage:{1}\nSource:{2}\nTrace As String:{3}\nInner Exception Type:{4}\nInner Message:{5}\nInner Source:{6}\nInner Trace As String:{7}",
                        errorInfo.DebugInfo.ExceptionType, errorInfo.DebugInfo.Message, errorInfo.DebugInfo.Source, errorInfo.DebugInfo.TraceAsString,
                        errorInfo.DebugInfo.InnerExceptionType, errorInfo.DebugInfo.InnerMessage, errorInfo.DebugInfo.InnerSource, errorInfo.DebugInfo.InnerTraceAsString);
                }

				Debug.LogErrorFormat("{0} - {1}\n\"{2}\" ({3}: \"{4}\"){5}", ((int)statusCode).ToString(), statusCode.ToString(), errorInfo.Error.Message, errorInfo.Error.Category, errorInfo.Error.Code, debugInfo);
            }
        }

        /// <summary>
        /// Only a 200 counts as success. Paths are expected to begin with '/', because the base has
        /// had its trailing slash removed.
        /// </summary>
        public void Get<TResponse>(string path, Action<TResponse> callback, Func<ErrorResponse, bool> errorCallback = null, bool hideSpinner = false, bool autoRetry = true)
        {
            var expectedStatus = HttpStatusCode.OK;
            var uri = _serverUri + path;

            // No IncreasedTimeout is set here, so a GET starts from the request type's default
            // value.
            var request = new HttpUtilsRequest {
                Uri = uri,
                ExpectedStatus = expectedStatus,
                ErrorCallback = errorCallback,
                ContentUpdateCallback = null,
                Callback = CreateResponseCallback<TResponse>(callback),
                Method = "GET",
                AutoRetry = autoRetry,
                HideSpinner = hideSpinner
            };

            SubmitRequest(request);
        }

        public void Post<TRequest, TResponse>(string path, TRequest requestData, Action<TResponse> callback, Func<ErrorResponse, bool> errorCallback = null, 
                                              bool unAuthorised = false, bool hideSpinner = false, bool increasedTimeout = false, bool autoRetry = true, Func<string, bool> contentUpdateCallback = null)
        {
            var expectedStatus = HttpStatusCode.OK;
            var uri = _serverUri + path;
            // The body is serialised once, up front, with enums as strings and dates in ISO form.
            var dataAsString = JsonConvert.SerializeObject(requestData, _enumConverter, _dateConverter);

            var request = new HttpUtilsRequest {
                Uri = uri,
                Data = dataAsString,
                ExpectedStatus = expectedStatus,
                ErrorCallback = errorCallback,
                ContentUpdateCallback = contentUpdateCallback,
                Callback = CreateResponseCallback<TResponse>(callback),
                Method = "POST",
                Unauthorised = unAuthorised,
                IncreasedTimeout = increasedTimeout ? 2f : 1f,
                AutoRetry = autoRetry,
                HideSpinner = hideSpinner
            };

            SubmitRequest(request);
        }

        /// <summary>
        /// Wraps the typed callback for HttpUtils. If parsing fails, it reports to analytics and
        /// still calls back with default(TResponse), which is null for a class type.
        /// </summary>
        Action<string> CreateResponseCallback<TResponse>(Action<TResponse> callback)
        {
            return (response) => {
                _requestInProgress = false;
                _popupController.HideSpinner();

                var responseInfo = default(TResponse);

                try {
                    responseInfo = JsonConvert.DeserializeObject<TResponse>(response, _enumConverter, _dateConverter);
                } catch (Exception e) {
                    AnalyticsController.Error("server_response_parse_error", ((int)HttpStatusCode.OK).ToString(), typeof(TResponse).Name);
                    Debug.LogErrorFormat("Could not serialize response body to {0}\n\nResponse Body: {1}",
                        typeof(TResponse).Name, response);
                    Debug.LogError(e.Message);
                }
               
                // Don't Expose threading to callback Consumers, kick onto the main thread
                if (callback != null) {
                    // The next queued request is sent only after the consumer's callback has run.
                    _callbackSynchroniser.AddCallback(() => {
                        callback(responseInfo);
                        SubmitNextRequest();
                    });
                } else {
                    _callbackSynchroniser.AddCallback(SubmitNextRequest);
                }
            };
        }

        /// <summary>
        /// Checks the server's response signature by rebuilding the request-signing string, with
        /// the response's timestamp and body in place of the request's, and comparing HMACs.
        /// </summary>
        Action<string, string, string> CreateChecksumCallback(HttpUtilsRequest request, Dictionary<string, string> headers)
        {
            return (checksum, responseBody, timestamp) => {
                if (_accessSecretBytes != null) {
                    // WebRequest.Create only parses the URI here; the query string is not part of
                    // the hash.
                    var webRequest = (HttpWebRequest)WebRequest.Create(request.Uri);

                    // Authority includes the port when it is not the scheme's default.
                    string host = webRequest.RequestUri.Authority;
                    string absolutePath = webRequest.RequestUri.AbsolutePath;
                    string method = request.Method;

                    // RequestType ("Host" string) "Resource" (URI is not escaped again)
                    var hashString = string.Concat(method, '\n', host, '\n', absolutePath, '\n', timestamp, '\n', responseBody);
                    var data = Encoding.ASCII.GetBytes(hashString);
                    using (HMACSHA256 hmac = new HMACSHA256(_accessSecretBytes)) {
                        byte[] hashBytes = hmac.ComputeHash(data);
                        // BitConverter gives uppercase hex pairs joined by hyphens, and removing
                        // them leaves 64 characters. string.Compare is case-sensitive, so the
                        // checksum must match that exact form.
                        var hashText = BitConverter.ToString(hashBytes).Replace("-", string.Empty);

                        // A missing or different checksum brings up a restart prompt.
                        if (checksum == null || string.Compare(hashText, checksum) != 0) {
                            string message = LocalisedStrings.FindStringForKey ("max_retry_message");
                            _popupController.ShowErrorPrompt(message, "checksum_fail", string.Empty, string.Empty,
                                         LocalisedStrings.FindStringForKey("restart"), () => { SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap); });
                        }
                    }
                } else {
                    throw new UnityException("_accessSecret is null");
                }
            };
        }

        /// <summary>
        /// Returns true only when the status was fully handled. The 401/419 login-or-register
        /// branch shows a prompt but returns false, so the general error handling runs as well.
        /// </summary>
        private bool HandleCustomHttpStatusCode(int status, HttpUtilsRequest request, string response)
        {
            bool statusCodeHandled = false;
            switch (status) {
                case 401: // Invalid Access Key or Unauthorized
                case 419:
                    // A failed login or register cannot be cured by logging in again, so it
                    // prompts for a restart.
                    if(request.Uri.EndsWith("/identity/login") == false && request.Uri.EndsWith("/identity/register") == false) {
                        statusCodeHandled = true;
                        Reauthenticate(request);
                    } else {
						string message = LocalisedStrings.FindStringForKey ("communication_error_message");
                        _popupController.ShowErrorPrompt(message, "connection_error", status.ToString(), string.Empty,
                                                     LocalisedStrings.FindStringForKey("restart"), () => { SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap); });
                    }
                    break;
                case 409: // Request limit reached
                case 429:
                    statusCodeHandled = true;

                    // The coroutine runs on the synchroniser because StartCoroutine needs a
                    // MonoBehaviour, and Connector is not one.
                    _callbackSynchroniser.StartCoroutine(WaitAndRetry(request));
                    
                    Debug.LogWarning("Too Many Requests, this shouldn't be possible, connector should queue them up");

                    break;
                case 470: // App Update Required
					statusCodeHandled = true;
                    string appStoreUrl = string.Empty;

					appStoreUrl = Config.AndroidURL;

					string updateMessage = LocalisedStrings.FindStringForKey ("app_update_message");
                    _popupController.ShowErrorPrompt(updateMessage, "client_update", status.ToString(), string.Empty,
                                                    LocalisedStrings.FindStringForKey("ok"), () => { Application.OpenURL(appStoreUrl); } );
                    break;
                case 471: // Content Data Update Required
					statusCodeHandled = true;
                    string url = null;
                    try {
                        // The 471 body must carry a Location; without one, the thrown exception
                        // ends handling of this error.
                        url = JsonConvert.DeserializeObject<ContentUpdateError>(response).Location;
                    } catch {
                        AnalyticsController.Error("content_update_parse_error", status.ToString(), string.Empty);
                        throw new UnityException("\"Data Update Required\" however unable to parse url from server response: " + response);
                    }

                    // Update cms_url in PlayerPrefs to reflect up to date data information
                    PlayerPrefs.SetString("cms_url", url);
                    // Language and locale are stored together with the URL.
                    PlayerPrefs.SetString("cms_lang", DeviceUtils.GetLanguage());
                    PlayerPrefs.SetString("cms_locale", DeviceUtils.GetLocale());

                    bool contentUpdateHandled = false;
                    if (request.ContentUpdateCallback != null) {
                        // The request's own handler may accept the new content location, and a
                        // true return suppresses the restart prompt.
                        contentUpdateHandled = request.ContentUpdateCallback(url);
                    }

                    if (contentUpdateHandled == false) {
						string contentVersionMessage = LocalisedStrings.FindStringForKey ("max_retry_message");
                        _popupController.ShowErrorPrompt(contentVersionMessage, "content_update", status.ToString(), string.Empty,
                                                         LocalisedStrings.FindStringForKey("restart"), () => { SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap); });
                    }

                    break;
            }

            return statusCodeHandled;
        }

        /// <summary>
        /// Throttled requests are resent after RetryWaitTime plus 1, then 2, then 3 seconds, and a
        /// fourth throttle shows a restart prompt. ChokeRetries is kept apart from Attempts, though
        /// each resend still raises Attempts.
        /// </summary>
        IEnumerator WaitAndRetry(HttpUtilsRequest request)
        {
            if (request.ChokeRetries < NUMBER_OF_AUTOMATIC_RETRIES) {
                request.ChokeRetries++;
                yield return new WaitForSeconds(request.RetryWaitTime + request.ChokeRetries);
                SubmitRequest(request);
            } else {
                string errorMessage = LocalisedStrings.FindStringForKey("communication_error_message");
                _popupController.ShowErrorPrompt(errorMessage, "connection_error", string.Empty, string.Empty,
                     LocalisedStrings.FindStringForKey("restart"), () => { SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap); });
            }
        }

        /// <summary>
        /// Built once in the constructor; platform, locale, language and version are read at that
        /// moment.
        /// </summary>
        void SetHeaders()
        {
            _headers = new Dictionary<string, string>();
            _headers["Accept-Encoding"] = "gzip,deflate";
            _headers["User-Locale"] = DeviceUtils.GetLocale();
            _headers["User-Lang"] = DeviceUtils.GetLanguage();
            _headers["User-Platform"] = GetPlatform();
            _headers["User-App-Version"] = ConfigUtils.GameVersion;
            _headers["User-Content-Version"] = Rennelor.Tools.Obsatia.ObsatiaCMS.ContentVersion;

            // With this cheat flag on, both version headers are left out of every request.
            if (Cheats.Enabled && MonoBehaviourSingleton<Cheats>.Instance.BurkeAndBestDev)
            {
                Debug.Log("removing header 'User-App-Version' " + _headers["User-App-Version"]);
                _headers.Remove("User-App-Version");

                Debug.Log("removing header 'User-Content-Version' " + _headers["User-Content-Version"]);
                _headers.Remove("User-Content-Version");
            }
        }

        public void SetUserBucket(string bucket)
        {
            // Adds or replaces the bucket header for requests submitted after this call.
            _headers["User-Bucket"] = bucket;
            Debug.Log(":: Connector :: User Bucket Header Updated to " + _headers["User-Bucket"]);
        }

        /// <summary>
        /// The cheat check is repeated because this line adds back a header that SetHeaders may
        /// have removed.
        /// </summary>
        public void UpdateUserContentVersion()
        {
            _headers["User-Content-Version"] = Rennelor.Tools.Obsatia.ObsatiaCMS.ContentVersion;
            Debug.Log(":: Connector :: User Content Version Updated to " + _headers["User-Content-Version"]);

            if (Cheats.Enabled && MonoBehaviourSingleton<Cheats>.Instance.BurkeAndBestDev)
            {
                Debug.Log("removing header 'User-Content-Version' " + _headers["User-Content-Version"]);
                _headers.Remove("User-Content-Version");
            }
        }

        /// <summary>
        /// The macOS editor reports as ios. Unlisted platforms fall back to the lowercased enum
        /// name, so WindowsPlayer becomes 'windowsplayer'.
        /// </summary>
        string GetPlatform()
        {
            switch (Application.platform) {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                return "ios";
            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerARM:
                return "win8";
            case RuntimePlatform.WP8Player:
                return "wp8";
            case RuntimePlatform.WindowsEditor:
                return "wineditor";
            default:
                return Application.platform.ToString().ToLower();
            }
        }

        /// <summary>
        /// The first unauthorised request starts a login, and later ones only join the delegate and
        /// raise the count.
        /// </summary>
        public void Reauthenticate(HttpUtilsRequest request)
        {
            Action reauthAttempt = () => { 
                SubmitRequest(request); 
                // Each resubmission counts down. With three joined requests the count goes 3, 2,
                // 1, 0, and the delegate is then cleared, so the next unauthorised response starts
                // a fresh login.
                _reauthCount--;
                if (_reauthCount == 0) {
                    _reauthenticateCallback = null;
                }
            };

            if (_reauthCount == 0) {
                _reauthCount++;

                _reauthenticateCallback = reauthAttempt;
                // The second argument is false only for requests ending in "/bounty/update". Every
                // queued reauth callback fires from this single login call, which reads the
                // delegate when it runs, after the later requests have joined it.
                _gameAPI.Login( () => _reauthenticateCallback(), (!request.Uri.EndsWith("/bounty/update")) );
            } else {
                _reauthCount++;
                _reauthenticateCallback += reauthAttempt;
            }
        }

        /// <summary>
        /// Must be called before any signed request. The secret is used as UTF-8 bytes, while the
        /// key goes into the header as text.
        /// </summary>
        public void SetAuthorizationCredentials(string accessKey, string accessSecret)
        {
            _accessKey = accessKey;
            _accessSecretBytes = Encoding.UTF8.GetBytes(accessSecret);
        }

        /// <summary>
        /// Passed to HttpUtils as the post-process hook that signs the outgoing request. For key
        /// 'abc' the header reads 'HMAC abc:' followed by 64 uppercase hex characters.
        /// </summary>
        void SetAuthorizationHeader(HttpWebRequest request, string body)
        {
            if (_accessSecretBytes != null) {
                // The header is the access key plus an HMAC SHA256 hash of a combination of request properties.
                // RequestType ("Host" string) "Resource" (URI is not escaped again) timestamp -- Doesn't include query string
                // Content of request body (Newline is always \n (ASCII 0x0A ) for OS agnostic)

                string timestamp = request.Headers.Get("Timestamp") ?? string.Empty;

                var hashString = string.Concat(request.Method, '\n', request.RequestUri.Authority, '\n', request.RequestUri.AbsolutePath, '\n', timestamp, '\n', body);
                var data = Encoding.ASCII.GetBytes(hashString);
                using (HMACSHA256 hmac = new HMACSHA256(_accessSecretBytes)) {
                    var hashBytes = hmac.ComputeHash(data);
                    var hashText = BitConverter.ToString(hashBytes).Replace("-", string.Empty);
                    request.Headers.Set("Authorization", string.Concat("HMAC ", _accessKey, ':', hashText));
                }
            } else {
                throw new UnityException("_accessSecret is null");
            }
        }
    }
}
