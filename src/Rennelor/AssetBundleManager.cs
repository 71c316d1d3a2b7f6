using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rennelor
{
    /// <summary>
    /// Loads asset bundles through the engine's bundle cache, by URL and version. A bundle kept
    /// loaded is handed out again at once (the engine refuses to load one bundle twice), and a
    /// request for a bundle that is loading waits for that load. A bundle that fails to load is
    /// handed out as null.
    /// </summary>
    public class AssetBundleManager : MonoBehaviourSingleton<AssetBundleManager>
    {
        private static Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
        private static Dictionary<string, List<Action<string, AssetBundle>>> _bundlesLoading = new Dictionary<string, List<Action<string, AssetBundle>>>();

        /// <summary>
        /// onLoaded gets the URL and the bundle. keepLoaded keeps the bundle for later requests;
        /// otherwise the caller owns it. showSpinner shows the spinner while the bundle loads.
        /// </summary>
        public static void LoadFromCacheOrDownload(string url, int version, Action<string, AssetBundle> onLoaded, bool keepLoaded, bool showSpinner)
        {
            if (_loadedBundles.ContainsKey(url))
            {
                onLoaded(url, _loadedBundles[url]);
                return;
            }

            if (_bundlesLoading.ContainsKey(url))
            {
                _bundlesLoading[url].Add(onLoaded);
                return;
            }

            _bundlesLoading.Add(url, new List<Action<string, AssetBundle>> { onLoaded });
            Instance.StartCoroutine(LoadingCoroutine(url, version, keepLoaded, showSpinner));
        }

        /// <summary>
        /// Calls back exactly once, when every bundle of the group has loaded or failed (at once for
        /// an empty group), with the bundles that loaded, by URL.
        /// </summary>
        public static void LoadGroupFromCacheOrDownload(Dictionary<string, int> bundles, Action<Dictionary<string, AssetBundle>> onAllLoaded, bool keepLoaded, bool showSpinner)
        {
            var loaded = new Dictionary<string, AssetBundle>();
            int remaining = bundles.Count;
            if (remaining == 0)
            {
                onAllLoaded(loaded);
                return;
            }

            foreach (KeyValuePair<string, int> bundle in bundles)
            {
                LoadFromCacheOrDownload(bundle.Key, bundle.Value, (url, assetBundle) =>
                {
                    if (assetBundle != null)
                    {
                        loaded[url] = assetBundle;
                    }

                    remaining--;
                    if (remaining == 0)
                    {
                        onAllLoaded(loaded);
                    }
                }, keepLoaded, showSpinner);
            }
        }

        private static IEnumerator LoadingCoroutine(string url, int version, bool keepLoaded, bool showSpinner)
        {
            if (showSpinner)
            {
                MainController.Instance.PopupController.ShowSpinner(false);
            }

            WWW www = WWW.LoadFromCacheOrDownload(url, version);
            yield return www;

            if (showSpinner)
            {
                MainController.Instance.PopupController.HideSpinner();
            }

            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                Debug.LogErrorFormat("AssetBundleManager: {0} did not load: {1}", url, www.error);
            }
            else if (keepLoaded)
            {
                _loadedBundles.Add(url, bundle);
            }

            List<Action<string, AssetBundle>> callbacks = _bundlesLoading[url];
            _bundlesLoading.Remove(url);
            foreach (Action<string, AssetBundle> callback in callbacks)
            {
                callback(url, bundle);
            }
        }
    }
}
