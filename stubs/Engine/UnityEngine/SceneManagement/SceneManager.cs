// Stand-in for the engine's scene loading: a load drops what DontDestroyOnLoad does not keep and
// runs the builder that the host registered for the scene (none: the scene is empty).
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static Scene _active;

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            if (EngineHost.InFrame)
            {
                EngineHost.PendingScenes.Add(sceneName);
                return;
            }
            foreach (var go in EngineHost.Objects.Where(g => g.transform.parent == null && !g._keptOnLoad).ToList())
                go.DestroyNow();
            _active.name = sceneName;
            System.Action build;
            if (EngineHost.Scenes.TryGetValue(sceneName, out build))
                build();
            if (sceneLoaded != null)
                sceneLoaded(_active, LoadSceneMode.Single);
        }
    }
}
