using UnityEngine;


using System.Text.RegularExpressions;

namespace Rennelor.Tools.Obsatia
{
    /// <summary>
    /// Static helpers for reading HTTP error codes from failed WWW requests and for naming cached
    /// CMS files.
    /// </summary>
    public static class ObsatiaUtils
    {
        // http://stackoverflow.com/a/35488536
        public static int GetObsatiaErrorCode(WWW www)
        {
            // Error field can sometimes be null, this happens with api error messages (http errors) and occasionally
            // certificate failures
            if (www.error == null)
            {
                Debug.LogError("Error in WWW instance is null!");
                // The status header still holds the HTTP code; with no header this gives -1, the
                // shared "no code found" value.
                return GetErrorCodeFromString(TryGetStatusFromHeader(www));
            }

            // Attempt to get the HTTP status code from the header, if this didn't work we'll attempt to parse the error
            // message instead
            string status = TryGetStatusFromHeader(www);
            if (status != null)
            {
                int code = GetErrorCodeFromString(status);
                // A header that holds no digits gives -1, so we fall through to parsing the error
                // message.
                if (code > -1)
                {
                    return code;
                }
            }

            string message = www.error;

            // Remove URL before we parse for the error code, this avoids errors that might appear in the url string
            int urlStartIndex = message.IndexOf(www.url, System.StringComparison.OrdinalIgnoreCase);
            if (urlStartIndex > -1)
            {
                // Only the first occurrence is removed; digits in a second copy of the URL would
                // still be picked up.
                message = message.Remove(urlStartIndex, www.url.Length);
            }

            return GetErrorCodeFromString(message);
        }

        /// <summary>
        /// Returns the first run of digits left after removing "HTTP/x.y" tokens, or -1 for null or
        /// a string with no digits.
        /// </summary>
        private static int GetErrorCodeFromString(string str)
        {
            if (str == null)
            {
                return -1;
            }

            // Strip HTTP text out from WWW message
            // For example error message is "Cannot connect to destination host (http://www.google.com/404)Error: IndexOutOfRangeException"
            str = Regex.Replace(str, @"HTTP\/\d*\.?\d*", string.Empty);

            // Get first number.
            // Code from SO answer -
            // http://stackoverflow.com/a/14977814
            string errorString = Regex.Match(str, @"\d+").Value;

            if (errorString.Length <= 0)
            {
                Debug.LogError("Couldn't obtain error code from: " + str);
                return -1;
            }
            else
            {
                // Convert.ToInt32 throws OverflowException for a digit run longer than int can
                // hold.
                return System.Convert.ToInt32(errorString);
            }
        }

        // Checks response header for a status and returns it if found
        // This is rather brittle as there may not always be a status
        public static string TryGetStatusFromHeader(WWW www)
        {
            string status;
            // TryGetValue leaves status null when the key is absent, which the null check below
            // relies on.
            www.responseHeaders.TryGetValue("STATUS", out status);
            if (status != null)
            {
                return status;
            }

            // hack for android where the response header is incorrectly mapped to NULL
            Debug.LogWarning("Obsatia - 'STATUS' response header wasn't found, this is an Android bug. Attempting to use 'NULL' key as this may work");
            // Returns null when neither key exists; callers must handle that.
            www.responseHeaders.TryGetValue("NULL", out status);

            return status;
        }

        /// <summary>
        /// Helper for quickly constructing file name for caching.
        /// </summary>
        /// <param name="versionString"></param>
        /// <returns></returns>
        public static string GetObsatiaCacheFileNameForVersion(string versionString)
        {
            // "1.2.3" becomes "cms_data_1_2_3.json". versionString must not be null.
            return "cms_data_" + versionString.Replace('.', '_') + ".json";
        }
    }
}
