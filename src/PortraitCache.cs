using System;
using System.Collections.Generic;
using Rennelor;
using UnityEngine;

/// <summary>
/// The bundles for a run of portraits, kept here so that each portrait after the first needs no
/// load. It serves one portrait at a time: a request made while it is busy waits until the
/// portrait before it calls Unbusy.
/// </summary>
public class PortraitCache
{
    private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
    private readonly Queue<Action> _waiting = new Queue<Action>();
    private bool _isBusy;

    /// <summary>
    /// Calls back once with the group's bundles that are held or have loaded, by URL, and stays
    /// busy until Unbusy.
    /// </summary>
    public void LoadGroupFromCacheOrDownload(Dictionary<string, int> bundles, Action<Dictionary<string, AssetBundle>> onLoaded)
    {
        if (_isBusy)
        {
            _waiting.Enqueue(() => LoadGroupFromCacheOrDownload(bundles, onLoaded));
            return;
        }

        _isBusy = true;
        var missing = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> bundle in bundles)
        {
            if (!_bundles.ContainsKey(bundle.Key))
            {
                missing.Add(bundle.Key, bundle.Value);
            }
        }

        AssetBundleManager.LoadGroupFromCacheOrDownload(missing, loaded =>
        {
            foreach (KeyValuePair<string, AssetBundle> bundle in loaded)
            {
                _bundles[bundle.Key] = bundle.Value;
            }

            var group = new Dictionary<string, AssetBundle>();
            foreach (string url in bundles.Keys)
            {
                if (_bundles.ContainsKey(url))
                {
                    group.Add(url, _bundles[url]);
                }
            }
            onLoaded(group);
        }, true, false);
    }

    /// <summary>
    /// The portrait is done; the next waiting request, if any, goes ahead.
    /// </summary>
    public void Unbusy()
    {
        _isBusy = false;
        if (_waiting.Count > 0)
        {
            _waiting.Dequeue()();
        }
    }
}
