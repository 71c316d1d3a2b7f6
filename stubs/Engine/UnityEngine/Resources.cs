// Stand-in for the engine's Resources: the text assets under the host's resources folder
// (src/Resources), and the prefabs that the host registered.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object prefab;
            if (EngineHost.Prefabs.TryGetValue(path, out prefab))
                return prefab;
            if (EngineHost.ResourcesFolder == null)
                return null;
            var full = Path.Combine(EngineHost.ResourcesFolder, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // Nothing to free: Load keeps no loaded assets, and the registered prefabs are the host's.
        public static void UnloadUnusedAssets()
        {
        }
    }
}
