// Stand-in for the engine's AssetBundle: a bundle that WWW handed out, gone once unloaded. It holds a
// blank model under any name, as the server's placeholder image stands in for any picture.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Nothing is loaded from a stand-in bundle, so unloading only ends the bundle itself.
        public void Unload(bool unloadAllLoadedObjects)
        {
            DestroyNow();
        }

        // A model asset (in no scene) named name, with one renderer; other asset types are not held.
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(GameObject))
                return null;
            var model = new GameObject(name);
            model.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            EngineHost.Objects.Remove(model);
            return (T)(Object)model;
        }
    }
}
