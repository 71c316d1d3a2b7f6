/*
 * Fetches the CMS data file, from a local copy or from the server, and reports the outcome through
 * one callback. Local loads read the cached file for this build version or, failing that, the copy
 * shipped in streaming assets. Remote loads send the stored ETag and Last-Modified when a cached
 * file exists and treat an empty body as the cached version still being valid. Otherwise they save
 * the response to a temp file, which becomes the cache file, together with updated prefs, only on
 * success. Only one request runs at a time, and the settings live in static fields set by
 * LoadData.
 */
namespace Rennelor.Tools.Obsatia
{
    using System.IO;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Rennelor.Library;
    using Rennelor.Tools.Assertions;

    [LibraryInfo("ObsatiaCMS", 1.1f, "BountyStars", "")]
    public static class ObsatiaCMS
    {
        /// <summary>
        /// Parsed error code that turns a failed request into Fail_ForceUpdate.
        /// </summary>
        private const int OBSATIA_ERROR_FORCE_APP_UPDATE = 410;
        private const string PREFS_ETAG_KEY = "ObsatiaCMS-Etag";
        private const string PREFS_CONTENT_VERSION_KEY = "ObsatiaCMS-ContentVersion";
        private const string PREFS_LAST_MODIFIED_KEY = "ObsatiaCMS-Last-Modified";
        private const string PREFS_BUILD_VERSION_OF_LAST_UPDATE_KEY = "ObsatiaCMS-Build-Version-Of-Last-Update";

        private const string OBSATIA_CACHE_IN_STREAMING_ASSETS_FILE_NAME = "cms_data.json";
        /// <summary>
        /// Deleted at the start of every LoadData, so a leftover from an earlier run can never be
        /// renamed into place.
        /// </summary>
        private const string TEMP_OBSATIA_CACHE_FILE_NAME = "temp_cms_data.json";

        /// <summary>
        /// local reports whether the data came from a local file; data is null for every result
        /// except Success.
        /// </summary>
        public struct LoadDataResult
        {
            public Result result;
            public string data;
            public bool local;
        }

        public enum Result
        {
            Success,
            Aborted_CachedVersionMatches,
            Fail_UnknownErrorReturned,
            Fail_TimedOut,
            Fail_ForceUpdate
        }

        private static bool local;
        private static string url;
        private static string buildVersion;
        private static MonoBehaviour root;
        private static Action<LoadDataResult> callback;

        /// <summary>
        /// Set by LoadData and cleared at the start of HandleLoadDataResult. A second LoadData in
        /// between only logs an error, and its callback is never called.
        /// </summary>
        private static bool requestInProgress = false;

        private static string obsatiaCacheFileName;

        /// <summary>
        /// Header values held between a successful download and
        /// UpdatePrefsAfterLoadingSuccessfully, which saves them and resets them to null.
        /// </summary>
        private static string newEtag;
        private static string newContentVersion;
        private static string newLastModified;

        public static string ETag
        {
            get
            {
                return PlayerPrefs.GetString(PREFS_ETAG_KEY);
            }
        }

        public static string ContentVersion
        {
            get
            {
                return PlayerPrefs.GetString(PREFS_CONTENT_VERSION_KEY);
            }
        }

        public static string LastModified
        {
            get
            {
                return PlayerPrefs.GetString(PREFS_LAST_MODIFIED_KEY);
            }
        }

        /// <summary>
        /// Example: 12 gives ?content-version=12, which fits LoadData's queryString, since that
        /// must start with a question mark.
        /// </summary>
        public static string GetSpecifcContentVersionQueryString(string contentVersion)
        {
            return "?content-version=" + contentVersion;
        }

        /// <summary>
        /// The order matters. Data for an older build and any leftover temp file are removed before
        /// the coroutine starts, so the cache checks in LoadDataCoroutine only see data for this
        /// build.
        /// </summary>
        public static void LoadData(
            bool loadLocally, 
            string cmsUrl, 
            string currentBuildVersion, 
            MonoBehaviour rootBehaviour, 
            Action<LoadDataResult> callbackAction,
            string queryString = null,
            bool localisationDebug = false)
        {
            if (requestInProgress)
            {
                Debug.LogError("Obsatia - Request is already in progess");
                return;
            }
            requestInProgress = true;

            local = loadLocally;
            url = cmsUrl;
            buildVersion = currentBuildVersion;
            root = rootBehaviour;
            callback = callbackAction;

            obsatiaCacheFileName = ObsatiaUtils.GetObsatiaCacheFileNameForVersion(buildVersion);

            CheckBuildVersionToClearOldDataIfNecessary();
            FileManagerUtils.DeleteFileFromCacheIfItExists(TEMP_OBSATIA_CACHE_FILE_NAME);

            root.StartCoroutine(LoadDataCoroutine(local, queryString, localisationDebug));
        }

        private static IEnumerator LoadDataCoroutine(
            bool local, 
            string queryString, 
            bool localisationDebug = false)
        {
            string path = url;
            Dictionary<string, string> httpHeader = null;

            //	Revert to remote if the cached data is missing
            if (local && Cheats.Enabled && Cheats.Instance.LoadLocalWherePossible)
            {
                if (!FileManagerUtils.DoesFileExistInCache(obsatiaCacheFileName))
                {
                    Debug.Log("Cant load locally, revert to remote");
                    local = false;
                    // The result reports where the data really came from.
                    ObsatiaCMS.local = false;
                }
            }

            // When the streaming-assets copy is used, the stored ETag, ContentVersion and
            // Last-Modified are deleted, because no cache file exists for them to describe.
            if (local)
            {
                if (FileManagerUtils.DoesFileExistInCache(obsatiaCacheFileName))
                {
                    Debug.Log("Obsatia - Loading Obsatia data from Cache");
                    path = Path.Combine(FileIO.GetCachePath(true), obsatiaCacheFileName);
                }
                else
                {
                    Debug.Log("Obsatia - Loading Obsatia data from StreamingAssets, file doesn't exist in cache");
                    DeleteEtagAndLastModifiedPrefs();
                    path = FileIO.GetLoadPath(Path.Combine(FileIO.GetStreamingAssetsPath(), OBSATIA_CACHE_IN_STREAMING_ASSETS_FILE_NAME), true);
                }
            }
            else
            {
                // The query string and the debug flag are joined so the second parameter uses &.
                // For example, ?content-version=12 plus debug gives
                // ?content-version=12&localisation_debug=true, while debug alone gives
                // ?localisation_debug=true.
                bool pathHasQuery = false;

                if (!string.IsNullOrEmpty(queryString))
                {
                    Assert.That(queryString.StartsWith("?"), string.Format("Invalid Provided Query String {0}", queryString));
                    path += queryString;
                    pathHasQuery = true;
                }

                if(localisationDebug)
                {
                	path += pathHasQuery ? "&" : "?";
                    path += "localisation_debug=true";
                    pathHasQuery = true;
                }

                // If eTag prefs are set then we have already downloaded+saved this data before
                // so we don't want to redownload it, instead the server will check with eTag and return Status: 304 abort
                if (PlayerPrefs.HasKey(PREFS_ETAG_KEY) && FileManagerUtils.DoesFileExistInCache(obsatiaCacheFileName))
                {
                    httpHeader = new Dictionary<string, string>();
                    httpHeader.Add("If-None-Match", PlayerPrefs.GetString(PREFS_ETAG_KEY));
                    httpHeader.Add("If-Modified-Since", PlayerPrefs.GetString(PREFS_LAST_MODIFIED_KEY));
                }
            }

            Debug.Log("Obsatia - Requesting CMS data: " + path);
            // No completion callback is passed; the coroutine waits on TryLoad and handles the
            // result itself.
            CustomWWW www = new CustomWWW(null, path, root, null, httpHeader);
            yield return www.TryLoad();

            HandleLoadDataResult(local, www);
        }

        /// <summary>
        /// A force-update code yields Fail_ForceUpdate whether the load was local or remote. Other
        /// errors and timeouts produce a failure result when remote but throw when local.
        /// </summary>
        private static void HandleLoadDataResult(bool local, CustomWWW customWWW)
        {
            // Cleared before any callback or exception, so a new LoadData can start from inside
            // the callback or after a throw.
            requestInProgress = false;

            if (customWWW.Failed)
            {
                if (customWWW.GetStatus() == CustomWWW.Status.Error)
                {
                    int errorCode = ObsatiaUtils.GetObsatiaErrorCode(customWWW.WWW);
                    Debug.LogError("Obsatia - Error loading Obsatia, PARSED ERROR: "+errorCode+", URL: "+customWWW.WWW.url+", ERROR: "+customWWW.WWW.error);

                    if (errorCode == OBSATIA_ERROR_FORCE_APP_UPDATE)
                    {
                        Debug.LogWarning("Obsatia - Force app update, load local data if necessary for text strings.");
                        HandleLoadDataFailed(Result.Fail_ForceUpdate, customWWW);
                    }
                    else if (!local)
                    {
                        Debug.LogWarning("Obsatia - Failed to load from Obsatia");
                        HandleLoadDataFailed(Result.Fail_UnknownErrorReturned, customWWW);
                    }
                    else
                    {
                        throw new Exception("Obsatia - Failed to load data locally!");
                    }
                }
                else if (customWWW.GetStatus() == CustomWWW.Status.TimedOut)
                {
                    if (!local)
                    {
                        Debug.LogWarning("Obsatia - Timed out loading from Obsatia");
                        HandleLoadDataFailed(Result.Fail_TimedOut, customWWW);
                    }
                    else
                    {
                        throw new Exception("Obsatia - Timed out whilst loading locally!");
                    }
                }
            }
            else
            {
                if (!local)
                {
                    // We could be getting empty data cause its using if-modify-since etc. The server
                    // could have returned 304 CACHED_VERSION_MATCHES which means the cached version works.
                    if (customWWW.WWW.bytes == null || customWWW.WWW.bytes.Length == 0)
                    {
                        string status = ObsatiaUtils.TryGetStatusFromHeader(customWWW.WWW);
                        Debug.Log("Obsatia - Response from Obsatia was empty. Status:" + status);
                        HandleLoadDataFailed(Result.Aborted_CachedVersionMatches, customWWW);
                        return;
                    }

                    // Step 1. We succesfully downloaded just then, but don't overwrite the old file yet, 
                    // until we succesfully load all the external assets.
                    FileManager.WriteFileToCache(TEMP_OBSATIA_CACHE_FILE_NAME, customWWW.WWW.bytes);

                    // Step 2. Store new values in temporary variables until we rename the temp file to the correct name
                    customWWW.WWW.responseHeaders.TryGetValue("ETAG", out newEtag);
                    customWWW.WWW.responseHeaders.TryGetValue("LAST-MODIFIED", out newLastModified);
                    customWWW.WWW.responseHeaders.TryGetValue("CONTENT-VERSION", out newContentVersion);
                }
                // Local loads write no temp file and read no headers, so step 3 finds nothing to
                // rename and no header prefs change.
                HandleLoadDataSucceeded(customWWW);
            }
        }

        /// <summary>
        /// The callback gets the response text, which for a local load is the file read from the
        /// cache or from streaming assets.
        /// </summary>
        private static void HandleLoadDataSucceeded(CustomWWW customWWW)
        {
            // Step 3. Rename the temp data file to the cache file for this build version
            if (FileManagerUtils.DoesFileExistInCache(TEMP_OBSATIA_CACHE_FILE_NAME))
            {
                FileManagerUtils.RenameFileInCache(TEMP_OBSATIA_CACHE_FILE_NAME, obsatiaCacheFileName);
            }

            // Step 4. Now we have succesfully loaded the data, update the prefs
            UpdatePrefsAfterLoadingSuccessfully();

            LoadDataResult res = new LoadDataResult();
            res.result = Result.Success;
            res.data = customWWW.WWW.text;
            res.local = local;
            if (callback != null)
                callback(res);
        }

        /// <summary>
        /// Also used for Aborted_CachedVersionMatches, so that result carries null data.
        /// </summary>
        private static void HandleLoadDataFailed(Result result, CustomWWW customWWW)
        {
            LoadDataResult res = new LoadDataResult();
            res.result = result;
            res.data = null;
            res.local = local;
            if (callback != null)
                callback(res);
        }

        /// <summary>
        /// The build version of the last update is recorded only when an ETag arrived. On the next
        /// LoadData, CheckBuildVersionToClearOldDataIfNecessary uses it to drop an older build's
        /// cache file.
        /// </summary>
        private static void UpdatePrefsAfterLoadingSuccessfully()
        {
            if (newEtag != null)
            {
                PlayerPrefs.SetString(PREFS_ETAG_KEY, newEtag);
                Debug.Log("Obsatia - eTag updated to " + newEtag);
                PlayerPrefs.SetString(PREFS_BUILD_VERSION_OF_LAST_UPDATE_KEY, buildVersion);
            }

            if (newContentVersion != null)
            {
                PlayerPrefs.SetString(PREFS_CONTENT_VERSION_KEY, newContentVersion);
                Debug.Log("Obsatia - ContentVersion updated to " + newContentVersion);
            }

            if (newLastModified != null)
            {
                PlayerPrefs.SetString(PREFS_LAST_MODIFIED_KEY, newLastModified);
                Debug.Log("Obsatia - LastModified updated to " + newLastModified);
            }

            PlayerPrefs.Save();

            newEtag = null;
            newLastModified = null;
            newContentVersion = null;
        }

        /// <summary>
        /// Prefs are saved only when a key was actually removed.
        /// </summary>
        private static void DeleteEtagAndLastModifiedPrefs()
        {
            bool save = false;

            if (PlayerPrefs.HasKey(PREFS_ETAG_KEY))
            {
                PlayerPrefs.DeleteKey(PREFS_ETAG_KEY);
                save = true;
            }

            if (PlayerPrefs.HasKey(PREFS_CONTENT_VERSION_KEY))
            {
                PlayerPrefs.DeleteKey(PREFS_CONTENT_VERSION_KEY);
                save = true;
            }

            if (PlayerPrefs.HasKey(PREFS_LAST_MODIFIED_KEY))
            {
                PlayerPrefs.DeleteKey(PREFS_LAST_MODIFIED_KEY);
                save = true;
            }

            if (save)
            {
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Example: data last updated under build 1.2 while running 1.3. The 1.2 cache file is
        /// deleted and the header prefs are cleared, so the next remote request sends no
        /// If-None-Match and downloads in full. With no recorded version, nothing happens.
        /// </summary>
        private static void CheckBuildVersionToClearOldDataIfNecessary()
        {
            string buildVersionForDataInCache = PlayerPrefs.GetString(PREFS_BUILD_VERSION_OF_LAST_UPDATE_KEY);
            if (!string.IsNullOrEmpty(buildVersionForDataInCache) && buildVersionForDataInCache != buildVersion)
            {
                string buildVersionForDataInCacheFileName = ObsatiaUtils.GetObsatiaCacheFileNameForVersion(buildVersionForDataInCache);
                FileManagerUtils.DeleteFileFromCacheIfItExists(buildVersionForDataInCacheFileName);

                //	Delete etag prefs
                DeleteEtagAndLastModifiedPrefs();
            }
        }
    }
}
