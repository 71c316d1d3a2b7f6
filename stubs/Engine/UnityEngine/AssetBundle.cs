// Stand-in for the engine's AssetBundle: a bundle that WWW handed out, gone once unloaded.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Nothing is loaded from a stand-in bundle, so unloading only ends the bundle itself.
        public void Unload(bool unloadAllLoadedObjects)
        {
            DestroyNow();
        }
    }
}
