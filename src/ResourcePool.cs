/*
 * Caches Resources.Load results by path until Clear drops them and unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcePool
{
	private Dictionary<string, Object> _cache = new Dictionary<string, Object>();

	public ResourcePool()
	{		
	}

	public Object Load(string path)
	{
		// A missing asset is cached as null, so it is not retried.
		if(!_cache.ContainsKey(path))
		{
			_cache[path] = Resources.Load(path);
		}
		
		return _cache[path];
	}

	public void Clear()
	{
		_cache.Clear();
		Resources.UnloadUnusedAssets ();
	}
}
