/*
 * Loads asset definitions through Unity WWW, reading a local cache file when one exists and
 * otherwise fetching the URL and writing the bytes to the cache. Requests for the same URL share
 * one request: _assetsCurrentlyLoading maps each URL to the callbacks waiting on it, and the first
 * coroutine for a URL serves all of them. The group methods count per-asset callbacks to detect
 * completion. Failures of required assets keep their callbacks waiting, queue for retry and raise
 * a connection prompt, which offers Retry and, after three prompts without a successful load,
 * Restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rennelor.Tools;

namespace Rennelor
{

    public class DownloadManager : MonoBehaviourSingleton<DownloadManager>
    {
        public delegate void AssetErrorDelegate( CMS.ObsatiaAssetDefinition assetDefinition, WWW www );
        public delegate void AssetGroupErrorDelegate( Dictionary<CMS.ObsatiaAssetDefinition, WWW> data );
        public delegate void AssetGroupLoadedDelegate( Dictionary<CMS.ObsatiaAssetDefinition, WWW> data );
        public delegate void AssetLoadedDelegate( CMS.ObsatiaAssetDefinition assetDefinition, WWW www );

        /// <summary>
        /// One caller's pair of callbacks for a URL. Calls through LoadFromCacheOrDownload always
        /// fill both with non-null wrappers.
        /// </summary>
        private class CallbackInfo
        {
            public AssetLoadedDelegate OnLoaded;
            public AssetErrorDelegate OnError;
        }
        
        // Ensures the same file is not being loaded twice
        private static Dictionary<string, List<CallbackInfo>> _assetsCurrentlyLoading = new Dictionary<string, List<CallbackInfo>>();

        /// <summary>
        /// Every item reports either success or error, and the group callback fires when the sum of
        /// the two counts reaches assetData.Count. For example, with 3 items where 2 load and 1
        /// fails, the callback receives a dictionary of 2 entries. A required item that fails does
        /// not report until a retry succeeds, so the group waits for it.
        /// </summary>
        public static void LoadGroupFromCacheOrDownload( MonoBehaviour context, List<CMS.ObsatiaAssetDefinition> assetData, AssetGroupLoadedDelegate onAllAssetsLoaded, bool requiredAssets = false )
        {
            Dictionary<CMS.ObsatiaAssetDefinition, WWW> loadedAssets = new Dictionary<CMS.ObsatiaAssetDefinition, WWW>();
            int erroredAssetCount = 0;

            for ( int i = 0; i < assetData.Count; i++ )
            { 
                CMS.ObsatiaAssetDefinition asset = assetData[i];
                LoadFromCacheOrDownload( context, asset, (callbackAssetData, www) =>
                {
                    loadedAssets.Add( callbackAssetData, www );

                    // The group completes once every item has either loaded or failed. Items that
                    // failed are simply absent from the dictionary passed on. An empty list calls
                    // back at once, below.
                    if ( loadedAssets.Count + erroredAssetCount == assetData.Count )
                    {
                        onAllAssetsLoaded( loadedAssets );
                    }

                }, (callbackAssetData, www) =>
                {
                    erroredAssetCount += 1;

                    if ( loadedAssets.Count + erroredAssetCount == assetData.Count )
                    {
                        onAllAssetsLoaded( loadedAssets );
                    }

                }, requiredAssets );
            }

            // With no items, the loop starts nothing and no per-asset callback will ever fire, so
            // completion is reported here directly.
            if ( assetData.Count == 0 )
            {
                onAllAssetsLoaded( loadedAssets );
            }
        }

        /// <summary>
        /// The coroutine runs on the DownloadManager singleton, not on context. The wrappers use
        /// context only to drop results after it has been destroyed, because Unity's null
        /// comparison treats a destroyed object as null.
        /// </summary>
        public static void LoadFromCacheOrDownload( MonoBehaviour context, CMS.ObsatiaAssetDefinition assetData, AssetLoadedDelegate onAssetLoaded = null, AssetErrorDelegate onError = null, bool requiredAsset = false )
        {
            if ( string.IsNullOrEmpty( assetData.Path ) )
            {
                Debug.LogErrorFormat( "{0}: Obsatia Asset Definition Path is empty! Make sure you've commited a texture and that CMS externals have been updated.", context.GetType().FullName );

                // An empty Path reports the error synchronously, but only when context's object is
                // active in the hierarchy. Otherwise no callback fires for this asset.
                if ( onError != null && context != null && context.gameObject != null && context.gameObject.activeInHierarchy == true )
                {
                    onError( assetData, null );
                }
            }
            else
            {
                MonoBehaviourSingleton<DownloadManager>.Instance.StartCoroutine( LoadingCoroutine( assetData, (assetDef, www) =>
                {
                    if ( onAssetLoaded != null && context != null && context.gameObject != null )
                    {
                        onAssetLoaded( assetDef, www);
                    }
                }, (assetDef, www) =>
                {
                    if ( onError != null && context != null && context.gameObject != null )
                    {
                        onError( assetDef, www );
                    }
                }, requiredAsset ) );
            }
        }

        /// <summary>
        /// Completion is counted from PreloadAndCache callbacks, which come only from cached or
        /// successful loads. A failed load calls nothing back here, so onAllAssetsCached does not
        /// fire in that case.
        /// </summary>
        public static void PreloadGroupAndCache( MonoBehaviour context, List<CMS.ObsatiaAssetDefinition> assetData, System.Action onAllAssetsCached = null )
        {
            List<CMS.ObsatiaAssetDefinition> loadedAssets = new List<CMS.ObsatiaAssetDefinition>();
            
            for ( int i = 0; i < assetData.Count; i++ )
            {
                CMS.ObsatiaAssetDefinition assetDataItem = assetData[i];

                PreloadAndCache( context, assetDataItem, ( callbackAssetData ) =>
                {
                    // This only counts callbacks, so every item, cached or loading, has to call back.
                    loadedAssets.Add( assetDataItem );

                    if ( onAllAssetsCached != null && loadedAssets.Count == assetData.Count )
                    {
                        onAllAssetsCached();
                    }
                } );
            }

            if ( onAllAssetsCached != null && assetData.Count == 0 )
            {
                onAllAssetsCached();
            }
        }

        public static void PreloadAndCache( MonoBehaviour context, CMS.ObsatiaAssetDefinition assetData, System.Action<CMS.ObsatiaAssetDefinition> onAssetCached = null )
        {
            // An asset already loading is not skipped: the load below joins it (LoadingCoroutine
            // merges by URL), so it calls back once cached.
            // The check uses assetData.Path without the cache prefix that LoadingCoroutine adds.
            if ( _assetsCurrentlyLoading.ContainsKey( assetData.URL ) == false && FileIO.DoesFileExist( assetData.Path ) == true )
            {
                if ( onAssetCached != null )
                {
                    onAssetCached( assetData );
                }
                return;
            }

            LoadFromCacheOrDownload( context, assetData, ( callbackAssetData, www) =>
            {
                if ( onAssetCached != null )
                {
                    onAssetCached( assetData );
                }
            } );
        }

        /// <summary>
        /// Shared retry state for required assets: the definitions waiting for a retry, the number
        /// of connection prompts shown since the last successful load, and whether a prompt is
        /// currently open.
        /// </summary>
        private static List<CMS.ObsatiaAssetDefinition> _pendingRetries = new List<CMS.ObsatiaAssetDefinition>();
        private static int _attemptedRetriesSinceLastSuccess = 0;
        private static bool _retryPromptShown = false;

        private static IEnumerator LoadingCoroutine( CMS.ObsatiaAssetDefinition assetData, AssetLoadedDelegate onAssetLoaded = null, AssetErrorDelegate onError = null, bool requiredAsset = false, bool isRetry = false )
        {
            string path = assetData.URL;

            string cachePath = FileIO.GetCachePath() + assetData.Path;

            if ( FileIO.DoesFileExist( cachePath ) == true )
            {
                path = FileIO.GetLoadPath( cachePath );
            }

            // Deduplication is keyed by URL. When a request for this URL is already running, this
            // call only adds its callbacks to the shared list and stops, and the running coroutine
            // invokes them.
            bool isLoading = _assetsCurrentlyLoading.ContainsKey( assetData.URL );

            List<CallbackInfo> callbackList = isLoading ? _assetsCurrentlyLoading[assetData.URL] : new List<CallbackInfo>();

            // An entry with no callbacks, such as one from a retry, adds nothing to the list.
            if ( onAssetLoaded != null || onError != null )
            {
                callbackList.Add( new CallbackInfo() { OnLoaded = onAssetLoaded, OnError = onError } );
            }

            // A retry skips both the join check and the Add, because the URL's entry and its
            // original callbacks remain in the dictionary from the failed attempt.
            if ( isRetry == false )
            {
                if ( isLoading )
                {
                    yield break;
                }

                _assetsCurrentlyLoading.Add( assetData.URL, callbackList );
            }

            WWW www = new WWW( path );

            yield return www;

            if ( string.IsNullOrEmpty( www.error ) == false )
            {
                Debug.LogErrorFormat ( "WWW Error: {0}: {1}", www.error, path );
                
                // A required failure leaves the URL's entry and callbacks in place and calls none
                // of them. They are run later by a retry that succeeds, or dropped on restart.
                if ( requiredAsset == true )
                {
                    _pendingRetries.Add( assetData );
                    
                    yield return new WaitForSeconds( 0.5f );
                    TryShowConnectionErrorPrompt();
                }
                else if ( _assetsCurrentlyLoading.ContainsKey( assetData.URL ) )
                {
                    foreach ( var callbackInfo in _assetsCurrentlyLoading[assetData.URL] )
                    {
                        callbackInfo.OnError( assetData, www );
                    }

                    _assetsCurrentlyLoading.Remove( assetData.URL );
                }
            }
            else
            {
                _attemptedRetriesSinceLastSuccess = 0;
                
                // The bytes are written to the cache only when they came from the URL, so a load
                // from the cache never rewrites the file it read.
                if ( path == assetData.URL )
                {
                    // Write to cache
                    FileIO.WriteFile( cachePath, www.bytes );
                }
                
                if ( _assetsCurrentlyLoading.ContainsKey( assetData.URL ) )
                {
                    foreach ( var callbackInfo in _assetsCurrentlyLoading[assetData.URL] )
                    {
                        callbackInfo.OnLoaded( assetData, www );
                    }

                    _assetsCurrentlyLoading.Remove( assetData.URL );
                }
            }
        }
        
        /// <summary>
        /// Only one prompt is shown at a time; other failures while it is open just sit in
        /// _pendingRetries. The counter rises with each prompt shown: the first and second give a
        /// Retry prompt, and the third gives Restart, unless a successful load in between has reset
        /// the counter to 0.
        /// </summary>
        private static void TryShowConnectionErrorPrompt()
        {
            if ( _retryPromptShown == true )
            {
                return;
            }

            _attemptedRetriesSinceLastSuccess++;

            _retryPromptShown = true;
            
            if ( _attemptedRetriesSinceLastSuccess < 3 )
            {
					MonoBehaviourSingleton<MainController>.Instance.PopupController.ShowErrorPrompt(
						CMS.LocalisedStringsUtils.FindStringForKey("obsatia_connection_error"),
						"obsatia_loading_error_retry",
						string.Empty,
						string.Empty,
						CMS.LocalisedStringsUtils.FindStringForKey("label_retry"),
						() =>
						{
						    _retryPromptShown = false;
						    RetryPendingAssets();
						}, 
						string.Empty,
						null, 
						true);
			} 
            else 
            {
                MonoBehaviourSingleton<MainController>.Instance.PopupController.ShowErrorPrompt(
						CMS.LocalisedStringsUtils.FindStringForKey("obsatia_connection_error"),
						"obsatia_loading_error_restart",
						string.Empty,
						string.Empty,
						CMS.LocalisedStringsUtils.FindStringForKey("label_restart"),
						() =>
						{
						    // Restart drops the dictionary entries of the pending assets, so their
						    // waiting callbacks are never run, and resets all retry state before
						    // the scene load.
						    _pendingRetries.ForEach( assetDef => _assetsCurrentlyLoading.Remove( assetDef.URL ) );
						    _pendingRetries.Clear();
						    _retryPromptShown = false;
						    _attemptedRetriesSinceLastSuccess = 0;
						    BountyStars.SceneManager.LoadScene(BountyStars.SceneManager.SceneName.Startup, BountyStars.SceneManager.SceneName.Bootstrap);
						}, 
						string.Empty,
						null, 
						true);
			}
        }
        
        /// <summary>
        /// Each retry passes no callbacks, only the required and retry flags. On success, the
        /// callbacks stored under the URL by the first attempt are the ones invoked.
        /// </summary>
        private static void RetryPendingAssets()
        {
            foreach ( var assetDef in _pendingRetries )
            {
                MonoBehaviourSingleton<DownloadManager>.Instance.StartCoroutine( LoadingCoroutine( assetDef, null, null, true, true ) );
            }
            _pendingRetries.Clear();
        }
    }
}
